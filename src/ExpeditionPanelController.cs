/*
 * Plays an animated summary of an expedition and then passes the result to
 * ExpeditionClearController. Popup stores the result and updates the ticket count. It stops with a
 * message box on two error codes; otherwise ShowPanel brings the panel in and starts the
 * ShowResult coroutine. ShowResult loads the chapter background and the player's character model,
 * then grows a progress bar one equal step per drop. The character runs along the bar, a balloon
 * at the bar's tip shows each drop, and a greyscale overlay fades as the bar fills. At the end it
 * unloads the model, closes this panel and opens the clear panel.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ExpeditionPanelController : BaseNetworkPanel
{
	/// <summary>
	/// The values match the toggle states of m_itemIcon, since ShowItemBalloon passes the cast int
	/// to SetToggleState.
	/// </summary>
	private enum ItemIconType {
		Exp = 0,
		Leaf,
		Item,
	}

	#region Result Panel
	[SerializeField] private ExpeditionClearController	m_expeditionClear;
	#endregion

	#region Progress Graph
	[SerializeField]	private	UIProgressBar			m_progressBar;
	[SerializeField]	private	UIPanel					m_itemBalloon;
	[SerializeField]	private	float					m_balloonYPos;
	[SerializeField]	private	UIStateToggleBtn		m_itemIcon;
	[SerializeField]	private	UIPanel					m_itemTextPanel;
	[SerializeField]	private	float					m_textYPos;
	[SerializeField]	private	SpriteText				m_itemText;
	[SerializeField]	private	UIPanel					m_descPopupPanel;
	[SerializeField]	private	SpriteText				m_descPopupText;
	
	[SerializeField]	private	float					m_timeStartDelay;
	[SerializeField]	private	float					m_timeEachStep;
	[SerializeField]	private	float					m_timeDelayBetweenSteps;
	[SerializeField]	private	float					m_itemShowingTime;
	[SerializeField]	private	float					m_timeEndDelay;
	#endregion

	#region Models
	[SerializeField]	private	UnityEngine.Camera				m_uiCharacterCamera;
	[SerializeField]	private	string[]				m_charModels_Path;
	[SerializeField]	private	float					m_charScale = 25f;
	[SerializeField]	private	float					m_charYPos;

	[SerializeField]	private	UnityEngine.Light				m_uiCharLight;
	#endregion

	#region References
	[SerializeField]	private	SimpleSprite			m_backGroundImage;
	[SerializeField]	private	SimpleSprite			m_backGroundImage_Greyscale;
	#endregion
	
	int						m_chapterNum;
	SearchEndData			m_resultData;
	
	int						m_exEndLeaf;
	
	bool					m_doNotDeactive;
	GameObject				m_loadedChar;

	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();

		m_uiCharLight.enabled = false;
	}

	public void Popup ( int chapter, int stage, SearchEndData exData )
	{	
		m_chapterNum = chapter;
		
		GlobalUIManager	uiMgr = GlobalUIManager.instance;
		
		m_resultData = exData;
		RecvSearchEndData result = m_resultData.result;

		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
        // The ticket count is stored even when the error cases below return without showing the
        // panel.
        userInfo.ticket = result.stamina;

		int errCode = m_resultData.result.ErrorNumber;
		// Codes -1 and -2 show a message and return. Codes 0 and -300, and any other code, leave
		// the switch and go on to ShowPanel.
		switch (errCode)
		{
		    case -1:    // no ticket
		        uiMgr.MessageBox.Popup(2001, MSG_BTN_STYLE.OK);

		        return;
		    case -2:    // character die ( cant continue )
		        uiMgr.MessageBox.Popup(2002, MSG_BTN_STYLE.OK);
		        return;

            case 0:      // no error
            case -300:
                break;
		}
		
		ShowPanel();

	}

	void ShowPanel()
	{
		if(SystemManager.Instance.tutorialManager.InTutorialMode)
		{
			SystemUtil.SendFunnelCode(18);
		}

		SystemManager.Instance.ticketRechargeTimer.StartTimer(false);

		Activate();
		
		m_doNotDeactive = true;

		UIPanelManager.instance.BringIn(m_mainPanel.name);
		
		gameUIManager.activePanel = this;

		StartCoroutine(ShowResult());
	}

	#region show progress
	IEnumerator ShowResult()
	{
		SearchDropData[] drops = m_resultData.drop;
		int dropCount = drops.Length;
		// Each drop takes an equal share of the bar. With 4 drops, step is 0.25 and the bar stops
		// at 0.25, 0.5, 0.75 and 1. With no drops the loop is skipped.
		float step = 1f / dropCount;
		
		m_progressBar.Value = 0f;
		// The greyscale overlay starts fully opaque and is faded by GrowProgressBar as the bar
		// fills.
		m_backGroundImage_Greyscale.Color = Color.white;
		m_backGroundImage_Greyscale.renderer.enabled = true;
		LoadBackgroundImage();

		yield return new WaitForSeconds(m_timeStartDelay);

		// load character
		LoadCharacter();

		for (int i = 0; i < dropCount; ++i) {
			float ratio = step * (i + 1);
			// Waiting on the nested coroutine makes each step finish growing before its balloon
			// appears.
			yield return StartCoroutine(GrowProgressBar(ratio, m_timeEachStep));

			SearchDropData item = drops[i];
			ItemIconType icon;

			// Drop code 51 maps to the Exp icon, 52 to the Leaf icon, and every other code to the
			// generic Item icon.
			switch (item.code)
			{
			case 51:
					icon = ItemIconType.Exp;
					break;
			case 52:
					icon = ItemIconType.Leaf;
					break;
			default:
					icon = ItemIconType.Item;
					break;
			}

			// This coroutine is not waited on, so the balloon's display time overlaps the delay
			// between steps and the next step.
			StartCoroutine(ShowItemBalloon(ratio, icon, item.pcs));

			yield return new WaitForSeconds(m_timeDelayBetweenSteps);
		}

		yield return new WaitForSeconds(m_timeEndDelay);

		// show result panel
		m_backGroundImage_Greyscale.renderer.enabled = false;
		// The balloon is shifted down by 500 units after the last drop.
		m_itemBalloon.transform.Translate(0f, -500f, 0f);

		UnloadCharacter();

		ShowResultPanel();
	}

	/// <summary>
	/// Uses realtimeSinceStartup, so the animation does not depend on Time.timeScale. The loop runs
	/// at least once and clamps the ratio to 1, so the last frame sets the value to exactly 'to'.
	/// For example, going from 0.25 to 0.5 over 1 second, at 0.4 seconds the value is 0.35 and the
	/// overlay alpha is 0.65.
	/// </summary>
	IEnumerator GrowProgressBar(float to, float time) {
		float startTime = Time.realtimeSinceStartup;
		float from = m_progressBar.Value;
		float elapsed;

		do {
			elapsed = Time.realtimeSinceStartup - startTime;

			float timeRatio = Mathf.Min(1f, elapsed / time);
			float value = Mathf.Lerp(from, to, timeRatio);

			m_progressBar.Value = value;
			m_backGroundImage_Greyscale.Color = new Color(1f,1f,1f,(1f-value));

			SetCharacterPosition();

			yield return null;
		} while (elapsed < time);
	}

	IEnumerator ShowItemBalloon(float progressRatio, ItemIconType icon, int amount) {
		// The bar's left edge is its x position minus half its width. For a bar 400 wide at x 0
		// and a ratio of 0.25, the balloon is placed at -200 + 100 = -100.
		float barWidth = m_progressBar.width;
		Vector3 barPos = m_progressBar.transform.position;
		float startX = barPos.x -  barWidth/2f;

		// arrange balloon position
		Vector3 balloonPos = m_itemBalloon.transform.localPosition;
		balloonPos.x = startX + (barWidth * progressRatio);
		balloonPos.y = m_balloonYPos;
		m_itemBalloon.transform.localPosition = balloonPos;

		m_itemIcon.SetToggleState((int) icon);
		m_itemBalloon.BringIn();

		Vector3 textPos = m_itemTextPanel.transform.localPosition;
		textPos.x = startX + (barWidth * progressRatio);
		textPos.y = m_textYPos;
		m_itemTextPanel.transform.localPosition = textPos;

		ui_stringTbl strTable = DefaultDBAccessor.Instance.UIStringTable;

		switch (icon)
		{
			case ItemIconType.Exp:
				m_itemText.Text = "+" + amount;
				m_descPopupText.Text = strTable.GetPreloadedRow(3301).text;
				break;
			case ItemIconType.Leaf:
				m_itemText.Text = "+" + amount;
				m_descPopupText.Text = strTable.GetPreloadedRow(3302).text;
				break;
			case ItemIconType.Item:
				m_itemText.Text = strTable.GetPreloadedRow(3304).text;
				m_descPopupText.Text = strTable.GetPreloadedRow(3303).text;
				break;
		}

		// Dismiss followed by BringIn restarts each panel's transition, so it plays again for
		// every drop.
		m_itemTextPanel.Dismiss();
		m_itemTextPanel.BringIn();

		m_descPopupPanel.Dismiss();
		m_descPopupPanel.BringIn();

		UISoundManager.instance.PlayUIAdditionalSound(10);

		yield return new WaitForSeconds(m_itemShowingTime);
		m_itemBalloon.Dismiss();
	}
	#endregion
	
	#region character
	/// <summary>
	/// Uses the same left-edge mapping as the balloon, so the model stays at the bar's current fill
	/// point. The z is fixed at -10.
	/// </summary>
	void SetCharacterPosition() {
		float progress = m_progressBar.Value;
		float barWidth = m_progressBar.width;
		Vector3 barPos = m_progressBar.transform.position;
		float start = barPos.x -  barWidth/2f;

		if(m_loadedChar!=null)
		{
			Vector3 pos = m_loadedChar.transform.localPosition;
			pos.x = start + (barWidth * progress);
			pos.y = m_charYPos;
			pos.z = -10f;
			m_loadedChar.transform.localPosition = pos;
		}
	}

	void LoadCharacter() {
		PcInfo info = SystemManager.Instance.userInfo.user;
		ItemManager itemManager = info.reactor.itemMgr;
		
		// Job values start at 1, so job 1 uses the first entry of m_charModels_Path.
		int jobIdx = (int)info.Job - 1;

		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;

		GameObject charRes = null;
		string modelPath = m_charModels_Path[jobIdx];

		// replace path with pc model
		{
			// Inserts a PC folder after the directory part of the path. For example, a directory
			// "Models" turns "Models/Knight" into "Models/PC/Knight".
			string dirStr = BaseFileSystemUtil.GetDirectory(modelPath);
			string replacePath = dirStr + "/PC";
			modelPath= modelPath.Replace(dirStr,replacePath);
		}
		
		charRes = (GameObject) FileSystemUtil.Load(modelPath);
		
		if (charRes == null) {
			DebugUtil.Error("LoadCharacter path = "+modelPath, false);
		}
		
		// The model is created turned 90 degrees around Y and plays its Run clip in a loop.
		m_loadedChar = (GameObject)Instantiate(charRes, Vector3.zero, Quaternion.Euler(0,90,0));		
		Animation anim = m_loadedChar.GetComponentInChildren<Animation>();
		anim.wrapMode = WrapMode.Loop;
		anim.gameObject.AddComponent<DummyAnimEventReceiver>();
		anim.Play("Run");
		CostumeChanger changer = m_loadedChar.GetComponent<CostumeChanger>();
		
		// Walks every equipped item from the start of the enumeration and applies its costume by
		// code and level.
		itemManager.ReadyEquipEnum(0);

		ClientItemData citem;
		while( itemManager.GetNextEquip(out citem) )
		{
			changer.ChangeCostume( (uint)citem.code, citem.level );
		}
		m_loadedChar.transform.parent = m_mainPanel.transform;

		m_loadedChar.transform.localScale = Vector3.one * m_charScale;
		
		SystemUtil.SetLayerRecursively(m_loadedChar, TagLayerID.Char);
		
		// The character camera and light stay disabled from OnInitPanelCtrl until a model is
		// loaded here.
		m_uiCharacterCamera.enabled = true;
		m_uiCharLight.enabled = true;
	}

	/// <summary>
	/// Does something only when a model is loaded; it then destroys it and turns the character
	/// camera and light back off.
	/// </summary>
	void UnloadCharacter() {
		if(m_loadedChar!=null)
		{
			Destroy(m_loadedChar);
			m_loadedChar	= null;

			m_uiCharLight.enabled				= false;
			m_uiCharacterCamera.enabled			= false;
		}
	}
	#endregion
	
	#region Background
	void LoadBackgroundImage()
	{
		// The chapter table is found in the scene, and its row for m_chapterNum gives the
		// background path. The greyscale version is that path with "-b" appended.
		ChapterNameTbl chapterInfo = GameObject.FindObjectOfType(typeof(ChapterNameTbl)) as ChapterNameTbl;
		string filename = chapterInfo.GetPreloadedRow(m_chapterNum).bgImagePath;
		string filename_Bg = filename + "-b";


		FileSystemUtil fsUtil = FileSystemUtil.Instance;
		
		// Each load passes its target sprite as the load value, so the one callback
		// OnBgImageLoaded knows which sprite to fill.
		fsUtil.CoInstanceLoadTexture(filename, OnBgImageLoaded, m_backGroundImage, true);
		fsUtil.CoInstanceLoadTexture(filename_Bg, OnBgImageLoaded, m_backGroundImage_Greyscale, true);
	}

	void OnBgImageLoaded(Texture returnTexture, object loadval)
	{
		SimpleSprite sSpr = (SimpleSprite)loadval;

		sSpr.SetTexture( (Texture2D)returnTexture );
		int width = returnTexture.width;
		int height = returnTexture.height;

		// Points the sprite at the whole texture: the lower-left pixel is (0, height-1) and the
		// size is the full width and height.
		sSpr.SetLowerLeftPixel( 0, height-1 );
		sSpr.SetPixelDimensions( width, height);
		sSpr.UpdateUVs();
	}
	#endregion
	
	#region Result Panel Management
	/// <summary>
	/// The flag is cleared before MoveBack, so this panel deactivates when its closing transition
	/// ends, and the clear panel is opened with the same result data.
	/// </summary>
	private void ShowResultPanel()
	{
		m_mainPanel.AddTempTransitionDelegate(this.OnEndTransition);
		m_doNotDeactive = false;

		UIPanelManager.instance.MoveBack();
		
		gameUIManager.activePanel = null;
		
		m_expeditionClear.ShowPanel(m_resultData);
	}
	
	void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		if(m_doNotDeactive == false)
		{
			Deactivate();
		}
	}
	#endregion
}
