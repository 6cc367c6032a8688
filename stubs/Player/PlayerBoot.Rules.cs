// The ordinary mission levels' rules, as each level scene held them: the rule its mission names (Resources/DB/MissionDescTBL.csv) and the parts
// that rule reads (its waves, the items to pick up, the one to beat, the kind to beat, the escort and its camp, the region), along the way
// from the start point (the origin) to the right, where the joystick takes the PC, off the NPC manager's sector lines (every 10 from the origin); a level's cutscenes.
using UnityEngine;

public static partial class PlayerBoot
{
	// The level's rule, chosen by the level (its chapter and stage, as the mission list names it), and the rule manager after it.
	static void Rules(MissionSceneMain main)
	{
		GameObject go = main.gameObject;
		Npcs(main.npcMgr);
		switch (Application.loadedLevelName)
		{
		case "201":	// Forest Path: defeat every monster, the two pigs of its wave
			go.AddComponent<Defeat_Elimination_Rule>();
			Wave(main, 6f, 1, 1);
			break;
		case "202":	// Forest Camp: three lost potions, a pig's wave beyond them
			Set(go.AddComponent<Collect_Item_Rule>(), "m_requireAmount", 3);
			for (int i = 0; i < 3; i++)
			{
				GameObject potion = Placed(go, "Potion" + i, new Vector3(5f + i * 4f, 0f, i % 2 == 0 ? 2f : -2f));
				potion.AddComponent<Collider>();
				potion.AddComponent<MeshRenderer>();
				Set(potion.AddComponent<FieldItemTrigger>(), "m_invisibleOnInitialize", false);	// the potion stays in sight
				potion.SetActive(true);
			}
			Wave(main, 18f, 1);
			break;
		case "104":	// Lord Hill: the lord to beat, the pigs of its wave don't count; the clear runs its end cutscene
			NpcInfo lord = Mob<NpcInfo>(main, "Lord", new Vector3(8f, 0f, 1f), Char_Identity.Mob);
			Set(go.AddComponent<Defeat_One_Rule>(), "m_targetOne", lord);
			Wave(main, 14f, 1, 1);
			EndCutscene(go);
			break;
		case "105":	// Dug Field: the worker pigs to beat, the plain pigs of its wave don't count
			Set(go.AddComponent<Defeat_Type_Rule>(), "m_defeat_type", NPC_TYPE.Worker);
			for (int i = 0; i < 3; i++)
				Set(Mob<NpcInfo>(main, "Worker" + i, new Vector3(8f + i * 3f, 0f, i * 2f - 2.5f), Char_Identity.Mob), "m_npcType", NPC_TYPE.Worker);
			Wave(main, 20f, 1, 1);
			break;
		case "106":	// Merchant Road: the merchant, kept by a pig, follows the PC once freed; the camp further on; a wave on the way
			EscortLevel(main);
			break;
		case "107":	// Hidden Shrine: the shrine to find, shown first by a cutscene; a wave on the way
			Cutscene(main, new Vector3(2f, 0f, 0f));
			Wave(main, 8f, 1);
			GameObject shrine = Arrive(go, "Shrine", new Vector3(16f, 0f, 4f));
			Set(go.AddComponent<Search_Region_Rule>(), "m_EndTrigger", shrine.GetComponent<MissionArriveTrigger>());
			Guardians(main);
			break;
		default:	// Pig Pen ("103"): rescue two villagers, at most three lost
			Collect_Rescue_Rule rule = go.AddComponent<Collect_Rescue_Rule>();
			Set(rule, "m_requireRescueAmount", 2);
			Set(rule, "m_limitDisableRescueCount", 3);
			go.AddComponent<MissionRuleManager>();
			RescueLevel(main, rule);
			return;
		}
		go.AddComponent<MissionRuleManager>();
	}

