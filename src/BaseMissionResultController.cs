/*
 * Fills a mission result screen with an XP gauge that animates from the player's current XP toward
 * the gained total, and a scroll list of dropped items. ShowXPGageGrowUp reads the main PC's XP
 * and bar range, sets the starting fill and texts, then starts UpdateXP, which raises the fill
 * each frame until it reaches the target. The item list is built either from the mission's
 * temporary drops or from a search-drop array. Each list item stores its item code as Data, which
 * OnItemSelect uses to open a tooltip. Two format strings are loaded once into statics and
 * reloaded when the language changes.
 */
using UnityEngine;
using System;
using System.Collections;

public class BaseMissionResultController : BaseSlideCamMenu
{

	//
	// Constant Values
	//
	public const float c_townBonusXPRate = 0.2f;

	
	//
	// Inspector Exposed Fields
	//
	[SerializeField] UIProgressBar m_xpProgress;
	[SerializeField] SpriteText m_xpText;
	[SerializeField] protected SpriteText m_leafText;
	
	[SerializeField] UIScrollList m_itemList;
	[SerializeField] string m_listItem_Path = null;
	[SerializeField] float m_xpIncDelay = 0.4f;
	[SerializeField] float m_xpIncPerSec = 0.3f;
	
	[SerializeField] UIStateToggleBtn m_lvUpIcon;
	
	[SerializeField] GameObject m_townBonusGroup;
	[SerializeField] SpriteText m_townBonusXPText;
	string s_fmtStr_exp = string.Empty;
	
	// not static
	bool m_gageGrowup = false;
	int m_mobXP;
	int m_clearXP;
	int m_townBonusXP;

	/// <summary>
	/// m_currentXP and m_newXP are absolute XP; m_barMinXP and m_barMaxXP bound the bar, and every
	/// gauge value is measured from m_barMinXP.
	/// </summary>
	int m_currentXP;
	int m_newXP;
	int m_barMinXP;
	int m_barMaxXP;
	

	//
	// Static strings
	//
	static bool s_Init;
	static string s_fmtStr_coinAmount = string.Empty;
	static string s_fmtStr_resurrect = string.Empty;

	static void LoadString()
	{
		ui_stringTbl stringTable = DefaultDBAccessor.Instance.UIStringTable;
		s_fmtStr_coinAmount = stringTable.GetPreloadedRow(3207).text;
		s_fmtStr_resurrect = stringTable.GetPreloadedRow(3208).text;
	}

	/// <summary>
	/// Loads the strings on first use and subscribes LoadString to LanguageChanged only once, so
	/// later language switches refresh them without adding a second subscription.
	/// </summary>
	static void staticInit()
	{
		if (!s_Init) {
			LoadString();
			SystemManager.Instance.multiLanguage.LanguageChanged += new MultiLangSupport.LanguageChangeCB(LoadString);
			s_Init = true;
		}
	}

	protected static string formatStr_coinAmount {
		get {
			staticInit();
			return s_fmtStr_coinAmount;
		}
	}

	protected static string formatStr_resurrect {
		get {
			staticInit();
			return s_fmtStr_resurrect;
		}
	}


	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();

		if (m_lvUpIcon != null) {
			m_lvUpIcon.SetToggleState("Off");
		}

