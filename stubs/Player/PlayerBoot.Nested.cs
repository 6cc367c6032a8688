// The start's panel parts nested under the object that shows and hides them, and the scenes' labels with their text, as the scene and prefab files held them.
using UnityEngine;

public static partial class PlayerBoot
{
	// Parts of a panel under the object that shows and hides them: each a field of the owner (each item of an array) or, where it has none of that name,
	// a child of its object (a path below it).
	static void Nest(Component owner, string under, params string[] parts)
	{
		Transform parent = Pieces(owner, under)[0];
		foreach (string part in parts)
			foreach (Transform piece in Pieces(owner, part)) piece.parent = parent;
	}

	static Transform[] Pieces(Component owner, string name)
	{
		object part;
		try { part = Get(owner, name); }
		catch (System.MissingFieldException) { return new Transform[] { owner.transform.Find(name) }; }
		if (part == null) return new Transform[0];
		if (part is GameObject) return new Transform[] { ((GameObject)part).transform };
		if (part is Component) return new Transform[] { ((Component)part).transform };
		return System.Array.ConvertAll((Object[])part, piece => piece is GameObject ? ((GameObject)piece).transform : ((Component)piece).transform);
	}

	// A label of the scene with its line from the UI string table (the text bank loads it, and again on a language change); or a control's label.
	static SpriteText Keyed(Component on, int key)
	{
		SpriteText label = on as SpriteText ?? ((AutoSpriteControlBase)on).spriteText;
		label.textKey = key;
		return label;
	}

	// The town's HUD parts its menus hide while open (the info bar, the stick and the action button); the info bar's popups are panels of their own.
	static void TownHud(TownInfoController info, GameObject hud, UIPanelManager panels)
	{
		foreach (string popup in new string[] { "m_userInfoPanel", "m_newTownPanel" }) Pieces(info, popup)[0].parent = panels.transform;
		Set(Object.FindObjectOfType<GameUIManager>(), "m_invisiblePanelForMenu", new GameObject[] { info.gameObject, hud });
	}

	// The item level-up's phases: the question's Yes and No with the level count and price, the result's OK and its success or fail line.
	static void LvUpPhases(Component lvUp)
	{
		Nest(lvUp, "m_levelCountGroup", "m_LvCountText", "m_priceLeaf", "m_level4Coupon");
		Nest(lvUp, "m_SuccessTextBack", "m_SuccessLevelText");
		Nest(lvUp, "m_PhaseBack0", "m_yesBtn", "NoBtn", "m_levelCountGroup", "m_levelCount_LimitBreak");
		Nest(lvUp, "m_PhaseBack2", "m_OkBtn", "m_okBtnCenterPos", "m_SuccessTextBack", "m_FailLevelText");
	}

	// The mission list's tab pages: the mission page's start, list and friends' progress; the expedition page's stages, start and cost.
	static void MissionPages(Component missions)
	{
		Nest(missions, "m_pageManager/MissionPage", "m_missionStartBtn", "m_missionList", "m_kakaoImgDownLoader", "m_fbImgDownLoader", "m_friendNames");
		Nest(missions, "m_pageManager/ExpeditionPage", "m_expeditionStartBtn", "m_expeditionCost", "m_expeditionInfos", "m_exSelectNewIcon");
	}

	// The evolution panel's pages by its state: no item on the anvil (none of an evolution's parts); an item on it, with its ingredients and start;
	// its evolution under way, with its rate, timer, finish buttons and the helpers' places.
	static void EvolutionPages(Component evolution)
	{
		string[] page = { "NoItemPage", "IngredientsPage", "WaitingPage" };
		for (int i = 0; i < page.Length; i++) ((UIPanel)Child(((Component)Get(evolution, "m_pageManager")).gameObject, page[i], typeof(UIPanel), true)).index = i;
		Nest(evolution, "m_pageManager/IngredientsPage", "m_ingredientView", "m_startBtn");
		Nest(evolution, "m_pageManager/WaitingPage", "m_possibility", "m_remainingTime", "m_evImmediateBtn", "m_evCompleteBtn",
			"m_friendPortraits", "m_kakaoImgDownLoader", "m_fbImgDownLoader", "m_addFriendButtons");
		Nest(evolution, "m_evImmediateBtn", "m_evImmediateCostIcon");	// the finish now's price, shown with it
	}

	// The inventory tooltip's parts of one kind of item or button: each price on its button, the treasure box's key and open bonus in its description.
	static void TooltipParts(Component tooltip)
	{
		Nest(tooltip, "m_ResetBtn", "m_reset_caramel");
		Nest(tooltip, "BreakLimitBtn", "m_breakLimitCostIcon");
		Nest(tooltip, "LvUpTo4Btn", "m_level4CostIcon");
		Nest(tooltip, "TreasureOpenBtn", "m_keyForOpen");
		Nest(tooltip, "m_descTreasureGroup", "m_key", "m_openBonusGroup");
		Nest(tooltip, "m_openBonusGroup", "m_remainingComboTime", "m_bonusOpenCount", "m_bonusRate");
	}

	// The invitation panel's groups: a Kakao user's count, bar, list and rewards; a guest's line.
	static void InviteGroups(Component invite)
	{
		Nest(invite, "m_kakaoGroup", "m_invitationCount", "m_invitationProgress", "m_pagedList", "m_rewardView");
		Keyed(Child<SpriteText>((GameObject)Get(invite, "m_guestGroup"), "Text"), 8030);	// "log in with Kakao to invite friends"
	}
}
