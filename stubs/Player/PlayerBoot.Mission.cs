// The start's level scenes (missions, arena, modes) and the characters and scene parts they share with the town, as the scene and prefab files held them.
using UnityEngine;

public static partial class PlayerBoot
{
	// A mission level (chapter and stage, e.g. "205"): camera path, sound, result panels and HUD, and MissionSceneMain with its rule (rescue 2, at most 3 lost).
	static void Mission(System.Type main = null)
	{
		Sound();
		UIPanelManager panels = Scene(SCENE_ID.Mission, main);
		GameObject ui = Object.FindObjectOfType<GameUIManager>().gameObject;
		Set(ui.AddComponent<ResultPanelManager>(), "m_missionClearPanelObject", Panel<MissionClearController>(Child<UIPanel>(panels.gameObject, "MissionClearPanel"), 1).gameObject);
		Panel<EndCountdownController>(Child<UIPanel>(panels.gameObject, "EndCountdownPanel"), 1);
		Link(Child<MissionDescriptionController>(ui, "MissionDesc"), 1);
		InfoPanelController info = Child<InfoPanelController>(ui, "InfoPanel");
		Set(info, "m_pauseBtn", Child<UIStateToggleBtn>(info.gameObject, "m_pauseBtn"));
		Set(info, "m_charName", Child<SpriteText>(info.gameObject, "m_charName"));
		Set(info, "m_charLevel", Child<SpriteText>(info.gameObject, "m_charLevel"));
		GameObject hud = new GameObject("BaseUI");
		hud.SetActive(false);
		BaseUiController baseUi = hud.AddComponent<BaseUiController>();
		Set(baseUi, "m_infoPanel", info);
		Set(baseUi, "m_RightButton", Child<Button2D>(hud, "RightButton").gameObject);
		hud.SetActive(true);
		MissionFailController fail = Child<MissionFailController>(Child<UIPanel>(panels.gameObject, "MissionFailPanel").gameObject, "MissionFailController");
		Set(fail, "m_baseController", baseUi);
		Set(fail, "m_mainPanel", fail.transform.parent.GetComponent<UIPanel>());
		Link(fail, 1);
		if (main != null) return;	// another mode's level: its own rule follows
		Collect_Rescue_Rule rule = Object.FindObjectOfType<MissionSceneMain>().gameObject.AddComponent<Collect_Rescue_Rule>();
		Set(rule, "m_requireRescueAmount", 2);
		Set(rule, "m_limitDisableRescueCount", 3);
		rule.gameObject.AddComponent<MissionRuleManager>();
		// the HUD's skill slots (CombatSkillManager finds them by name) and the skill prefabs they take
		GameObject skillIcons = Child<SkillIconManager>(ui, "SkillIconManager").gameObject;
		for (int i = 0; i < 3; i++) Child<UIIconSlot>(skillIcons, "Slot" + i);
		foreach (int code in new int[] { 101, 102 }) SkillPrefab(code);
	}

	// Skill_Icon_nnnn, a skill's icon prefab: the skill with its parameters read from the active skill table by its code.
	static void SkillPrefab(int code)
	{
		GameObject go = Resources.Load(FileSystemUtil.skillIconPath + "Skill_Icon_" + code.ToString("0000")) as GameObject;
		if (go.GetComponent<BaseSkill>() != null) return;
		BaseSkill skill = go.AddComponent<BaseSkill>();
		Set(skill, "m_aniEffectPaths", new string[0]);
		Set(skill, "m_loadParamsFromXML", true);
		Set(skill, "m_skillCode", code);
	}

