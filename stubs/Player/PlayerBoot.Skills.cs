// The start's skill prefabs, as the prefab files held them: each skill's Skill_Icon_nnnn / Friend_Skill_nnnn with its job's skill class and the inspector values
// that class reads, the characters' skill clips with their hit frames, and the mobs that carry skill objects (Prefabs/Char/Skill/Mob/...).
using UnityEngine;

public static partial class PlayerBoot
{
	// The skills a prefab is made for: the common strike and passive, then each job's own (Resources/Xml/SkillList.xml; code / 1000 is the job).
	static readonly int[] SkillCodes = { 101, 102, 1101, 1102, 1103, 2101, 2102, 2103, 2104, 3101, 3102, 3103, 3104 };

	// The class each skill's prefab holds: the fighter's rush (a dash) and power swing (all around him), the hunter's acorn bomb, the mage's fire shot (a bullet).
	static System.Type SkillClass(int code)
	{
		switch (code)
		{
			case 1101: return typeof(DashSkill);
			case 1102: return typeof(CylinderAreaSkill);
			case 2101: return typeof(AcornBomb);
			case 3101: return typeof(FireShotSkill);
		}
		return ArmSkillClass(code) ?? typeof(BaseSkill);	// the others' (PlayerBoot.Arms.cs)
	}

	// A skill class's own inspector values: its clip (the job's CHAR_ANI_INDEX name), reach, and the bullet or bomb it throws with the effect that shows where it lands.
	static void SkillValues(BaseSkill skill, int code)
	{
		switch (code)
		{
			case 1101:
				Set(skill, "m_aniID", CHAR_ANI_INDEX.JA_SKILL_RUSHDOWN);
				Set(skill, "m_dashRange", 5f);
				break;
			case 1102:
				Set(skill, "m_aniID", CHAR_ANI_INDEX.JA_SKILL_POWERSWING);
				Set(skill, "m_range", 4f);
				break;
			case 2101:
				Set(skill, "m_aniID", CHAR_ANI_INDEX.RA_SKILL_SKYPIERCE);
				Set(skill, "m_attackableRange", 3f);	// thrown 3 ahead (or at the target), bursting 3 around
				Set(skill, "m_effactableRange", 3f);
				Set(skill, "m_aniEffectPaths", new string[] { "Data/Common/Prefabs/Effect/Explode" });
				GameObject bomb = Resources.Load("Data/Common/Prefabs/Char/Skill/Bomb/AcornBomb") as GameObject;
				if (bomb.GetComponent<Bomb>() == null) { bomb.AddComponent<MeshRenderer>(); bomb.AddComponent<Bomb>(); }
				Set(skill, "m_bomb", bomb);
				break;
			case 3101:
				Set(skill, "m_aniID", CHAR_ANI_INDEX.AN_SKILL_02);	// its own clip, not the common strike's
				Set(skill, "m_bulletMoveTime", 0.3f);	// its reach its own (6, and a tenth a level)
				Set(skill, "m_aniEffectPaths", new string[] { "Data/Common/Prefabs/Effect/Hit_1" });
				GameObject bullet = Resources.Load("Data/Common/Prefabs/Char/Skill/Bullet/FireShot") as GameObject;
				if (bullet.GetComponent<SkillBullet>() == null) { bullet.AddComponent<SphereCollider>(); bullet.AddComponent<FireshotBullet>(); }
				Set(skill, "m_bullet", bullet);
				break;
			default:
				ArmSkillValues(skill, code);	// PlayerBoot.Arms.cs
				break;
		}
	}

	// The skill clips' hit frames (the 3rd frame of each): the common skill clips, and the hunter's own.
	static SkillAniEventInfo[] SkillAniEvents()
	{
		CHAR_ANI_INDEX[] clips = { CHAR_ANI_INDEX.Skill_1, CHAR_ANI_INDEX.Skill_2, CHAR_ANI_INDEX.Skill_3, CHAR_ANI_INDEX.RA_SKILL_THUNDERATTACK, CHAR_ANI_INDEX.RA_SKILL_SKYPIERCE, CHAR_ANI_INDEX.RA_SKILL_PAINSHOT };
		SkillAniEventInfo[] events = new SkillAniEventInfo[clips.Length];
		for (int i = 0; i < clips.Length; i++) events[i] = AniEvent<SkillAniEventInfo>(clips[i]);
		return events;
	}

	// The mobs with skills (NpcList.xml 2 and 11 to 17, the boss rush's dungeons send them): each skill class on the mob it is named for.
	static void SkilledMobs()
	{
		Mob("Boss_SteamPsycho", typeof(SteamPsychoChop), typeof(SteamPsychoJump), typeof(SteamJumpSkill));
		Mob("Boss_Psyco", typeof(PsycoCrazy), typeof(PowerSmash), typeof(PsycoGunshot));
		Mob("Boss_BlackFatman", typeof(BlackFatmanFyah));
		Mob("Mob_FatWorker", typeof(FatWorkerChop), typeof(FatManFlyAttack));
		Mob("Mob_Thief", typeof(ThiefWheelwind), typeof(ThiefTwister), typeof(Thiefbombs));
		Mob("Mob_Catmummy", typeof(CatmummyHeal));
		Mob("Mob_Lizard", typeof(LizardPinWheel), typeof(LizardSummon));
		Mob("Mob_ForestLord", typeof(PigRush));
		MoreMobs();
	}