	// A wave of the level: a pop trigger across the way at x (the PC running into it pops the mobs, who go for it), its mobs (NpcList ids at
	// their level 1 stats) 3 further on.
	static void Wave(MissionSceneMain main, float x, params int[] mobs)
	{
		NpcPopTrigger pop = PopTrigger(main, "NpcPopTrigger", new Vector3(x, 0f, 0f), new Vector3(2f, 2f, 12f));
		NpcPopInfo[] pops = new NpcPopInfo[mobs.Length];
		for (int i = 0; i < pops.Length; i++)
		{
			pops[i] = new NpcPopInfo();
			pops[i].m_npcID = mobs[i];
			pops[i].m_paramID = 1;
			pops[i].m_popTransform = Child<Transform>(main.gameObject, "PopPos" + i);
			pops[i].m_popTransform.position = new Vector3(x + 3f, 0f, i * 2f - 1f);
		}
		Set(pop, "m_singlePopInfomations", pops);
		pop.gameObject.SetActive(true);
	}

	// A pop trigger of the level (its box at the place and size given), its mobs popping to attack; the caller gives its pops and turns it on.
	static NpcPopTrigger PopTrigger(MissionSceneMain main, string name, Vector3 at, Vector3 size)
	{
		GameObject trigger = Placed(main.gameObject, name, at);
		trigger.transform.localScale = size;
		trigger.AddComponent<MeshRenderer>();
		trigger.AddComponent<Collider>().isTrigger = true;
		NpcPopTrigger pop = trigger.AddComponent<NpcPopTrigger>();
		Set(pop, "m_bPopAndAttack", true);
		foreach (string none in new string[] { "m_SinglePopList", "m_GroupPopList" }) Set(pop, none, new Transform[0]);
		Set(pop, "m_PreCreateNpcs", new NpcCombatAgent[0]);
		return pop;
	}

	// A point of the level (where mobs come in, a boss stands ...).
	static Transform Point(GameObject parent, string name, Vector3 at)
	{
		Transform point = Child<Transform>(parent, name);
		point.position = at;
		return point;
	}

	// A character placed in the level (under the NPC manager), on at once.
	static T Mob<T>(MissionSceneMain main, string name, Vector3 at, Char_Identity side) where T : NpcInfo
	{
		T npc = Npc<T>(Placed(main.npcMgr.gameObject, name, at), 1, side);
		npc.gameObject.SetActive(true);
		return npc;
	}

	// A region to reach: a trigger box, hidden, that the rule's actor entering ends the mission.
	static GameObject Arrive(GameObject parent, string name, Vector3 at)
	{
		GameObject region = Placed(parent, name, at);
		region.transform.localScale = new Vector3(3f, 2f, 3f);
		region.AddComponent<MeshRenderer>();
		region.AddComponent<Collider>();
		region.AddComponent<MissionArriveTrigger>();
		return region;
	}

	// The escort level: the merchant (a follower with his prisoner's keeper, at rescuable's stats), the pig keeping him, the camp he must reach.
	static void EscortLevel(MissionSceneMain main)
	{
		GameObject go = Placed(main.npcMgr.gameObject, "Merchant", new Vector3(8f, 0f, 2f));
		NpcInfo merchant = Npc<NpcInfo>(go, 1, Char_Identity.Npc);
		Object.DestroyImmediate(go.GetComponent<MobFSMAgent>());	// he follows the PC, not a mob's fight
		Set(merchant, "m_fsmAgent", go.AddComponent<FollowerFSMAgent>());
		Set(merchant, "m_paramIndex", 3);
		Prisoner prisoner = go.AddComponent<Prisoner>();
		Set(prisoner, "m_keepers", new BaseCharInfo[] { Mob<NpcInfo>(main, "Keeper", new Vector3(9f, 0f, 3f), Char_Identity.Mob) });
		Set(prisoner, "m_combatAgent", merchant.m_combatAgent);
		go.SetActive(true);
		Protection_Escort_Rule rule = main.gameObject.AddComponent<Protection_Escort_Rule>();
		Set(rule, "m_escortTargets", new Prisoner[] { prisoner });
		Set(rule, "m_missionDesc", Object.FindObjectOfType<MissionDescriptionController>());
		Set(rule, "m_clearCtrler", Object.FindObjectOfType<MissionClearController>());
		Arrive(main.gameObject, "Camp", new Vector3(22f, 0f, 0f)).SetActive(true);
		Wave(main, 14f, 1);
	}