	// 06_Arena: the mission level's objects with ArenaSceneMain (three spawn points) and the arena's result panel; Arena_Rule with its timer, wave data loader and panels.
	static void Arena()
	{
		Mission(typeof(ArenaSceneMain));
		ArenaSceneMain main = Object.FindObjectOfType<ArenaSceneMain>();
		Set(Object.FindObjectOfType<ResultPanelManager>(), "m_missionClearPanelObject", Panel<ArenaResultPanelController>(Child<UIPanel>(UIPanelManager.instance.gameObject, "ArenaResultPanel"), 2).gameObject);
		main.m_mobGenTrans = new Transform[] { Child<Transform>(main.gameObject, "MobGen1"), Child<Transform>(main.gameObject, "MobGen2"), Child<Transform>(main.gameObject, "MobGen3") };
		main.gameObject.AddComponent<GameTimer>();
		Npcs(main.npcMgr);
		Set(main.npcMgr, "m_dropStarPaths", new string[] { Drop<DropStarTrigger>("Data/Common/Prefabs/Drop/Star") });	// the star a mob drops, one for the combo bound
		Arena_Rule rule = main.gameObject.AddComponent<Arena_Rule>();
		Set(rule, "m_useCashMode", true);	// the mobs and the enemy PCs are loaded ahead, the enemy PCs kept hidden until their wave
		Set(rule, "m_xmlLoader", Child<ArenaDataLoader>(main.gameObject, "ArenaDataLoader"));
		Set(Get(rule, "m_xmlLoader"), "m_dataURL", "Xml/ArenaData");
		Set(rule, "m_missionDesc", Object.FindObjectOfType<MissionDescriptionController>());
		ArenaTrapData trap = new ArenaTrapData();
		trap.m_interval = 20f;
		Set(rule, "m_visionTrapRespawnDatas", new ArenaTrapData[] { trap });
		ArenaComboBound combo = new ArenaComboBound();
		combo.max = 99;
		Set(rule, "m_comboBounds", new ArenaComboBound[] { combo });
		Fill(rule, "m_mysteryCenter", 1);
		Link(rule, 3);
		rule.gameObject.AddComponent<MissionRuleManager>();
	}

	// A guard mission level ("301"): the mission level's objects with GuardMissionSceneMain (two spawn points); Protection_Guard_Rule with its timer and MobGen waves, guarding three trees.
	static void Guard()
	{
		Mission(typeof(GuardMissionSceneMain));
		GuardMissionSceneMain main = Object.FindObjectOfType<GuardMissionSceneMain>();
		main.m_mobGenTrans = new Transform[] { Child<Transform>(main.gameObject, "MobGen1"), Child<Transform>(main.gameObject, "MobGen2") };
		main.gameObject.AddComponent<GameTimer>();
		Npcs(main.npcMgr);
		Protection_Guard_Rule rule = main.gameObject.AddComponent<Protection_Guard_Rule>();
		MobGenXmlLoader loader = Child<MobGenXmlLoader>(main.gameObject, "MobGenXmlLoader");
		Set(loader, "m_dataURL", "Xml/MobGen");
		Set(loader, "m_xml_easy", FileSystemUtil.Load("Xml/MobGen"));
		Set(rule, "m_xmlLoader", loader);
		Set(rule, "m_missionDesc", Object.FindObjectOfType<MissionDescriptionController>());
		NpcInfo[] trees = new NpcInfo[3];
		BaseCombatAgent[] agents = new BaseCombatAgent[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject tree = new GameObject("Tree" + (i + 1));
			tree.SetActive(false);
			tree.transform.parent = main.npcMgr.transform;
			trees[i] = Npc<NpcInfo>(tree, 1, Char_Identity.Npc);
			agents[i] = trees[i].m_combatAgent;
			tree.SetActive(true);
		}
		Set(rule, "m_protectedActors", trees);
		Set(rule, "m_DestCombatAgts", agents);
		Set(rule, "m_PopPos", new Transform[0]);
		Link(rule, 1);
		rule.gameObject.AddComponent<MissionRuleManager>();
	}

