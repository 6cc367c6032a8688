// The start's level scenes (missions, arena, modes) and the characters and scene parts they share with the town, as the scene and prefab files held them.
using UnityEngine;

public static partial class PlayerBoot
{
	// A mission level (chapter and stage, e.g. "205"): camera path, sound, result panels and HUD, and MissionSceneMain with its rule (PlayerBoot.Rules.cs).
	static void Mission(System.Type main = null)
	{
		Sound();
		UIPanelManager panels = Scene(SCENE_ID.Mission, main);
		GameObject ui = Object.FindObjectOfType<GameUIManager>().gameObject;
		ui.AddComponent<TutorialNotifyer>();	// the tutorial's notices to the rule and the panels
		MissionClearController clear = Panel<MissionClearController>(Child<UIPanel>(panels.gameObject, "MissionClear"), 1);
		Set(clear, "m_successAudioClip_Path", "Sound/BGM/MissionSuccess");	// the music a clear changes to
		Button((UIButton)Get(clear, "m_OKBtn"), clear, "OnOk");
		string resultRow = Prefab("Prefabs/UI/Mission/ResultItem", typeof(ItemStatCompIcon));	// a row of the result's items found
		Set(clear, "m_listItem_Path", resultRow);
		Set(ui.AddComponent<ResultPanelManager>(), "m_missionClearPanelObject", clear.gameObject);
		Panel<EndCountdownController>(Child<UIPanel>(panels.gameObject, "EndCountdownPanel"), 1);
		Link(Child<DropItemMsgController>(Child<UIPanel>(panels.gameObject, "DropItemMsgPanel").gameObject, "DropItemMsgController"), 1);	// the line an opened drop shows
		MissionDescriptionController desc = Link(Child<MissionDescriptionController>(ui, "MissionDesc"), 1);
		Set(Get(desc, "m_DescTbl"), "m_missionDescScript", desc);	// the mission's description table hands its line to the HUD's description
		InfoPanelController info = Child<InfoPanelController>(ui, "InfoPanel");
		Set(info, "m_pauseBtn", Child<UIStateToggleBtn>(info.gameObject, "m_pauseBtn"));
		Button((UIStateToggleBtn)Get(info, "m_pauseBtn"), info, "OnPauseBtn");	// the HUD's pause brings in the pause panel: resume, or quit (its m_quitBtn)
		PausePanelController pause = Panel<PausePanelController>(Child<UIPanel>(panels.gameObject, "PausePanel"), 1);
		Relink(pause, "m_pauseBtn", (Object)Get(info, "m_pauseBtn"));
		Presses(pause, false, "OnResumeBtn");
		Set(info, "m_charName", Child<SpriteText>(info.gameObject, "m_charName"));
		Set(info, "m_charLevel", Child<SpriteText>(info.gameObject, "m_charLevel"));
		Gauge<HeroLifeGage>(info.gameObject, "HeroLifeGage");	// the HUD's HP and MP bars
		Gauge<HeroMPGage>(info.gameObject, "HeroMPGage");
		FriendHud(ui);
		GameObject hud = panels.gameObject;	// the HUD's controller on the UI manager's object, where the arena's panels look it up
		BaseUiController baseUi = hud.AddComponent<BaseUiController>();
		Set(baseUi, "m_scanPanels", false);
		Set(baseUi, "m_childPanels", new UIPanelBase[0]);
		Set(baseUi, "m_infoPanel", info);
		Set(baseUi, "m_3dLayerCam", Child<Camera>(hud, "3DLayerCam"));	// the overlay view of a model over the panels (the arena's last enemy)
		Set(baseUi, "m_3dLayerLight", Child<Light>(hud, "3DLayerLight"));
		Set(baseUi, "m_LeftJoyStick", Child<Joystick>(hud, "LeftJoyStick").gameObject);	// the move stick: the lower left of the screen
		GameObject attack = Child<UIButton>(hud, "RightButton").gameObject;	// the attack button: its control, and the Button2D following its taps
		attack.AddComponent<Button2D>();
		Set(baseUi, "m_RightButton", attack);
		// the HUD's skill slots (CombatSkillManager finds them by name), each tap running its skill
		SkillIconManager skillIcons = Child<SkillIconManager>(ui, "SkillIconManager");
		for (int i = 0; i < 3; i++) Button(Child<UIIconSlot>(skillIcons.gameObject, "Slot" + i), skillIcons, "OnIconClick_" + (i + 1));
		foreach (int code in SkillCodes) SkillPrefab(FileSystemUtil.skillIconPath + "Skill_Icon_", code);
		ItemSlots(ui, skillIcons);	// and the quick slot items' (PlayerBoot.Arms.cs)
		foreach (int code in SkillCodes)	// a skill's icon, which its slot greys out while MP is short
		{
			GameObject icon = Resources.Load(FileSystemUtil.skillIconPath + "Skill_Icon_" + code.ToString("0000")) as GameObject;
			if (icon.GetComponent<UIIcon>() == null) icon.AddComponent<UIIcon>();
		}
		ItemIcons();	// the arms a character may wear
		MissionFailController fail = Child<MissionFailController>(Child<UIPanel>(panels.gameObject, "MissionFailPanel").gameObject, "MissionFailController");
		Set(fail, "m_baseController", baseUi);
		Set(fail, "m_mainPanel", fail.transform.parent.GetComponent<UIPanel>());
		Link(fail, 1);
		Keyed((SpriteText)Get(fail, "m_resurrectTutorialText"), 8031);	// the first death's line: the resurrection is free
		Set(fail, "m_listItem_Path", resultRow);
		Set(fail, "m_receiveTutorialNotify", true);	// the first death's tutorial points at its resurrection
		Button((UIButton)Get(fail, "m_gotoTownBtn"), fail, "OnTownBtn");
		Button((UIButton)Get(fail, "m_resurrectBtn"), fail, "OnResurrenctBtn");
		Effects();
		if (main != null) return;	// another mode's level: its own rule follows
		Rules(Object.FindObjectOfType<MissionSceneMain>());	// an ordinary mission's level: the rule its mission names
	}

