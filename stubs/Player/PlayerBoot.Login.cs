// The start's scenes 01_LogoAndLogin, 03_Loading and 02_CharSelectAndCreate: their boot objects, as the scene files held them.
using UnityEngine;

public static partial class PlayerBoot
{
	static void LogoAndLogin()
	{
		Sound();
		UIPanelManager panels = new GameObject("UIManager", typeof(UIManager)).AddComponent<UIPanelManager>();
		GameObject go = new GameObject("LogoAndLoginSceneMain");
		LogoAndLoginSceneMain main = go.AddComponent<LogoAndLoginSceneMain>();
		UIPanel login = Child<UIPanel>(panels.gameObject, "LoginSelectPanel");
		Set(main, "m_loginSelectPanel", login);
		Set(main, "m_loginSelectCtrler", Panel<LoginSelectPanel>(login, 1));
		UIPanel dev = Child<UIPanel>(panels.gameObject, "LoginPanel");
		Set(main, "m_devLoginPanel", dev);
		LoginPanel devLogin = Panel<LoginPanel>(dev, 1);
		Buttons(devLogin.gameObject, devLogin, "QuitBtn:OnQuitButton");
		UIPanel notice = Child<UIPanel>(panels.gameObject, "MaintenanceNoticePanel");
		Set(main, "m_maintenanceNoticePanel", notice);
		Set(main, "m_maintenanceNoticeOKBtn", Child<UIButton>(notice.gameObject, "OKBtn"));
		Set(main, "m_maintenanceString", Keyed(Child<SpriteText>(notice.gameObject, "Text"), 8025));	// the notice's line
		UIPanel agreement = Child<UIPanel>(panels.gameObject, "AgreementPanel");
		AgreementPanelController agree = Panel<AgreementPanelController>(agreement, 1);
		Set(main, "m_agreementPanel", agree);
		Fill(agree, "m_agreeBtns", 2);
		string[] terms = { "Text/TermsOfService", "Text/PrivacyPolicy" };	// the two terms' views, each its text from the data file, a list row a chunk of lines
		ScrolledTextView[] views = (ScrolledTextView[])Fill(agree, "m_agreements", 2);
		for (int i = 0; i < views.Length; i++)
		{
			Set(views[i], "m_textPath", terms[i]);
			Set(views[i], "m_loadFromWeb", false);
		}
		GameObject row = Resources.Load("Prefabs/UI/Common/ScrollTextItem") as GameObject;
		if (row.GetComponent<UIListItemContainer>() == null) Child(row.AddComponent<UIListItemContainer>().gameObject, "Text", typeof(SpriteText), true);
		Buttons(agree.gameObject, agree, "OKBtn:OnAgree");
		Buttons(Child<UIPanel>(panels.gameObject, "LogoPanel").gameObject, main, "TouchBtn:OnLogoTouch");	// a tap anywhere on the logo
		LoginSelectPanel select = (LoginSelectPanel)Get(main, "m_loginSelectCtrler");
		Button((UIButton)Get(select, "m_guestBtn"), select, "OnGuestLoginBtn");
		Buttons(select.gameObject, select, "QuitBtn:OnQuitButton");
		Buttons((GameObject)Get(select, "m_buttonGroupNormal"), select, "SNSLoginBtn:OnFacebookLoginBtn");
		Buttons((GameObject)Get(select, "m_buttonGroupGameForge"), select, "SNSLoginBtn:OnFacebookLoginBtn");
	}

	// 03_Loading: the camera and the loading back, a picture picked at random.
	static void Loading()
	{
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		Set(Child<GUITexture>(null, "LoadingBack").gameObject.AddComponent<LoadingBackSelector>(), "m_loadingTexturePath", new string[] { "Textures/Loading/LoadingBack_1" });
		Tip();
	}