	// A door mission level ("302"): the mission level's objects with DoorMissionSceneMain and its start trigger; Defeat_Door_Rule with its timer and MobGen waves (two spawn points), the door and the one to defeat.
	static void Door()
	{
		Mission(typeof(DoorMissionSceneMain));
		DoorMissionSceneMain main = Object.FindObjectOfType<DoorMissionSceneMain>();
		Npcs(main.npcMgr);
		Defeat_Door_Rule rule = main.gameObject.AddComponent<Defeat_Door_Rule>();
		MobGenXmlLoader loader = Child<MobGenXmlLoader>(main.gameObject, "MobGenXmlLoader");
		Set(loader, "m_dataURL", "Xml/MobGen");
		Set(loader, "m_xml_easy", FileSystemUtil.Load("Xml/MobGen"));
		Set(rule, "m_xmlLoader", loader);
		Set(rule, "m_gameTimer", main.gameObject.AddComponent<GameTimer>());
		Set(rule, "m_missionDesc", Object.FindObjectOfType<MissionDescriptionController>());
		Set(rule, "m_mobGenTrans", new Transform[] { Child<Transform>(main.gameObject, "MobGen1"), Child<Transform>(main.gameObject, "MobGen2") });
		Set(rule, "m_turrets", new LazerTurret[0]);
		foreach (string one in new string[] { "Door:m_controlDoor", "Boss:m_targetOne" })
		{
			GameObject go = new GameObject(one.Split(':')[0]);
			go.SetActive(false);
			go.transform.parent = main.npcMgr.transform;
			Set(rule, one.Split(':')[1], Npc<NpcInfo>(go, 1, one.StartsWith("Boss") ? Char_Identity.Mob : Char_Identity.Npc));
			go.SetActive(true);
		}
		Child<DoorMissionStartTrigger>(main.gameObject, "MissionStartTrigger").gameObject.AddComponent<Collider>();
		rule.gameObject.AddComponent<MissionRuleManager>();
	}

	// 07_BossEvent, the boss rush's level: the mission level's objects with BossEventSceneMain (a boss point, two minion platoons with their drop points); Defeat_List_Rule, its list the bosses the scene spawns.
	static void BossEvent()
	{
		Mission(typeof(BossEventSceneMain));
		BossEventSceneMain main = Object.FindObjectOfType<BossEventSceneMain>();
		Npcs(main.npcMgr);
		Set(main, "m_bossPositions", new Transform[] { Child<Transform>(main.gameObject, "BossPos") });
		Set(main, "m_subordinatesPosition", new Transform[] { Child<Transform>(main.gameObject, "PlatoonPos1"), Child<Transform>(main.gameObject, "PlatoonPos2") });
		Set(main, "m_dropPosition", new Transform[] { Child<Transform>(main.gameObject, "DropPos1"), Child<Transform>(main.gameObject, "DropPos2") });
		Set(main, "m_subordinateCashCount", 4);
		Set(main, "m_fieldCount", 2);
		main.gameObject.AddComponent<Defeat_List_Rule>();
		main.gameObject.AddComponent<MissionRuleManager>();
	}

	// The infinite dungeon ("101", chapter 2's first stage): the mission level's objects with InfiniteDungeonSceneMain (green, the ground's tile and cliff materials, an environment per colour); Defeat_Elimination_Rule, a mob to beat.
	static void InfiniteDungeon()
	{
		Mission(typeof(InfiniteDungeonSceneMain));
		InfiniteDungeonSceneMain main = Object.FindObjectOfType<InfiniteDungeonSceneMain>();
		Npcs(main.npcMgr);
		Set(main, "m_dungeonColorType", InfiniteDungeonColorType.Green);
		foreach (string ground in new string[] { "Tile", "Cliff" })
		{
			Material material = new Material(Shader.Find("Diffuse"));
			foreach (string slot in new string[] { "_MainTex", "_MainTex1", "_MainTex2", "_LightMap" }) material.SetTexture(slot, new Texture2D(1, 1) { name = ground + slot });
			Set(main, "m_" + ground.ToLower() + "Material", material);
		}
		InfiniteDungeonEnvData[] envs = new InfiniteDungeonEnvData[3];
		Color[] fogs = { Color.red, Color.green, Color.blue };
		for (int i = 0; i < envs.Length; i++)
		{
			envs[i] = new InfiniteDungeonEnvData();
			envs[i].m_fogColor = fogs[i];
			envs[i].m_lightMap = new Texture2D(1, 1);
			for (int t = 0; t < 3; t++) envs[i].m_textures[t] = new Texture2D(1, 1);
		}
		Set(main, "m_environmentData", envs);
		GameObject mob = new GameObject("Mob");
		mob.SetActive(false);
		mob.transform.parent = main.npcMgr.transform;
		Npc<NpcInfo>(mob, 1, Char_Identity.Mob);
		mob.SetActive(true);
		main.gameObject.AddComponent<Defeat_Elimination_Rule>();
		main.gameObject.AddComponent<MissionRuleManager>();
	}

