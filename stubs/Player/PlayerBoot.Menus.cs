// The start's town menus: the panels of the town scene DynamicUISystem finds in its slots (helper select, arena, arena invite, mailbox), the town's arena button and mail notice, and the menu NPCs, as the scene and prefab files held them.
using UnityEngine;

public static partial class PlayerBoot
{
	// The town's menu panels in their slots of DynamicUISystem.m_panels.
	static void Menus(UIPanelManager panels, TownSceneMain main, BasePanelController[] scenePanels)
	{
		// the mission list's chapter pages, turned by the buttons of its chapter select
		MissionListPanelController missions = (MissionListPanelController)scenePanels[(int)DynamicPanels.MissionList];
		Buttons(((Transform)Get(missions, "m_chapterSelectGroup")).gameObject, missions, "PrevChapterBtn:OnPrevChapter", "NextChapterBtn:OnNextChapter");
		// the boss rush's info popup starts hidden (shown, it locks the dungeon list's enter)
		panels.GetComponentInChildren<BossRushInfoPanelController>().deactiveRendererWhenStart = true;
		// the helper select before a mission or a boss rush dungeon: its popup on a panel of the scene, the friend list with a row for each helper kind
		UIPanel select = Child<UIPanel>(panels.gameObject, "FriendMissionSelectPanel");
		FriendMissionSelectListController helpers = Child<FriendMissionSelectListController>(select.gameObject, "FriendMissionSelectListController");
		Set(helpers, "m_mainPanel", Child<UIPanel>(select.gameObject, "FriendMissionSelectPopup"));
		Set(helpers, "m_missionListCtrler", missions);
		foreach (string row in new string[] { "m_friendlistItem_Path", "m_randomFriendItemPath", "m_rcmdFriendItemPath", "m_uberRcmdFriendItemPath" }) Set(helpers, row, FriendItem());
		helpers.deactiveRendererWhenStart = true;
		Parts(Link(helpers, 2));
		Button((UIButton)Get(helpers, "m_startButton"), helpers, "OnStartBtn");
		Button((UIStateToggleBtn)Get(helpers, "m_levelCheckBox"), helpers, "OnCheckFriendLevelFilter");
		Buttons(helpers.gameObject, helpers, "CloseBtn:OnCloseBtn");
		scenePanels[(int)DynamicPanels.FriendMissionSelect] = helpers;
		for (int job = 1; job <= 4; job++) Helper(job);
	}

	// Data/Common/Prefabs/Char/PC/Friend/Friend_n, the helper a started mission loads beside the player: the character parts with the friend's FSM and combat agent; its skill's prefab.
	static void Helper(int job)
	{
		GameObject go = Resources.Load("Data/Common/Prefabs/Char/PC/Friend/Friend_" + job) as GameObject;
		if (go.GetComponent<FriendInfo>() != null) return;
		FriendInfo friend = Character<FriendInfo, ActorController, FriendFSMAgent>(go, job);
		Set(friend, "m_pathAgent", go.AddComponent<NavPathAgent>());
		Set(friend, "m_charIdentity", Char_Identity.Pc);
		friend.m_combatAgent = go.AddComponent<FriendCombatAgent>();
		go.AddComponent<CombatObserver>();
		go.AddComponent<AniEventObserver>();
		GameObject skill = Resources.Load("Data/Common/Prefabs/Char/Skill/Friend/Friend_Skill_0101") as GameObject;	// the helper's active skill
		if (skill.GetComponent<BaseSkill>() == null) skill.AddComponent<BaseSkill>();
	}
}
