/*
 * Drives the character creation screen. It fills a three-entry job list and shows the selected
 * job's name, description and a looping preview model at a fixed spot. It then sends a create
 * request that uses the stored account name as the nickname. On success the character list is
 * refreshed through the select panel, which either returns to that panel or enters the game with
 * the newest character when this is the first one. Failure codes reopen the name input or show a
 * generic error. Each item's list index, kept in its Data, serves as the model path index and,
 * plus one, as the job value.
 */
using System;
using UnityEngine;

public class CharCreateController : MonoBehaviour
{
	[SerializeField] private UIScrollList m_list;
	[SerializeField] string m_listItemPath;
	[SerializeField] private SpriteText m_JobNameText;
	[SerializeField] private UIStateToggleBtn m_JobExplain;
	[SerializeField] private Transform m_createPos;
	[SerializeField] private Transform m_createCamPos;
	/// <summary>
	/// Indexed by list position, so it needs at least three entries, one per job in list order.
	/// </summary>
	[SerializeField] string[] m_charModel_Paths;
	
	[SerializeField] NameInputPanelCtrler m_nameInputCtrler;
	[SerializeField] CharSelectPanel m_selectPanel;
	
	[SerializeField] private UIButton m_createBtn;
	
	/// <summary>
	/// The only preview model kept alive; CreateCharModel destroys it before spawning the next one.
	/// </summary>
	GameObject m_loadedChar;
	
	/// <summary>
	/// True when the account name was empty at Start; it decides which callback handles the
	/// refreshed list after a creation.
	/// </summary>
	bool m_isFirstChar;
	
	static void StartSpinner()
	{
		GlobalUIManager.instance.SpinnerPanel.StartSpinner();
	}
	
	static void StopSpinner()
	{
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();
	}
	
	void Start()
	{
		InitList();
		
		// Read once here, so a name set later in this scene does not change which path
		// DoRequestCharList takes.
		m_isFirstChar = string.IsNullOrEmpty(SystemManager.Instance.userInfo.accountName);
	}
	
	public void CameraToCharCreate()
	{
		Transform camTr = Camera.main.transform;
		
		camTr.position = m_createCamPos.position;
		camTr.rotation = m_createCamPos.rotation;
	}

	public void Reset()
	{
		m_list.SetSelectedItem(0);
		OnJobSelectList();
		
		CameraToCharCreate();
	}
	
	public void InitList()
	{
		m_list.ClearList(true);
	    GameObject listItem = (GameObject)FileSystemUtil.Load(m_listItemPath);
		
		UIListItemContainer new_lc = null;
		
		// Item i gets job value i+1, so index 0 shows job 1 and index 2 shows job 3.
		const int numChar = 3;
		
		for(int i = 0 ; i < numChar ; i++)
		{
			new_lc = (UIListItemContainer)m_list.CreateItem( listItem );

			new_lc.m_useSelect = true;
			
			// The list index is stored here; OnJobSelectList and OnCreateBtn cast it back to int.
			new_lc.Data = i;
			SetListItemData(new_lc, (PC_JOB)(i+1) );
		}
		
		m_list.SetSelectedItem(0);
		OnJobSelectList();
		
		listItem = null;
	}
	
	void SetListItemData(UIListItemContainer lc, PC_JOB job)
	{
		CharCreateListItem itemCtrl = lc.GetComponent<CharCreateListItem>();
		
		// Toggle states count from zero while job values start at 1, hence the minus one.
		itemCtrl.JobMark.SetToggleState((int)job-1);
		
		JobInfoTblRow info = DefaultDBAccessor.Instance.JobInfoTable.GetPreloadedRow((int)job);
		
		CreateJobInfo createInfo = new CreateJobInfo();
		createInfo.szJobName = info.name;
		createInfo.szExplain = info.description;
		itemCtrl.JobMark.Data = createInfo;
		lc.Text = createInfo.szJobName;
	}
	
	public void SetJobListItemEnabled()
	{
		DebugUtil.Warning("SetJobListItemEnabled count : " + m_list.Count);
		
		UIListItemContainer lc;
		CharCreateListItem itemCtrl;
		
		const int numChar = 3;
		
		for(int i = 0 ; i < numChar ; i++)
		{
			lc = (UIListItemContainer)m_list.GetItem( i );
			itemCtrl = lc.GetComponent<CharCreateListItem>();
			
			PC_JOB job = (PC_JOB)(i+1);
			
			// A job that already has a character is blocked three ways: clicks, the radio button
			// and list selection.
			bool enabled = !m_selectPanel.CharAlreadyCreated(job);
			
			itemCtrl.eventMask.controlIsEnabled = enabled;
			itemCtrl.radio.controlIsEnabled = enabled;
			
			lc.m_useSelect = enabled;
		}
	}

	public void OnJobSelectList()
	{
		// InitList and Reset also call this right after SetSelectedItem(0), so the first job's
		// text and model appear without user input.
		CharCreateListItem itemCtrl = ((UIListItemContainer)m_list.SelectedItem).GetComponent<CharCreateListItem>();
		
		itemCtrl.radio.Value = true;		
		CreateJobInfo createInfo = (CreateJobInfo)itemCtrl.JobMark.Data;
		m_JobNameText.Text = createInfo.szJobName;
		m_JobExplain.Text = SystemUtil.ConvertJalvizoUIString(createInfo.szExplain);
		
		{
			int listIdx = (int)m_list.SelectedItem.Data;
			
			CreateCharModel( listIdx );
		}
	}
	