	// A mode level's NPC side: the generator on the manager, sectors without a ground test (the stand-in's physics finds no ground), the mobs NpcList names and the enemy PCs as prefabs.
	static void Npcs(NpcManager npcs)
	{
		Set(npcs, "m_useSectorCollide", false);
		Set(npcs, "m_dropItemObjPath", Drop<DropItemTrigger>("Data/Common/Prefabs/Drop/Item"));
		Set(npcs, "m_dropCoinPath", new string[] { Drop<DropCoinTrigger>("Data/Common/Prefabs/Drop/Coin1"), Drop<DropCoinTrigger>("Data/Common/Prefabs/Drop/Coin2"), Drop<DropCoinTrigger>("Data/Common/Prefabs/Drop/Coin3") });
		Set(npcs.m_Generator = npcs.gameObject.AddComponent<NpcGenerator>(), "m_NpcMgr", npcs);
		foreach (string mob in new string[] { "Mob_Pig", "Mob_ForestLord" })
		{
			GameObject go = Resources.Load("Data/Common/Prefabs/Char/Mob/" + mob) as GameObject;
			if (go.GetComponent<NpcInfo>() == null) Npc<NpcInfo>(go, 1, Char_Identity.Mob);
		}
		for (int job = 1; job <= 4; job++)
		{
			EnemyPCLoadParameter enemy = new EnemyPCLoadParameter();
			enemy.job = (PC_JOB)job;
			GameObject go = Resources.Load("Data/Common/Prefabs/Char/PC/Enemy/Enemy_" + enemy.jobString) as GameObject;
			if (go.GetComponent<EnemyPCInfo>() == null) Npc<EnemyPCInfo>(go, job, Char_Identity.Mob);
		}
		GameObject skill = Resources.Load("Data/Common/Prefabs/Char/Skill/Friend/Friend_Skill_0101") as GameObject;	// the enemy PCs' active skill
		if (skill.GetComponent<BaseSkill>() == null) skill.AddComponent<BaseSkill>();
	}

	// A drop's prefab: blank, with its collider and trigger.
	static string Drop<T>(string path) where T : Component
	{
		GameObject go = Resources.Load(path) as GameObject;
		if (go.GetComponent<T>() == null) { go.AddComponent<Collider>(); Link(go.AddComponent<T>(), 1, true); }
		return path;
	}

	// An NPC character (a mob, a guarded tree, an enemy PC): the character parts with the NPC's FSM and combat agent.
	static T Npc<T>(GameObject go, int job, Char_Identity side) where T : NpcInfo
	{
		T npc = Character<T, ActorController, MobFSMAgent>(go, job);
		Set(npc, "m_pathAgent", go.AddComponent<NavPathAgent>());
		Set(npc, "m_charIdentity", side);
		npc.m_combatAgent = go.AddComponent<NpcCombatAgent>();
		go.AddComponent<CombatObserver>();
		go.AddComponent<AniEventObserver>();
		return npc;
	}

