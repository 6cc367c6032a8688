/*
 * Plays the box-opening presentation and then hands over to the result panel. Popup shows the
 * panel and starts ShowSequence. ShowSequence loads the won item's large icon asynchronously,
 * spawns the box model under a tagged placer, shows the key-cost bubble and the item icon on
 * timers, then tears everything down and calls m_resultPanel.Popup. Model paths are looked up by
 * box code from the serialized list, and m_treasureModel holds the single live model instance that
 * is shared by load and unload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureOpenPanelController : BasePanelController
{
	#region Enums, Structs

	/// <summary>
	/// Sequence timing: 1.0 + 1.0 + 2.0 + 2.4 = 6.4 seconds from start to result panel.
	/// </summary>
	private const float 				c_keyConsumeShowDelay 				= 1.0f;
	private const float 				c_keyBallonDisappear 				= 1.0f;
	private const float 				c_itemShowDelay 					= 2.0f;
	private const float 				c_resultPopupDelay 					= 2.4f;
	private const float 				c_keyUsingTextYOffset 				= 30f;
	
	[System.Serializable]
	private class BoxModelPath
	{
		public int code;
		public string path = string.Empty;
	}
	
	/// <summary>
	/// Built by the menu controller. cost is shown as "-cost", and equipCIdx is -1 for standard
	/// boxes.
	/// </summary>
	public struct Parameter
	{
		public int boxCode;
		public string iconCode;
		public int cost;
		public int equipCIdx;
	}
	#endregion
	
	
	#region Serialized Fields and Transforms
	
	[SerializeField] private Transform 						m_keyHole;
	[SerializeField] private UIPanel 						m_bubblePanel;
	[SerializeField] private UIPanel 						m_textPanel;
	[SerializeField] private UIPanel 						m_itemIconPanel;
	[SerializeField] private SpriteText 					m_keyUsingText;
	[SerializeField] private UIStateToggleBtn 				m_keyIcon;
	
	[SerializeField] private SimpleSprite 					m_itemIcon;
	[SerializeField] private TreasureResultPanelController 	m_resultPanel;
	
	[SerializeField] private BoxModelPath[] 				m_treasureBoxPath;
	#endregion
	
	#region Fields	
	public const int c_itemCode_coin = 999999;
	public const string c_imgPath_coin = "Textures/UI/IMG/DailyReward/reward_coinpile";
	
	private GameObject m_treasureModel;
	private Dictionary<int, string> m_boxModelPathDict;
	#endregion
	
	/// <summary>
	/// The scene must contain an object with this tag; otherwise .transform is read from null.
	/// </summary>
	private Transform TreasureBoxPlacer
	{
		get
		{
			return GameObject.FindGameObjectWithTag("TreasureBoxModelPlacer").transform;
		}
	}
	
	private Light TreasureBoxLight
	{
		get
		{
			return GameObject.FindGameObjectWithTag("TreasureBoxLight").light;			
		}
	}
	
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		
		// Duplicate codes in m_treasureBoxPath make Dictionary.Add throw during init.
		m_boxModelPathDict = new Dictionary<int, string>();
		
		int boxCount = m_treasureBoxPath.Length;
		for (int i=0; i<boxCount; ++i)
		{
			BoxModelPath path = m_treasureBoxPath[i];
			m_boxModelPathDict.Add( path.code, path.path );
		}
	}
	
	#region Show/Close
	public void Popup(Parameter openParam, ClientItemData newItem, bool invenFull = false)
	{
		int boxCode = openParam.boxCode;
		string iconCode = openParam.iconCode;
		SystemManager sysMgr = SystemManager.Instance;
		GameUIManager guiMgr = sysMgr.sceneMain.GameUIMgr;		

		int keyUsed = openParam.cost;
		int eqCIdx = openParam.equipCIdx;
		
		Activate();
		guiMgr.EnableAdditionalUILayer(true);
		UIPanelManager.instance.BringIn(m_mainPanel);
		
		StartCoroutine(ShowSequence(boxCode, iconCode, newItem, keyUsed, invenFull, eqCIdx));
		
		// When inventory is full, the mail notice icon is added immediately, before the sequence
		// ends.
		if ( invenFull == true )
		{
			((TownSceneMain)(SystemManager.Instance.sceneMain)).NoticeIconCtrl.AddIcon(TownNoticeIcon.Mail);
		}
	}
	
	private IEnumerator ShowSequence(int boxCode, string iconCode, ClientItemData newItem, int keyUsed, bool invenFull, int eqCIdx)
	{
		if (newItem != null)
		{
			string iconPath;
			
			// Code 999999 uses a fixed coin image. Other items build the large icon path as
			// bigItemIconPath + m_iconDataPath + "_l".
			if(newItem.code == c_itemCode_coin)
			{
				iconPath = c_imgPath_coin;
			}
			else
			{
				ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
				ItemTableData tableData = itemTbl.GetItem((uint)newItem.code);
				iconPath = FileSystemUtil.bigItemIconPath + tableData.m_iconDataPath + "_l";
			}
			
			BundleLoadSystem bundleSys = SystemManager.Instance.bundleLoadSystem;
			
			if ( bundleSys.packageMode )
			{
				// In package mode, the path becomes an asset-style path ending in .png and is
				// loaded through the icon pack loader.
				iconPath = "Assets/Resources/" + iconPath + ".png";
				
				bundleSys.iconPackLoader.LoadIconTexture(iconPath, OnPakageIconLoaded);
			}
			else
			{
				FileSystemUtil fSysUtil = FileSystemUtil.Instance;
				fSysUtil.CoInstanceLoadTexture(iconPath, LoadBigIconCB, null, true);
			}
		}
		
		LoadTreasureBox(boxCode);
		
		yield return new WaitForSeconds(c_keyConsumeShowDelay);
		
		Vector3 keyHolePos = m_keyHole.transform.position;
		m_bubblePanel.transform.position = keyHolePos;
		
		m_textPanel.transform.position = keyHolePos + Vector3.up * c_keyUsingTextYOffset;
		
		m_keyIcon.SetToggleState(iconCode);			
		// For example, a cost of 3 shows "-3".
		m_keyUsingText.Text = "-" + keyUsed;
		
		m_bubblePanel.BringIn();
		m_textPanel.BringIn();
		
		yield return new WaitForSeconds(c_keyBallonDisappear);
		
		m_bubblePanel.Dismiss();
		
		yield return new WaitForSeconds(c_itemShowDelay);					
		
        m_itemIconPanel.BringIn();
				
		yield return new WaitForSeconds(c_resultPopupDelay);
		
		// The model and icon are removed before the result panel opens with the equip index.
		UnloadTreasureBox();
		m_itemIconPanel.Dismiss();
		Close();
		m_resultPanel.Popup(newItem, eqCIdx);
		
		if ( invenFull == true )
		{
			GlobalUIManager.instance.MessageBox.Popup(1106, MSG_BTN_STYLE.OK);  	// IDS_MESSAGE_1106
		
			DebugUtil.Warning("TreasureOpenPanelController : InvenFull!");
		}
	}
	
	public void OnPakageIconLoaded(Object obj)
	{
		LoadBigIconCB(obj as Texture, null);
	}
	
	private void LoadBigIconCB(Texture returnTexture, object loadval)
	{
		m_itemIcon.SetTexture(returnTexture as Texture2D);

		int width = returnTexture.width;
		int height = returnTexture.height;
		
		// Maps the sprite to the whole texture. For a 256x256 texture: lower-left pixel (0, 255),
		// dimensions 256x256.
		m_itemIcon.SetLowerLeftPixel(0, height - 1);
		m_itemIcon.SetPixelDimensions(width, height);
		m_itemIcon.UpdateUVs();
	}


	private void LoadTreasureBox(int boxCode)
	{
		// Any previous model is destroyed first, so at most one model exists at a time.
		UnloadTreasureBox();
		
		string path = GetBoxPath(boxCode);
		
		GameObject loadedBox = null;
		
		BundleLoadSystem bundleSys = SystemManager.Instance.bundleLoadSystem;
		
		loadedBox = FileSystemUtil.Load(path) as GameObject;
		m_treasureModel = (GameObject)GameObject.Instantiate(loadedBox);
		
		loadedBox = null;
		
		Transform modelTr = m_treasureModel.transform;
		modelTr.parent = TreasureBoxPlacer;
		modelTr.localRotation = Quaternion.identity;
		modelTr.localPosition = Vector3.zero;
		
		TreasureBoxLight.enabled = true;
	}
	
	private void UnloadTreasureBox()
	{
		if ( m_treasureModel != null )
		{
			GameObject.Destroy(m_treasureModel);
			m_treasureModel = null;
			TreasureBoxLight.enabled = false;
		}
	}
	
	private string GetBoxPath(int boxCode)
	{
		string modelPath;
		if ( m_boxModelPathDict.TryGetValue(boxCode, out modelPath) == false )
		{
			// Unknown codes fall back to the first serialized entry, so the array must not be
			// empty.
			modelPath = m_treasureBoxPath[0].path;
		}

		return modelPath;
	}
	
	private void Close()
	{
		GameUIManager guiMgr = SystemManager.Instance.sceneMain.GameUIMgr;
		
		DeactivateAfterTransition();
		guiMgr.EnableAdditionalUILayer(false);
		
		UIPanelManager.instance.MoveBack();
	}
	#endregion
}