	// The rescue level's placed parts: a pop trigger ahead of the start (two pigs that go for the PC), and three rescuables further on, each beset by a pig.
	static void RescueLevel(MissionSceneMain main, Collect_Rescue_Rule rule)
	{
		Wave(main, 6f, 1, 1);	// NpcList: Mob_Pig, at its level 1 stats
		for (int i = 0; i < 3; i++)
		{
			SufferingNpcInfo rescuable = Npc<SufferingNpcInfo>(Placed(main.npcMgr.gameObject, "Rescuable" + i, new Vector3(22f, 0f, i * 4f - 3f)), 1, Char_Identity.Npc);
			Set(rescuable, "m_paramIndex", 3);
			NpcInfo pig = Npc<NpcInfo>(Placed(main.npcMgr.gameObject, "Attacker" + i, new Vector3(23f, 0f, i * 4f - 3f)), 1, Char_Identity.Mob);
			SelfAttacker attacked = rescuable.gameObject.AddComponent<SelfAttacker>();
			Set(attacked, "m_AttackerNpcs", new NpcCombatAgent[] { (NpcCombatAgent)pig.m_combatAgent });
			Set(attacked, "m_Rescuerule", rule);
			rescuable.gameObject.SetActive(true);
			pig.gameObject.SetActive(true);
		}
	}