	// A mob's prefab: the NPC's parts, its left hand (where a chop lands) and fire bone (where fire comes from), and its skill objects, each on its own clip.
	static void Mob(string name, params System.Type[] skills)
	{
		GameObject go = Resources.Load("Data/Common/Prefabs/Char/Mob/" + name) as GameObject;
		if (go.GetComponent<NpcInfo>() != null) return;
		NpcInfo npc = MobInfo(go, name, name.Contains("Psyc") || name.Contains("Lord"));	// the psychos' and the lord's skills walk them on
		if (name.StartsWith("Boss_")) Boss(npc);
		Set(npc.fsmAgent, "m_autoAttack", npc.fsmAgent is BossMobFSMAgent || !name.Contains("Lord"));	// it sets on the player's side within its find range (the lord, in the arena's waves too, waits to be hit)
		foreach (int bone in new int[] { (int)Bone_ID.lFingerA, (int)Find_char_bone.fire, (int)Find_char_bone.leftfoot, 4, 5 })	// where a chop lands, fire comes from, a jump lands, bombs are thrown
		{
			Transform at = go.transform.Find("Model");
			foreach (string part in Find_char_bone_names.Bone_String[bone].Split('/')) at = at.Find(part) ?? Child(at.gameObject, part, typeof(Transform), true).transform;
		}
		GameObject[] objects = new GameObject[skills.Length];
		for (int i = 0; i < skills.Length; i++) objects[i] = MobSkill(name, skills[i], CHAR_ANI_INDEX.Skill_1 + i);
		Set(go.GetComponent<NpcCombatAgent>(), "m_skillPfs", objects);
	}

	// A mob's skill object (Prefabs/Char/Skill/Mob/...): the class with its clip, reach, effects (the first its own, then the burns by the target's job) and the values it reads.
	static GameObject MobSkill(string mob, System.Type type, CHAR_ANI_INDEX clip)
	{
		GameObject go = Resources.Load("Prefabs/Char/Skill/Mob/" + mob + "_" + type.Name) as GameObject;
		BaseSkill skill = (BaseSkill)go.AddComponent(type);
		Set(skill, "m_aniID", clip);
		Set(skill, "m_effectType", EffectType.Complex);
		Set(skill, "m_aniEffectPaths", new string[] { "Data/Common/Prefabs/Effect/Hit_1", "Data/Common/Prefabs/Effect/Hit_2", "Data/Common/Prefabs/Effect/Hit_3", "Data/Common/Prefabs/Effect/Hit_4" });
		Set(skill, "m_coolTime", 3f);
		Set(skill, "m_damageZonePath", FileSystemUtil.m_boundPath + Bound<SkillBound>("SkillBoundary"));
		if (skill is MobBaseSkill) Set(skill, "m_range", 3f);
		if (skill is MobDashSkill) { Set(skill, "m_moveStartFrame", 3); Set(skill, "m_moveEndFrame", 18); }
		MobSkillValues(skill);
		if (skill is FatWorkerChop) Set(skill, "m_effectStartFrame", 5);
		if (skill is PsycoCrazy || skill is SteamPsychoChop) Set(skill, "m_effectStartFrames", new int[] { 5 });
		if (skill is BlackFatmanFyah)	// fire (the mainbot's from both hands) from the 4th frame to the 20th, a hit each second that sets the PC burning (its own burn: a tick each 2 seconds for 4, a tenth of a hit)
		{
			Set(skill, "m_startFiringFrame", 4);
			Set(skill, "m_stopFiringFrame", 20);
			Set(Get(skill, "m_fireDamageZone"), "m_interval", 1f);
		}
		if (skill is CatmummyHeal)	// a heal of the mobs around, by the caster's defence
		{
			Set(skill, "m_skillBenefitType", SkillBenefitType.Positive);
			Set(skill, "m_damageFormulaType", SkillDamageFormulaType.Default_Heal);
		}
		if (skill is SteamPsychoChop)	// its box reach, with the barrier it raises while it walks
		{
			GameObject box = Resources.Load(FileSystemUtil.m_boundPath + "BarrierBoxBoundary") as GameObject;
			if (box.GetComponent<BarrierBoxBound>() == null)
			{
				Child(box, "Box", typeof(MeshRenderer), true).gameObject.AddComponent<Collider>();	// the box it tests against
				Set(box.AddComponent<BarrierBoxBound>(), "m_barrier", Child(box, "Barrier", typeof(Collider), true));
			}
			Set(skill, "m_damageZonePath", FileSystemUtil.m_boundPath + "BarrierBoxBoundary");
		}
		return go;
	}
}