	// A cutscene trigger across the way at the place given: the camera goes to look at the level's end (the region to find) and back, then play goes on.
	static void Cutscene(MissionSceneMain main, Vector3 at)
	{
		GameObject go = Placed(main.gameObject, "ScenematicTrigger", at);
		go.transform.localScale = new Vector3(1f, 2f, 12f);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<Collider>();
		ScenematicTrigger trigger = go.AddComponent<ScenematicTrigger>();
		Transform look = Child<Transform>(go, "LookAt");
		look.position = new Vector3(16f, 0f, 4f);
		trigger.ctrlInfos = new ScenemaControllInfo[] { Shot(look, CameraTriggerLookType.target), Shot(null, CameraTriggerLookType.hero) };
		foreach (string path in new string[] { "m_movePath", "m_lookPath" })
			Set(trigger, path, new Transform[] { Child<Transform>(go, path + "0"), Child<Transform>(go, path + "1") });
		go.SetActive(true);
	}

	// A cutscene's camera step, its actor the hero, standing, with nothing to say.
	static ScenemaControllInfo Shot(Transform target, CameraTriggerLookType look)
	{
		ScenemaControllInfo shot = new ScenemaControllInfo();
		shot.cameraCtrl = new CameraTriggerControllInfo();
		shot.cameraCtrl.m_lookType = look;
		shot.cameraCtrl.m_lookTarget = target;
		shot.cameraCtrl.m_lookMovingRunningtime = 1f;
		shot.actorCtrl = new ScenemaActorControllInfo();
		Set(shot.actorCtrl, "m_controllType", ActorControllType.hero);
		Set(shot.actorCtrl, "m_controllInfos", new ActorControllUnit[0]);
		return shot;
	}

	// A mission's end cutscene, on the scene main beside its rule manager, which fires it with the clear: the camera's way out to the hero and back.
	static void EndCutscene(GameObject main)
	{
		ScenematicEvent scene = new ScenematicEvent();
		Set(scene, "m_ctrlInfos", new ScenemaControllInfo[] { Shot(null, CameraTriggerLookType.hero) });
		MissionEndScenemaTrigger end = main.AddComponent<MissionEndScenemaTrigger>();
		Set(end, "m_event", scene);
		Set(end, "m_LookPoint", Child<Transform>(main, "LookPoint").gameObject);
		Set(end, "m_PathPoint", Child<Transform>(main, "PathPoint").gameObject);
	}

	// The door level's laser turret (the door mission's rule starts it): it waits, turns a quarter to face its target, fires its two beams
	// at it, and while they burn the door opens to the wave; its beam, eye shine and burn area are blank prefabs.
	static LazerTurret Turret(GameObject main, Vector3 at)
	{
		GameObject go = Placed(main, "LazerTurret", at);
		Transform[] eyes = { Child<Transform>(go, "Eye0"), Child<Transform>(go, "Eye1") };
		eyes[0].localPosition = new Vector3(-0.5f, 0f, 0f);
		eyes[1].localPosition = new Vector3(0.5f, 0f, 0f);
		LazerTurret turret = go.AddComponent<LazerTurret>();
		Set(turret, "m_eyes", eyes);
		Set(turret, "m_beamRenderers", new Renderer[2]);
		string beam = "Data/Common/Prefabs/Effect/LazerBeam";
		if (((GameObject)Resources.Load(beam)).renderer == null) ((GameObject)Resources.Load(beam)).AddComponent<MeshRenderer>();
		Set(turret, "m_beamEffectPath", beam);
		Set(turret, "m_shiningEyeEffectPath", "Data/Common/Prefabs/Effect/LazerEye");
		string area = "Data/Common/Prefabs/Effect/LazerArea";
		if (((GameObject)Resources.Load(area)).GetComponent<DamageArea>() == null) ((GameObject)Resources.Load(area)).AddComponent<DamageArea>();
		Set(turret, "m_damageAreaPath", area);
		Set(turret, "m_waitInterval", 1f);
		Set(turret, "m_beamSpeed", 3f);
		GameObject ground = Placed(main, "BeamTarget", at + new Vector3(4f, 0f, 0f));	// what the beams burn, a quarter turn to the right
		ground.transform.localScale = new Vector3(2f, 2f, 4f);
		Set(turret, "m_beamTargetCollider", ground.AddComponent<Collider>());
		ground.SetActive(true);
		go.SetActive(true);
		return turret;
	}
}