		// The list calls its select handler by this method name, so the string must match
		// OnItemSelect.
		m_itemList.scriptWithMethodToInvoke = this;
		m_itemList.methodToInvokeOnSelect = "OnItemSelect";
	}

	
	
	protected void ShowXPGageGrowUp(int gainXP1, int gainXP2, bool showTownBonus)
	{
		if (m_lvUpIcon != null) {
			m_lvUpIcon.SetToggleState("Off");
		}
		
		PcInfo pc = (PcInfo)SystemManager.Instance.characterSceneMain.mainPC;
		PcParameter pcParam = (PcParameter)pc.parameter;
		
		m_currentXP = pcParam.exp;
		m_barMinXP = pcParam.minXP;
		m_barMaxXP = pcParam.maxXP;

		//If PC is already at max level, set gain xp for everything to 0.
		bool pc_isMaxLevel = pc.Level >= SystemConstants.User.maxLevel;
		// Below max level the given gains are used, and the town bonus is 20 percent of their sum,
		// truncated by the int cast: 40 mob plus 60 clear gives 20.
		if (!pc_isMaxLevel) {
			m_mobXP = gainXP1;
			m_clearXP = gainXP2;
			if (showTownBonus) {
				m_townBonusXP = (int)((m_mobXP + m_clearXP) * c_townBonusXPRate);
			}
		} else {
			m_mobXP = 0;
			m_clearXP = 0;
			m_townBonusXP = 0;
			showTownBonus = false;	// not to be shown
		}

		// m_newXP will be used to calculate XP gauge grow up effect.
		// On the other hand, normal XP gain UI calculation is just an addition.
		// So we do not have to include m_townBonusXP now. It is only used for gauge effect.
		m_newXP = m_currentXP + m_mobXP + m_clearXP + m_townBonusXP;

		// Gauge values are relative to the bar start: with exp 150, minXP 100 and maxXP 300, the
		// bar starts at "50 / 200", a fill of 0.25.
		int startValue = (m_currentXP - m_barMinXP);
		int maxValue = (m_barMaxXP - m_barMinXP);
		
		m_xpProgress.Value = ((float)startValue) / maxValue;
		m_xpProgress.Text = startValue.ToString() + ' ' + '/' + ' ' + maxValue.ToString();
		
		// m_mobXP & m_clearXP display
		s_fmtStr_exp = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(8345).text;
		m_xpText.Text = string.Format(s_fmtStr_exp, m_mobXP, m_clearXP);

		if (m_townBonusGroup != null) {
			// The bonus group goes on the UI3D layer only when a bonus applies; its text is set
			// either way, for example "+20".
			TagLayerID layerId = showTownBonus ? TagLayerID.UI3D : TagLayerID.Invisible;
			SystemUtil.SetLayerRecursively(m_townBonusGroup, layerId);
			m_townBonusXPText.Text = '+' + m_townBonusXP.ToString();
		}
		
		m_gageGrowup = true;
        StartCoroutine(UpdateXP());
	}
	
	/// <summary>
	/// Continuing the example, exp 150 plus 100 gained plus a 20 bonus gives m_newXP 270 and a stop
	/// value of (270 - 100) / 200 = 0.85. At the default 0.3 per second, the fill climbs from 0.25
	/// for about two seconds after the 0.4 second delay. A total past maxXP clamps the stop value
	/// to 1 and turns the level-up icon on.
	/// </summary>
	IEnumerator UpdateXP()
	{
		float fStopValue = Mathf.Min((float)(m_newXP - m_barMinXP) / (m_barMaxXP - m_barMinXP), 1.0f);

		yield return new WaitForSeconds(m_xpIncDelay);

		// The loop runs until the target is reached; the fill grows with elapsed time, not with
		// frame count.
		while (m_gageGrowup)
		{
			float fValue = m_xpProgress.Value;
			fValue += m_xpIncPerSec * Time.deltaTime;
			
			if( fValue >= fStopValue )
			{
				fValue = fStopValue;
				m_gageGrowup = false;
				
				// add msg
				if (m_newXP > m_barMaxXP && m_lvUpIcon != null) {
					m_lvUpIcon.SetToggleState("On");
				}
			}
			m_xpProgress.Value = fValue;
			
			// 00/00 display
			m_xpProgress.Text = ((int)((m_barMaxXP - m_barMinXP) * fValue)).ToString() + " / " + (m_barMaxXP - m_barMinXP).ToString();
			
			yield return new WaitForEndOfFrame();
		}


	}

	public void PushLevelUpMessage()
	{
		// Only the type field is set before the message is queued.
		SystemMessage message;
		
		message.type = SystemMessageType.LevelUp;
		SystemMessageRepository.Instance.Push(message);
	}
	
	
	/// <summary>
	/// Builds an icon for an item code from the item table's icon path and returns null when the
	/// prefab fails to load. Only a count above 1 is written on the icon, so a single item shows no
	/// number.
	/// </summary>
	GameObject LoadItemIcon(int code, int pcs)
	{
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
		string path = itemTbl.GetItem((uint)code).m_iconDataPath;
		path = FileSystemUtil.itemIconPath + path;
		
        GameObject prefab = null;
		
		
		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		prefab = (GameObject)FileSystemUtil.Load(path);
		
		if (prefab == null)
		{
			DebugUtil.Error("MissionClearController:OpenTreasure error path = " + path);
			return null;
		}
		
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		prefab = null;
		
		if (pcs > 1) {
			UIIcon icon = go.GetComponentInChildren<UIIcon>();
			icon.Text = pcs.ToString();
		}

		// In package mode the material's shader is looked up again by its own name with
		// Shader.Find and reassigned.
		if (bundleLoadSystem.packageMode && go.renderer && go.renderer.sharedMaterial) {
			go.renderer.sharedMaterial.shader = Shader.Find(go.renderer.sharedMaterial.shader.name);
		}

		return go;
	}

	/// <summary>
	/// Rebuilds the list from the mission's temporary drops. ReadyTempDropEnum must run before
	/// GetNextTempDrop, which fills itemOpenData by ref and returns false after the last drop. The
	/// list is cleared first, and items are added between BeginBatch and EndBatch.
	/// </summary>
	public void RefreshList()
	{
		MissionSceneMain mainMission = SystemManager.Instance.missionSceneMain;
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;

		ItemManager itemMgr = SystemManager.Instance.userInfo.user.reactor.itemMgr;
			
		GameObject itemPrefab = (GameObject)FileSystemUtil.Load(m_listItem_Path);
		m_itemList.ClearList(true);

		UIListItemContainer item = null;
		GameObject go = null;
		mainMission.ReadyTempDropEnum();
		RecvDropItemOpenData itemOpenData;
		itemOpenData = new RecvDropItemOpenData();

		m_itemList.BeginBatch();
		while (mainMission.GetNextTempDrop(ref itemOpenData))
		{
			item = (UIListItemContainer)m_itemList.CreateItem(itemPrefab);
			item.name = itemOpenData.code.ToString();
			item.m_useSelect = true;
			// OnItemSelect casts this stored code back to int.
			item.Data = itemOpenData.code;
			
			go = LoadItemIcon(itemOpenData.code, itemOpenData.pcs);
			
			// The icon is moved to the list item's position and parented to it, so it moves with
			// the item.
			go.transform.position = item.transform.position;
			go.transform.parent = item.transform;
			
			ItemStatCompIcon itemStatIcon = item.GetComponent<ItemStatCompIcon>();
			itemStatIcon.CompareAndShow(itemOpenData.code, 0, itemMgr, itemTbl);
		}
		m_itemList.EndBatch();

		itemPrefab = null;
	}

	/// <summary>
	/// Builds the list the same way as RefreshList but from the given array; entries whose code is
	/// Jewel_Mono, Jewel_Combi or NULL get no list item.
	/// </summary>
	public void RefreshListFromSearchDrop(SearchDropData[] itemlist)
	{
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;

		ItemManager itemMgr = SystemManager.Instance.userInfo.user.reactor.itemMgr;
		
		GameObject itemPrefab = (GameObject)FileSystemUtil.Load(m_listItem_Path);
		m_itemList.ClearList(true);
		
		UIListItemContainer item = null;
		GameObject go = null;

		int size = itemlist.Length;
		m_itemList.BeginBatch();
		for (int loop = 0; loop < size; loop++)
		{
			SearchDropData searchDroptItem = itemlist[loop];	

			if (searchDroptItem.code != (int)ItemCode.Jewel_Mono
				&& searchDroptItem.code != (int)ItemCode.Jewel_Combi
				&& searchDroptItem.code != (int)ItemCode.NULL)
			{
					item = (UIListItemContainer)m_itemList.CreateItem(itemPrefab);
					item.name = searchDroptItem.code.ToString();
					item.m_useSelect = true;
					item.Data = searchDroptItem.code;
					
					go = LoadItemIcon(searchDroptItem.code, searchDroptItem.pcs);
					
					go.transform.position = item.transform.position;
					go.transform.parent = item.transform;
					
					ItemStatCompIcon itemStatIcon = item.GetComponent<ItemStatCompIcon>();
					itemStatIcon.CompareAndShow(searchDroptItem.code, 0, itemMgr, itemTbl);
			}
		}
		m_itemList.EndBatch();
		
		itemPrefab = null;
	}

	void OnItemSelect()
	{
		IUIListObject selected = m_itemList.SelectedItem;
		// Data holds the boxed int code that was set when the item was created.
		int itemCode = (int)selected.Data;
		
		GlobalUIManager.instance.ItemToolTipPanel.Popup(itemCode, GlobalItemToolTipController.Style.Basic);
	}
}