	void ClearCharModel()
	{
		if( m_loadedChar != null )
		{
			Destroy(m_loadedChar);
			m_loadedChar = null;
		}
	}

	/// <summary>
	/// Loads the model path for the list index and places it at m_createPos. The model must hold an
	/// Animation somewhere in its hierarchy, because the first one found is set to loop.
	/// </summary>
	void CreateCharModel(int jobIndex)
	{
		ClearCharModel();

		UnityEngine.Object obj = null;	
		string path = m_charModel_Paths[jobIndex];
		
		obj = FileSystemUtil.Load(path);

		m_loadedChar = (GameObject)Instantiate(obj, m_createPos.position, m_createPos.rotation);
		
		Animation anim = m_loadedChar.GetComponentInChildren<Animation>();
		anim.wrapMode = WrapMode.Loop;
	}
	
	/// <summary>
	/// Places an already loaded object at the creation spot with a looping animation, using the
	/// same placement as CreateCharModel.
	/// </summary>
	public void OnModelLoaded(UnityEngine.Object obj)
	{
		m_loadedChar = (GameObject)Instantiate(obj, m_createPos.position, m_createPos.rotation);
		
		Animation anim = m_loadedChar.GetComponentInChildren<Animation>();
		anim.wrapMode = WrapMode.Loop;
	}
	
	public void OnCreateBtn()
	{
		// Stays disabled until a reply or a failed check re-enables it, so repeated taps cannot
		// send a second request.
		m_createBtn.controlIsEnabled = false;
		
		int listIdx = (int)m_list.SelectedItem.Data;
		PC_JOB job = (PC_JOB)( listIdx + 1 );

		// The nickname sent is the account name already held in user info; no text is read from
		// this screen.
		DoRequestCharCreate( SystemManager.Instance.userInfo.accountName, job);
	}
	
	void DoRequestCharCreate( string nickName, PC_JOB job)
	{
		// An empty nickname never reaches the network: the button is re-enabled and
		// OnWrongNicknameConfirm sends the user back to name input.
		if( nickName.Length == 0 )
		{
			DebugUtil.Log("DoRequestCharCreate: length = 0");
			m_createBtn.controlIsEnabled = true;
			GlobalUIManager.instance.MessageBox.Popup(
					6002, 
					MSG_BTN_STYLE.OK, 
					new MsgBtnCB[]{OnWrongNicknameConfirm});
		}	
		else
		{
			PacketDef pkt = null;
			// When no packet object is returned, nothing is sent and the button stays disabled.
			if( SystemManager.Instance.networkSRMgr.GetPacket( Packet_id.CharCreate, out pkt ) )
			{
				StartSpinner();
				
				ReqMakeCharData sendData;
				sendData.nick = nickName;
				sendData.job = (int)job;
				
				((CharCreateSR)pkt).RequestCharCreate( OnReceiveCharCreate, sendData );	
			}
		}
	}
	
	/// <summary>
	/// Result 0 is success. -1 and -2 each show their own message, and both lead back to name
	/// input. Any other code goes to the global error popup.
	/// </summary>
	void OnReceiveCharCreate(object recvData, int resultCode )
	{
		StopSpinner();
		m_createBtn.controlIsEnabled = true;
		
		MessageController msgView = GlobalUIManager.instance.MessageBox;
		
		if( resultCode == 0 )
		{
			SystemUtil.SendFunnelCode(3);
			
			DoRequestCharList();
		}
		else
		{
			switch(resultCode)
			{
			case -1:
				{
					msgView.Popup( 6001, MSG_BTN_STYLE.OK, new MsgBtnCB[]{OnWrongNicknameConfirm} );	
				}
				break;
			case -2:
				{
					msgView.Popup(
						6002, 
						MSG_BTN_STYLE.OK, 
						new MsgBtnCB[]{OnWrongNicknameConfirm});
				}
				break;
			default:
				{
					msgView.PopupGlobalError( resultCode );
				}
				break;
			}
		}
	}
	
	void DoRequestCharList()
	{
		if(m_isFirstChar)
		{
			m_selectPanel.DoRequestCharList( OnAfterReceiveCharList_FirstChar );
		}
		else
		{
			m_selectPanel.DoRequestCharList( OnAfterReceiveCharList );
		}
	}
	
	void OnAfterReceiveCharList()
	{
		BringSelect(true);
	}
	
	/// <summary>
	/// For a first character, the newly created character is picked and selected directly instead
	/// of going back to the select panel.
	/// </summary>
	void OnAfterReceiveCharList_FirstChar()
	{
		m_selectPanel.PickLastCharacter();
		
		m_selectPanel.SelectCharFromList(false);
	}
	
	void OnWrongNicknameConfirm()
	{
		m_nameInputCtrler.Reset();
		UIPanelManager.instance.BringIn("CharCreateNameInputPanel");		
	}
	
	public void OnBackBtn()
	{
		BringSelect(false);
	}
	
	/// <summary>
	/// pickLast is true only after a successful creation, so Back leaves the earlier selection as
	/// it was.
	/// </summary>
	void BringSelect(bool pickLast)
	{
		m_selectPanel.SetCameraToCharSelect();
		UIPanelManager.instance.BringIn("CharSelectPanel");
		
		if(pickLast)
		{
			m_selectPanel.PickLastCharacter();
		}
	}
}
