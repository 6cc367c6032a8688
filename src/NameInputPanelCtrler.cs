using UnityEngine;

/// <summary>
///  Controller for basic UI of nickname input panel
/// </summary>
public class NameInputPanelCtrler : MonoBehaviour 
{
	/// <summary>
	/// CharCreateController to control when Go to next step ( BringIn Char Create Panel )
	/// </summary>
	[SerializeField] private CharCreateController 	m_createCtrler = null;

	/// <summary>
	/// CharSelectPanel to control when Go to previous step ( BringBack CharSelect Panel )
	/// </summary>
	[SerializeField] private CharSelectPanel 		m_selectCtrler = null;

	/// <summary>
	/// UITextField to control input
	/// </summary>
	[SerializeField] private UITextField m_inputField = null;
	
	/// <summary>
	/// Sprite Text to display UI state
	/// </summary>
	[SerializeField] private SpriteText 			m_nameInputDesc = null;

	private int nameLengthMin
	{
		get
		{
			switch(SystemManager.Instance.serviceMgr.currentService)
			{
			case ServiceType.KakaoTalk:
				return 4;
			case ServiceType.GameForge:
			default:
				return 2;
			}
		}
	}

	private int nameLengthMax
	{
		get
		{
			switch(SystemManager.Instance.serviceMgr.currentService)
			{
			case ServiceType.KakaoTalk:
				return 12;
			case ServiceType.GameForge:
			default:
				return 14;
			}
		}
	}

	public void Reset()
	{
		m_inputField.Text = string.Empty;
		
		// Layer 11 versus 31 toggles whether the description label is drawn by the UI camera.
		m_nameInputDesc.gameObject.layer = 11;
	}

	private void Start()
	{
		m_inputField.SetFocusDelegate(initDelegate);
		m_inputField.SetValidationDelegate(InputValidation);
	}
	
	private void initDelegate(UITextField tx)
	{
		m_nameInputDesc.gameObject.layer = 31;
	}

	/// <summary>
	/// Length problems are only logged here; typing is never blocked. The final check runs in
	/// OnCreateBtn.
	/// </summary>
	private string InputValidation(UITextField field, string text, ref int insertionPoint)
	{
		m_nameInputDesc.gameObject.layer = 31;

		int textLength;
		string final;

		// The trimmed string is returned as the field text, so the field always holds the trimmed
		// form.
		SystemUtil.CheckAndTrimNameString(text, nameLengthMax, out final, out textLength);
		
		bool delimitNecessary = false;
		
		if(textLength < nameLengthMin)
		{
			delimitNecessary = true;
		}
		else if(textLength > nameLengthMax)
		{
			delimitNecessary = true;
		}

		if(delimitNecessary)
		{
			DebugUtil.Warning("name is too long or short! : "+text+", length : "+textLength, false);
		}

		return final;
	}

	/// <summary>
	/// On clicked create btn. brings the panel to main and start to create char.
	/// </summary>
	public void OnCreateBtn()
	{
		string nickname;
		int textLength;
		SystemUtil.CheckAndTrimNameString(m_inputField.text, nameLengthMax, out nickname, out textLength);
		
		// Both bounds are rechecked on submit because the validation step only warns.
		if(textLength < nameLengthMin || textLength > nameLengthMax)
		{
			GlobalUIManager.instance.MessageBox.Popup(6006, MSG_BTN_STYLE.OK);

			DebugUtil.Warning("name is too long or short! : "+m_inputField.text+", length : "+textLength, false);

			return;
		}
	
		// The stored name comes from the field text, not from the trimmed nickname.
		SystemManager.Instance.userInfo.accountName = m_inputField.Text;
		
		UIPanelManager.instance.BringIn("CharCreatePanel");
		
		m_createCtrler.Reset();
	}
	
	/// <summary>
	/// On clicked cancel btn : return to CharSelectPanel
	/// </summary>
	public void OnCancelBtn()
	{
		SystemManager.Instance.userInfo.accountName = string.Empty;
	
		UIPanelManager.instance.BringIn("CharSelectPanel");
		
		m_selectCtrler.SetCameraToCharSelect();
	}
}