	// An object placed in the level, inactive until its parts are on.
	static GameObject Placed(GameObject parent, string name, Vector3 at)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent.transform;
		go.transform.position = at;
		return go;
	}

	// The level's EffectManager: the damage numbers (a kind for each: the player's, an enemy's, a friend's, a miss ..., a mystery box's text), the hit effects and the coin's value, blank prefabs.
	static void Effects()
	{
		GameObject go = new GameObject("EffectManager");
		go.SetActive(false);
		go.AddComponent<EffectManager>();
		string[] numbers = new string[7], hits = new string[6];
		for (int i = 0; i < numbers.Length; i++)
		{
			GameObject number = Resources.Load(numbers[i] = "Data/Common/Prefabs/Effect/DamageNumber_" + i) as GameObject;
			if (number.GetComponent<DamageEffect>() != null) continue;
			DamageEffect effect = number.AddComponent<DamageEffect>();
			SpriteText text = (SpriteText)Child(number, "Text", typeof(SpriteText), true);	// the number, with its rise-and-fade animation
			text.gameObject.AddComponent<Animation>();
			if (text.renderer == null) text.gameObject.AddComponent<MeshRenderer>();
			Set(effect, "m_text", text);
			Set(effect, "m_alphaChanger", Child(number, "AlphaChanger", typeof(VertexAlphaChanger), true));
		}
		for (int i = 0; i < hits.Length; i++) hits[i] = Effect("Data/Common/Prefabs/Effect/Hit_" + i);
		Set(Child<DamageEffectManager>(go, "DamageEffectManager"), "m_DamageEffects_Paths", numbers);
		Set(Child<ComplexEffectManager>(go, "ComplexEffectManager"), "m_effect_Paths", hits);
		GameObject coin = Resources.Load("Data/Common/Prefabs/Effect/CoinText") as GameObject;	// a coin picked up: its value rising and fading, with its sound
		if (coin.GetComponent<CoinTextEffect>() == null)
		{
			SpriteText value = (SpriteText)Child(coin, "Text", typeof(SpriteText), true);
			value.gameObject.AddComponent<Animation>();
			if (value.renderer == null) value.gameObject.AddComponent<MeshRenderer>();
			CoinTextEffect effect = coin.AddComponent<CoinTextEffect>();
			Set(effect, "m_text", value);
			Set(effect, "m_alphaChanger", Child(coin, "AlphaChanger", typeof(VertexAlphaChanger), true));
			coin.AddComponent<AudioSource>().clip = new AudioClip { name = "CoinPickUp" };
		}
		Set(Child<CoinTextEffectManager>(go, "CoinTextEffectManager"), "m_CoinEffects_Paths", new string[] { "Data/Common/Prefabs/Effect/CoinText" });
		go.SetActive(true);
	}

	// An effect's prefab: blank, with its ComplexEffect and its model's animation.
	static string Effect(string path)
	{
		GameObject effect = Resources.Load(path) as GameObject;
		if (effect.GetComponent<ComplexEffect>() == null) { effect.AddComponent<ComplexEffect>(); Child(effect, "Model", typeof(Animation), true); }
		return path;
	}

	// A skill's prefab (the player's Skill_Icon_nnnn, a friend's Friend_Skill_nnnn): the skill with its parameters read from the active skill table by its code.
	static void SkillPrefab(string path, int code)
	{
		GameObject go = Resources.Load(path + code.ToString("0000")) as GameObject;
		if (go.GetComponent<BaseSkill>() != null) return;
		BaseSkill skill = (BaseSkill)go.AddComponent(SkillClass(code));
		Set(skill, "m_aniEffectPaths", new string[] { Effect("Data/Common/Prefabs/Effect/Skill_" + code.ToString("0000")) });	// its effect, played where it strikes
		Set(skill, "m_effectType", EffectType.Complex);
		Set(skill, "m_loadParamsFromXML", true);
		Set(skill, "m_skillCode", code);
		Set(skill, "m_aniID", CHAR_ANI_INDEX.Skill_1);
		Set(skill, "m_damageZonePath", FileSystemUtil.m_boundPath + Bound<SkillBound>("SkillBoundary"));	// the reach it hits in
		SkillValues(skill, code);
	}

	// 06_Arena: the mission level's objects with ArenaSceneMain (three spawn points) and the arena's result panel; Arena_Rule with its timer, wave data loader and panels.
	static void Arena()
	{
		Mission(typeof(ArenaSceneMain));
		ArenaSceneMain main = Object.FindObjectOfType<ArenaSceneMain>();
		ArenaResultPanelController result = Panel<ArenaResultPanelController>(Child<UIPanel>(UIPanelManager.instance.gameObject, "ArenaResultPanel"), 2);
		Set(Object.FindObjectOfType<ResultPanelManager>(), "m_missionClearPanelObject", result.gameObject);
		Fill((Component)Get(result, "m_rewardView"), "m_icons", 3);	// the fight's rewards (three at most), its OK and the ranking change's OK on to town
		Presses(result, false, "OnOK");
		Set(result, "m_emenyListItemPath", Prefab("Prefabs/UI/Mission/ArenaEnemyListItem", typeof(ArenaEnemyListItem)));	// the last enemy's row and model, on its plane
		string[] models = new string[4];
		for (int job = 1; job <= 4; job++) models[job - 1] = Model("Prefabs/Char/Arena/PC_" + job);
		Set(result, "m_charModelPrefabPath", models);
		new GameObject("FriendModelPlane").tag = "FriendModelPlane";
		RankingchangePanelController rank = Panel<RankingchangePanelController>(Child<UIPanel>(UIPanelManager.instance.gameObject, "RankingChangePanel"), 2);	// its views: the player's rise, the one passed
		Relink(result, "m_rankingChangePanel", rank);
		Fill(rank, "m_rankingChangeView", 2);
		Fill(rank, "m_rankingChangeViewPanel", 2);
		Button((UIButton)Get(rank, "m_okBtn"), rank, "OnOK");
		main.m_mobGenTrans = new Transform[3];
		for (int i = 0; i < 3; i++)	// the spawn points, around the arena's middle
			(main.m_mobGenTrans[i] = Child<Transform>(main.gameObject, "MobGen" + (i + 1))).position = Quaternion.Euler(0f, 120f * i, 0f) * new Vector3(0f, 0f, 8f);
		main.gameObject.AddComponent<GameTimer>();
		Npcs(main.npcMgr);
		Set(main.npcMgr, "m_infY", -1010f);	// the arena's sectors reach down to the cached enemy PCs, kept 1000 below (EnemyPcCashManager), so they are in one when they come up
		Set(main.npcMgr, "m_dropStarPaths", new string[] { Drop<DropStarTrigger>("Data/Common/Prefabs/Drop/Star") });	// the star a mob drops, one for the combo bound
		Arena_Rule rule = main.gameObject.AddComponent<Arena_Rule>();
		Set(rule, "m_missionState", MissionState.None);	// it waits for the enemy PCs' loading, then counts down
		GameObject box = Resources.Load("Data/Common/Prefabs/Arena/MysteryBox") as GameObject;	// the mystery box: its trigger, and the size a job grows to with its attack buff
		if (box.GetComponent<MysteryBoxTrigger>() == null)
		{
			box.AddComponent<Collider>();
			Set(Link(box.AddComponent<MysteryBoxTrigger>(), 1, true), "m_sizeUpValue", new float[] { 1.3f, 1.3f, 1.3f, 1.3f });
		}
		Set(rule, "m_mysteryBoxPath", "Data/Common/Prefabs/Arena/MysteryBox");
		GameObject buff = Resources.Load("Prefabs/UI/Scene/Arena/BuffIcon") as GameObject;	// a buff's icon on the arena's info, its picture and time left
		if (buff.GetComponent<BuffIcon>() == null) Link(buff.AddComponent<BuffIcon>(), 2, true);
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
		ArenaRewardController rewards = Child<ArenaRewardController>(Child<UIPanel>(UIPanelManager.instance.gameObject, "ArenaRewardPanel").gameObject, "ArenaRewardController");	// a tier's popup: go on, or stop for the result
		Set(rewards, "m_mainPanel", rewards.transform.parent.GetComponent<UIPanel>());
		Set(rewards, "m_arenaResultPanel", result);
		foreach (string view in new string[] { "m_curReward", "m_nextReward" })	// its own views of a tier's icons
		{
			Set(rewards, view, Child<ArenaRewardView>(rewards.gameObject, view));
			Fill((Component)Get(rewards, view), "m_icons", 3);
		}
		Set(rule, "m_arenaRewardPanel", Link(rewards, 2));
		Presses(rewards, false, "OnKeepGoing", "OnStop");
		((Transform[])Fill(rule, "m_mysteryCenter", 1))[0].localScale = new Vector3(12f, 1f, 12f);	// the mystery boxes' ground: the arena's middle, its scale their spread
		Link(rule, 3);
		rule.gameObject.AddComponent<MissionRuleManager>();
	}

	// A guard mission level ("101"): the mission level's objects with GuardMissionSceneMain (two spawn points); Protection_Guard_Rule with its timer and MobGen waves, guarding three trees.
	static void Guard()
	{
		Mission(typeof(GuardMissionSceneMain));
		GuardMissionSceneMain main = Object.FindObjectOfType<GuardMissionSceneMain>();
		main.m_mobGenTrans = new Transform[] { Point(main.gameObject, "MobGen1", new Vector3(12f, 0f, 2f)), Point(main.gameObject, "MobGen2", new Vector3(12f, 0f, -2f)) };
		main.gameObject.AddComponent<GameTimer>();
		Npcs(main.npcMgr);
		Protection_Guard_Rule rule = main.gameObject.AddComponent<Protection_Guard_Rule>();
		Set(rule, "m_xmlLoader", MobGen(main));
		Set(rule, "m_missionDesc", Object.FindObjectOfType<MissionDescriptionController>());
		NpcInfo[] trees = new NpcInfo[3];
		BaseCombatAgent[] agents = new BaseCombatAgent[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject tree = Placed(main.npcMgr.gameObject, "Tree" + (i + 1), new Vector3(4f, 0f, i * 3f - 2.5f));	// in a row ahead of the start, the spawn points beyond
			trees[i] = Tree(tree);
			Set(trees[i], "m_paramIndex", 3);	// NpcParameter: a rescuable's stats, no attack
			agents[i] = trees[i].m_combatAgent;
			tree.SetActive(true);
		}
		Set(rule, "m_protectedActors", trees);
		Set(rule, "m_DestCombatAgts", agents);
		Set(rule, "m_PopPos", new Transform[0]);
		Set(rule, "m_clearCtrler", Object.FindObjectOfType<MissionClearController>());	// the scene's clear panel
		rule.gameObject.AddComponent<MissionRuleManager>();
	}

	// A level's MobGen waves: the loader of the MobGen table, its easy table read ahead.
	static MobGenXmlLoader MobGen(Component main)
	{
		MobGenXmlLoader loader = Child<MobGenXmlLoader>(main.gameObject, "MobGenXmlLoader");
		Set(loader, "m_dataURL", "Xml/MobGen");
		Set(loader, "m_xml_easy", FileSystemUtil.Load("Xml/MobGen"));
		return loader;
	}

	// A door mission level ("102"): the mission level's objects with DoorMissionSceneMain and its start trigger; Defeat_Door_Rule with its timer and MobGen waves (two spawn points behind the door), its laser turret, the door and the one to defeat.
	static void Door()
	{
		Mission(typeof(DoorMissionSceneMain));
		DoorMissionSceneMain main = Object.FindObjectOfType<DoorMissionSceneMain>();
		Npcs(main.npcMgr);
		Defeat_Door_Rule rule = main.gameObject.AddComponent<Defeat_Door_Rule>();
		Set(rule, "m_xmlLoader", MobGen(main));
		Set(rule, "m_gameTimer", main.gameObject.AddComponent<GameTimer>());
		Set(rule, "m_missionDesc", Object.FindObjectOfType<MissionDescriptionController>());
		Set(rule, "m_mobGenTrans", new Transform[] { Point(main.gameObject, "MobGen1", new Vector3(14f, 0f, 2f)), Point(main.gameObject, "MobGen2", new Vector3(14f, 0f, 6f)) });	// behind the door
		Set(rule, "m_turrets", new LazerTurret[] { Turret(main.gameObject, new Vector3(8f, 2f, 4f)) });
		foreach (string one in new string[] { "Door:m_controlDoor:11", "Boss:m_targetOne:16" })
		{
			GameObject go = Placed(main.npcMgr.gameObject, one.Split(':')[0], new Vector3(float.Parse(one.Split(':')[2]), 0f, 4f));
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
		Set(main, "m_bossPositions", new Transform[] { Point(main.gameObject, "BossPos", new Vector3(12f, 0f, 2f)), Point(main.gameObject, "BossPos2", new Vector3(12f, 0f, 6f)), Point(main.gameObject, "BossPos3", new Vector3(16f, 0f, -1f)) });	// ahead of the start, each where the player sees it from the first one's fight
		Set(main, "m_subordinatesPosition", new Transform[] { Point(main.gameObject, "PlatoonPos1", new Vector3(6f, 20f, -3f)), Point(main.gameObject, "PlatoonPos2", new Vector3(6f, 20f, 3f)) });	// the platoons wait in their dropships above the drop points, out of the play area
		Set(main, "m_dropPosition", new Transform[] { Point(main.gameObject, "DropPos1", new Vector3(6f, 0f, -3f)), Point(main.gameObject, "DropPos2", new Vector3(6f, 0f, 3f)) });
		Set(main, "m_subordinateCashCount", 4);
		Set(main, "m_fieldCount", 2);
		main.gameObject.AddComponent<Defeat_List_Rule>();
		main.gameObject.AddComponent<MissionRuleManager>();
	}

	// The infinite dungeon ("203", chapter 1's third stage): the mission level's objects with InfiniteDungeonSceneMain (green, the ground's tile and cliff materials, an environment per colour); Defeat_Elimination_Rule, the mobs of its wave to beat.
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
		Wave(main, 6f, 1, 1);	// the mobs to beat: two pigs ahead of the start
		main.gameObject.AddComponent<Defeat_Elimination_Rule>();
		main.gameObject.AddComponent<MissionRuleManager>();
	}

	// A mode level's NPC side: the generator on the manager, sectors without a ground test (the stand-in's physics finds no ground), the mobs NpcList names and the enemy PCs as prefabs.
	static void Npcs(NpcManager npcs)
	{
		Set(npcs, "m_useSectorCollide", false);
		Set(npcs, "m_dropItemObjPath", Drop<DropItemTrigger>("Data/Common/Prefabs/Drop/Item"));
		Set(npcs, "m_dropCoinPath", new string[] { Drop<DropCoinTrigger>("Data/Common/Prefabs/Drop/Coin1"), Drop<DropCoinTrigger>("Data/Common/Prefabs/Drop/Coin2"), Drop<DropCoinTrigger>("Data/Common/Prefabs/Drop/Coin3") });
		int[] coinValues = { 1, 5, 10 };	// the leaf each coin pays
		for (int i = 0; i < coinValues.Length; i++) Set((Resources.Load("Data/Common/Prefabs/Drop/Coin" + (i + 1)) as GameObject).GetComponent<DropCoinTrigger>(), "m_coinValue", coinValues[i]);
		Set(npcs.m_Generator = npcs.gameObject.AddComponent<NpcGenerator>(), "m_NpcMgr", npcs);
		foreach (string mob in new string[] { "Mob_Pig" })
		{
			GameObject go = Resources.Load("Data/Common/Prefabs/Char/Mob/" + mob) as GameObject;
			if (go.GetComponent<NpcInfo>() == null) Npc<NpcInfo>(go, 1, Char_Identity.Mob);
		}
		SkilledMobs();
		for (int job = 1; job <= 4; job++)
		{
			EnemyPCLoadParameter enemy = new EnemyPCLoadParameter();
			enemy.job = (PC_JOB)job;
			GameObject go = Resources.Load("Data/Common/Prefabs/Char/PC/Enemy/Enemy_" + enemy.jobString) as GameObject;
			if (go.GetComponent<EnemyPCInfo>() == null) Npc<EnemyPCInfo>(go, job, Char_Identity.Mob);
		}
		foreach (int code in SkillCodes) SkillPrefab(FileSystemUtil.m_FriendSkillPath, code);	// the friends' and enemy PCs' skills
	}

	// A drop's prefab: blank, with its collider, landing sound and trigger.
	static string Drop<T>(string path) where T : Component
	{
		GameObject go = Resources.Load(path) as GameObject;
		if (go.GetComponent<T>() != null) return path;
		go.AddComponent<Collider>();
		go.AddComponent<AudioSource>().clip = new AudioClip { name = go.name + "Drop" };
		T drop = Link(go.AddComponent<T>(), 1, true);
		if (drop is DropItemTrigger)	// an item's pick-up sound (in package mode, the shared data's by its path)
		{
			Set(drop, "m_pickup_audio", new AudioClip { name = "ItemPickUp" });
			Set(drop, "m_pickup_audioPath", "Assets/Resources/Sound/Effect/ItemPickUp.wav");
		}
		return path;
	}

	// An NPC character (a mob, a guarded tree, an enemy PC): the character parts with the NPC's FSM and combat agent.
	static T Npc<T>(GameObject go, int job, Char_Identity side, bool stepWalked = false) where T : NpcInfo
	{
		T npc = stepWalked ? Character<T, StepWalkedActorController, MobFSMAgent>(go, job) : Character<T, ActorController, MobFSMAgent>(go, job);	// a mob whose skills walk it steps by its controller
		Set(npc, "m_pathAgent", go.AddComponent<NavPathAgent>());
		Set(npc, "m_charIdentity", side);
		npc.m_combatAgent = (NpcCombatAgent)go.AddComponent(job == 3 ? typeof(WizardNPcCombatAgent) : job == 2 ? typeof(RangedNpcCombatAgent) : typeof(NpcCombatAgent));	// an enemy mage's bullets hit by the wizard's agent, an enemy hunter shoots
		Set(go.AddComponent<Weapon>(), "m_SoundClips", Clips(3));	// its own arms: the swing, hit and critical sounds
		go.AddComponent<CombatObserver>();
		go.AddComponent<AniEventObserver>();
		SimpleShadow shadow = Child(go, "Shadow", typeof(MeshRenderer), go.transform.parent == null).gameObject.AddComponent<SimpleShadow>();	// the shadow plate under its body
		Set(shadow, "m_centerbone", go.transform.Find("Model/" + Find_char_bone_names.Bone_String[(int)Bone_ID.ApproxBody_SPINE]));
		return npc;
	}

	// What the town and mission scenes share: the camera, the UI managers, and the scene main (with start point, marks and NPC manager).
	static UIPanelManager Scene(SCENE_ID id, System.Type mainType = null)
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(PointDeviceController), typeof(QuarterViewCamCtrler), typeof(BaseScenemaCamCtrler), typeof(CameraVibrationEffect), typeof(FogImpact));
		camera.tag = "MainCamera";
		Set(camera.GetComponent<PointDeviceController>(), "m_msgHandler", camera.AddComponent(id == SCENE_ID.Town ? typeof(PickInputHandler) : typeof(MissionInputHandler)));	// a touch on the ground: zoom, a cutscene's end
		QuarterViewCamCtrler quarter = Camera.main.GetComponent<QuarterViewCamCtrler>();	// its view: 1 above the main PC, 6 out along (0, 3, -4)
		quarter.m_viewHeight = 1f;
		quarter.m_camRayDirection = new Vector3(0f, 3f, -4f);
		ScenemaPoint slide = new GameObject("SlidePath").AddComponent<ScenemaPoint>();
		for (int i = 0; i < 2; i++) { slide.m_movePath[i] = Child<Transform>(slide.gameObject, "Move" + i); slide.m_lookPath[i] = Child<Transform>(slide.gameObject, "Look" + i); }
		UIPanelManager panels = new GameObject("UIManager", typeof(UIManager)).AddComponent<UIPanelManager>();
		if (id == SCENE_ID.Town) panels.gameObject.AddComponent<GameUIManager>();	// the town's game UI holds its panels (and the packs the panels come in)
		else new GameObject("GameUIManager", typeof(GameUIManager));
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

	// Data/Common/Prefabs/Char/PC/PC_n, the player characters CharFactory instantiates, with their base arms; the friends who help in a mission; and the citizens (friends walking in town).
	static void PcPrefab()
	{
		for (int job = 1; job <= 4; job++)
		{
			GameObject go = Resources.Load("Data/Common/Prefabs/Char/PC/PC_" + job) as GameObject;
			if (go.GetComponent<PcInfo>() != null) continue;
			PcInfo pc = UserPc(go, job);	// moved by the player's joystick and attack button (PlayerBoot.Arms.cs)
			Set(pc.actorCtrler, "m_character", go.GetComponent<CharacterController>());
			GameObject helper = Resources.Load("Data/Common/Prefabs/Char/PC/Friend/Friend_" + job) as GameObject;
			FriendInfo friend = Helper(helper, job);
			Set(friend.fsmAgent, "m_autoAttack", true);	// fights what comes near its master
			Set(Character<CitizenCharInfo, ActorController, CitizenFSMAgent>(Resources.Load("Data/Common/Prefabs/Char/PC/Citizen/Citizen_" + job) as GameObject, job).gameObject.AddComponent<Manuable>(), "m_menuType", MENU_TYPE.CitizenMenu_01);
		}
	}

	// A player character's prefab: the character parts with its job, path agent and combat agent.
	static I Pc<I, C, F, A>(GameObject go, int job) where I : PcInfo where C : PcController where F : ActorFSMAgent where A : BaseCombatAgent
	{
		I pc = Character<I, C, F>(go, job);
		Set(pc, "m_pathAgent", go.AddComponent<NavPathAgent>());
		Set(pc, "m_charIdentity", Char_Identity.Pc);
		Set(pc, "m_job", (PC_JOB)job);
		if (job <= s_packed.Length)	// its body's own texture, main and specular, which taking the armour off lays back (the shared pack holds it)
			foreach (string body in new[] { "m_baseBodyTexturePath", "m_baseBodyTextureSPath" }) Set(pc, body, "Char/" + s_packed[job - 1][0] + s_packed[job - 1][1] + "_Clothes000");
		pc.m_combatAgent = go.AddComponent<A>();
		go.AddComponent<CombatObserver>();
		go.AddComponent<AniEventObserver>();
		return pc;
	}

	// A character prefab: its info, controller, FSM, sound and costume (with the job's base arm) on the root, the model with its clips and bones below.
	static I Character<I, C, F>(GameObject go, int job) where I : BaseCharInfo where C : BaseActorController where F : ActorFSMAgent
	{
		bool asset = go.transform.parent == null;	// a prefab's parts are assets; a character placed in a level has them in the scene
		I info = go.AddComponent<I>();
		go.AddComponent<CharacterController>();
		Animation model = (Animation)Child(go, "Model", typeof(Animation), asset);
		foreach (string clip in new string[] { "idle01", "idle02", "die01", "victory" }) model.AddClip(new AnimationClip(), clip);
		// the clips' event frames: each attack's hit, the skill's hit (a full action), the run's footstep
		AnimationEventConnector events = model.gameObject.AddComponent<AnimationEventConnector>();
		Set(events, "m_AttackAniEvents", new AttackAniEventInfo[] { AniEvent<AttackAniEventInfo>(CHAR_ANI_INDEX.AN_ATK_01), AniEvent<AttackAniEventInfo>(CHAR_ANI_INDEX.AN_ATK_02) });
		Set(events, "m_SkillAniEventFrams", SkillAniEvents());
		Set(events, "m_FootStepAniEventFrams", new DefaultAniEventInfo[] { AniEvent<DefaultAniEventInfo>(CHAR_ANI_INDEX.Run) });
		Transform bone = model.transform;
		foreach (string part in Find_char_bone_names.Bone_String[(int)Bone_ID.ApproxBody_SPINE].Split('/')) bone = (Transform)Child(bone.gameObject, part, typeof(Transform), asset);
		C ctrl = go.AddComponent<C>();
		Set(Get(ctrl, "m_aniHandler"), "m_aniHandle", model);
		Set(info, "m_actorCtrler", ctrl);
		Set(ctrl, "m_charInfo", info);
		Set(info, "m_fsmAgent", go.AddComponent<F>());
		Set(info, "m_Sound", go.AddComponent<CharSoundManager>());
		Set(info.soundMgr, "m_audioClips", Clips((int)EnumCharSoundType.Total, typeof(EnumCharSoundType)));	// its footstep, death cry and last attack's shout
		info.m_SelfTransform = go.transform;
		Link((ActorCostumeChanger)go.AddComponent(typeof(EnemyPCInfo).IsAssignableFrom(typeof(I)) ? typeof(EnemyCostumeChanger) : typeof(ActorCostumeChanger)), 1, asset);	// an enemy PC's arms itself
		Set(info, "m_baseArmPath", BaseArm(go, job, asset, typeof(EnemyPCInfo).IsAssignableFrom(typeof(I))));	// the job's base arm (PlayerBoot.Arms.cs)
		Bound<BoundCheck>("TargetBoundaryBase");	// the PC's menu reach
		return info;
	}

	// An arm's prefab (a base arm, a weapon item): blank, with its Weapon, its reach in front of the owner and its swing, hit and critical sounds.
	static void Arm(GameObject arm, System.Type type = null)
	{
		if (arm.GetComponent<Weapon>() != null) return;
		Weapon weapon = (Weapon)arm.AddComponent(type ?? typeof(WeaponExt));	// the hunter's pistols, the mage's staff (PlayerBoot.Arms.cs); in package mode its material set from the level's
		Set(weapon, "m_damageZonePath", Bound<BoundCheck>("AttackBoundary"));
		Set(weapon, "m_SoundClips", Clips(3));
	}

	// Blank sound clips, as many as asked, each named for its sound by the first of the enums given that names its slot (an arm's by WeaponSoundType).
	static AudioClip[] Clips(int count, params System.Type[] sounds)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = System.Enum.GetName(System.Array.Find(sounds.Length > 0 ? sounds : new[] { typeof(WeaponSoundType) }, s => System.Enum.IsDefined(s, i)), i) };
		return clips;
	}

	// An animation event of a clip at its 3rd frame.
	static T AniEvent<T>(CHAR_ANI_INDEX clip) where T : DefaultAniEventInfo, new()
	{
		T info = new T();
		info.m_registAniID = clip;
		AnimationEventInfo frame = new AnimationEventInfo();
		frame.nFrame = 3;
		info.m_aniEnventInfo = new AnimationEventInfo[] { frame };
		return info;
	}

	// Data/Common/Prefabs/Char/Skill/Bound/name, a reach's prefab: blank, with its bound check.
	static string Bound<T>(string name) where T : BoundCheck
	{
		GameObject go = Resources.Load(FileSystemUtil.m_boundPath + name) as GameObject;
		if (go.GetComponent<T>() == null) go.AddComponent<T>();
		return name;
	}
}