	// What the town and mission scenes share: the camera, the UI managers, and the scene main (with start point, marks and NPC manager).
	static UIPanelManager Scene(SCENE_ID id, System.Type mainType = null)
	{
		new GameObject("Main Camera", typeof(Camera), typeof(PointDeviceController), typeof(QuarterViewCamCtrler), typeof(BaseScenemaCamCtrler), typeof(CameraVibrationEffect), typeof(FogImpact)).tag = "MainCamera";
		QuarterViewCamCtrler quarter = Camera.main.GetComponent<QuarterViewCamCtrler>();	// its view: 1 above the main PC, 6 out along (0, 3, -4)
		quarter.m_viewHeight = 1f;
		quarter.m_camRayDirection = new Vector3(0f, 3f, -4f);
		ScenemaPoint slide = new GameObject("SlidePath").AddComponent<ScenemaPoint>();
		for (int i = 0; i < 2; i++) { slide.m_movePath[i] = Child<Transform>(slide.gameObject, "Move" + i); slide.m_lookPath[i] = Child<Transform>(slide.gameObject, "Look" + i); }
		UIPanelManager panels = new GameObject("UIManager", typeof(UIManager)).AddComponent<UIPanelManager>();
		new GameObject("GameUIManager", typeof(GameUIManager));
		PickingMovableSceneMain main = (PickingMovableSceneMain)new GameObject(id + "SceneMain").AddComponent(mainType ?? (id == SCENE_ID.Town ? typeof(TownSceneMain) : typeof(MissionSceneMain)));
		Set(main, "m_sceneID", id);
		Set(main, "m_MainCharStartPos", new GameObject("StartPos").transform);
		GameObject marks = new GameObject("Marks");
		Set(main, "m_destPosMark", Child<PointMark>(marks, "PointMark"));
		Child<TargetMark>(marks, "TargetMark");
		NpcManager npcs = Child<NpcManager>(main.gameObject, "NpcManager");
		GameObject tables = new GameObject("NpcTables");
		tables.SetActive(false);
		tables.transform.parent = npcs.transform;
		Set(npcs.m_parameterLoader = tables.AddComponent<NpcParameterListXmlLoader>(), "m_dataURL", "Xml/NpcParameter");
		Set(npcs.m_listLoader = tables.AddComponent<NpcListLoader>(), "m_dataURL", "Xml/NpcList");
		tables.SetActive(true);
		PcPrefab();
		return panels;
	}

	// Data/Common/Prefabs/Char/PC/PC_n, the player characters CharFactory instantiates, with their base arms; and the citizens (friends walking in town).
	static void PcPrefab()
	{
		for (int job = 1; job <= 4; job++)
		{
			GameObject go = Resources.Load("Data/Common/Prefabs/Char/PC/PC_" + job) as GameObject;
			if (go.GetComponent<PcInfo>() != null) continue;
			PcInfo pc = Character<PcInfo, PcController, PcFSMAgent>(go, job);
			Set(pc, "m_pathAgent", go.AddComponent<NavPathAgent>());
			Set(pc, "m_charIdentity", Char_Identity.Pc);
			Set(pc, "m_job", (PC_JOB)job);
			go.AddComponent<UserController>();
			pc.m_combatAgent = go.AddComponent<PcCombatAgent>();
			go.AddComponent<CombatObserver>();
			go.AddComponent<AniEventObserver>();
			Character<CitizenCharInfo, ActorController, CitizenFSMAgent>(Resources.Load("Data/Common/Prefabs/Char/PC/Citizen/Citizen_" + job) as GameObject, job).gameObject.AddComponent<Manuable>();
		}
	}

	// A character prefab: its info, controller, FSM, sound and costume (with the job's base arm) on the root, the model with its clips and bones below.
	static I Character<I, C, F>(GameObject go, int job) where I : BaseCharInfo where C : BaseActorController where F : ActorFSMAgent
	{
		I info = go.AddComponent<I>();
		go.AddComponent<CharacterController>();
		Animation model = (Animation)Child(go, "Model", typeof(Animation), true);
		foreach (string clip in new string[] { "idle01", "idle02", "die01", "victory" }) model.AddClip(new AnimationClip(), clip);
		model.gameObject.AddComponent<AnimationEventConnector>();
		Transform bone = model.transform;
		foreach (string part in Find_char_bone_names.Bone_String[(int)Bone_ID.ApproxBody_SPINE].Split('/')) bone = (Transform)Child(bone.gameObject, part, typeof(Transform), true);
		C ctrl = go.AddComponent<C>();
		Set(Get(ctrl, "m_aniHandler"), "m_aniHandle", model);
		Set(info, "m_actorCtrler", ctrl);
		Set(info, "m_fsmAgent", go.AddComponent<F>());
		Set(info, "m_Sound", go.AddComponent<CharSoundManager>());
		info.m_SelfTransform = go.transform;
		Link(go.AddComponent<ActorCostumeChanger>(), 1, true);
		Set(info, "m_baseArmPath", "BaseArm_" + job);
		GameObject arm = Resources.Load("Data/Common/Prefabs/Char/Item/BaseArm_" + job) as GameObject;
		if (arm.GetComponent<Weapon>() == null) arm.AddComponent<Weapon>();
		return info;
	}
}