	static void CharSelectAndCreate()
	{
		Sound();
		Child<PointDeviceController>(null, "Main Camera").gameObject.AddComponent<Camera>().tag = "MainCamera";
		UIPanelManager panels = new GameObject("UIManager", typeof(UIManager)).AddComponent<UIPanelManager>();
		Set(new GameObject("CharSelectAndCreateSceneMain").AddComponent<CharSelectAndCreateSceneMain>(), "m_sceneID", SCENE_ID.CharSelectAndCreate);
		UIPanel select = Child<UIPanel>(panels.gameObject, "CharSelectPanel");
		// the name input, job select and delete confirm panels, each with its controller (which the select panel links)
		NameInputPanelCtrler name = Child<NameInputPanelCtrler>(Child<UIPanel>(panels.gameObject, "CharCreateNameInputPanel").gameObject, "NameInputPanelCtrler");
		CharCreateController create = Child<CharCreateController>(Child<UIPanel>(panels.gameObject, "CharCreatePanel").gameObject, "CharCreateController");
		CharDeleteConfirmPanelCtrler delete = Child<CharDeleteConfirmPanelCtrler>(Child<UIPanel>(panels.gameObject, "CharDeleteConfirmPanel").gameObject, "CharDeleteConfirmPanelCtrler");
		// the daily reward panels (a view for each day of the reward table, the day's reward), which the select panel links
		Presses(Panel<DailyEventRewardController>(Child<UIPanel>(panels.gameObject, "DailyEventRewardPanel"), 2), false, "OnOKBtn");
		DailyEventController daily = Panel<DailyEventController>(Child<UIPanel>(panels.gameObject, "DailyEventPanel"), 2);
		Fill(daily, "m_rewardViews", 3);
		Presses(daily, false, "OnOKBtn");
		PortraitClip();
		CharSelectPanel list = Link(Child<CharSelectPanel>(select.gameObject, "CharSelectCtrler"), 3);
		Link(name, 2);
		Keyed((SpriteText)Get(name, "m_nameInputDesc"), 8226);	// the field's hint: "enter a name"
		Link(create, 2);
		Link(delete, 2);
		((SpriteText)Get(delete, "m_inputDesc")).Text = "삭제하려면 €€€ 를 입력하세요.";	// the scene's line under the field: what to type to delete
		Button((UIButton)Get(list, "m_joinBtn"), list, "OnSelectBtn");
		Button((UIButton)Get(list, "m_backBtn_Guest"), list, "OnBackBtn");
		SNSButtonSelector back = (SNSButtonSelector)Get(list, "m_backBtn_Kakao");	// after an SNS login: the back button of its SNS
		SnsButtons(back, Child<UIButton>(back.gameObject, "KakaoBackBtn"), Child<UIButton>(back.gameObject, "FacebookBackBtn"));
		foreach (UIButton btn in back.GetComponentsInChildren<UIButton>()) Button(btn, list, "OnBackBtn");
		Buttons(list.gameObject, list, "NoticeBtn:OnNoticeBtn");
		List((UIScrollList)Get(list, "m_list"), list, "OnSelectList");
		List((UIScrollList)Get(create, "m_list"), create, "OnJobSelectList");
		Buttons(create.gameObject, create, "BackBtn:OnBackBtn");
		Buttons(name.gameObject, name, "CreateBtn:OnCreateBtn", "CancelBtn:OnCancelBtn");
		Buttons(delete.gameObject, delete, "OKBtn:OnCreateBtn", "CancelBtn:OnCancelBtn");
		Set(list, "m_listItemPath", Prefab("Prefabs/UI/CharSelect/CharListItem", typeof(CharSelectListItem)));
		Set(list, "m_listItemLastPath", Prefab("Prefabs/UI/CharSelect/CharListItemLast", typeof(CharSelectListItem)));
		Set(Get(list, "m_charCreateCtrler"), "m_listItemPath", Prefab("Prefabs/UI/CharSelect/CharCreateListItem", typeof(CharCreateListItem)));
		string[] models = { Model("Prefabs/Char/CharSelect/PC_1"), Model("Prefabs/Char/CharSelect/PC_2"), Model("Prefabs/Char/CharSelect/PC_3") };
		Set(list, "m_charModel_Paths", models);
		Set(Get(list, "m_charCreateCtrler"), "m_charModel_Paths", models);
	}
}
