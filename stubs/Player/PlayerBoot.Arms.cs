// The start's player characters and their arms, as the prefab files held them: the player's own PC (UserCharInfo) and the helpers with each job's
// combat agents, the hunter's pair of pistols (its bullet, barrels and muzzle flashes; the arena's enemy hunter's own), the mage's staff; the mission HUD's item slots.
using UnityEngine;

public static partial class PlayerBoot
{
	// The player's own PC (PC_n, which CharFactory makes): moved by the joystick and attack button; the hunter's guns and the mage's bullets hit by their ranged agents.
	static PcInfo UserPc(GameObject go, int job)
	{
		switch (job)
		{
			case 2: return Pc<UserCharInfo, UserController, PcFSMAgent, RangedPcCombatAgent>(go, job);
			case 3: return Pc<UserCharInfo, UserController, PcFSMAgent, WizardPcCombatAgent>(go, job);
		}
		return Pc<UserCharInfo, UserController, PcFSMAgent, PcCombatAgent>(go, job);
	}

	// A helper (Friend_n): the hunter's FSM fights from range with his guns.
	static FriendInfo Helper(GameObject go, int job)
	{
		switch (job)
		{
			case 2: return Pc<FriendInfo, PcController, RangedFriendFSMAgent, RangedFriendCombatAgent>(go, job);
			case 3: return Pc<FriendInfo, PcController, FriendFSMAgent, WizardFriendCombatAgent>(go, job);
		}
		return Pc<FriendInfo, PcController, FriendFSMAgent, FriendCombatAgent>(go, job);
	}

	// A character's base arm (Data/Common/Prefabs/Char/Item/BaseArm_n, the enemy hunter's EnemyBaseArm_2), with the bones it is held by and fires from
	// (the right upper arm a pistol's height is measured at, the left hand, the chest); returns the path the character's base arm path names.
	static string BaseArm(GameObject go, int job, bool asset, bool enemy)
	{
		foreach (int index in new int[] { 2, 5, 8 })
		{
			Transform at = go.transform.Find("Model");
			foreach (string part in Find_char_bone_names.Bone_String[index].Split('/')) at = at.Find(part) ?? Child(at.gameObject, part, typeof(Transform), asset).transform;
		}
		string name = (enemy && job == 2 ? "EnemyBaseArm_" : "BaseArm_") + job;
		JobArm(Resources.Load("Data/Common/Prefabs/Char/Item/" + name) as GameObject, job, enemy);
		return name;
	}

	// An arm's prefab for a job (a base arm, a weapon item of the job): the hunter's pistols, the mage's staff, where a skill's shot or wave shows; the others' plain arm.
	static void JobArm(GameObject arm, int job, bool enemy = false)
	{
		if (arm.GetComponent<Weapon>() != null) return;
		Arm(arm, job == 2 ? (enemy ? typeof(EnemyPairPistol) : typeof(PairPistol)) : job == 3 ? typeof(Staff) : null);
		if (job == 2) Pistols(arm.GetComponent<Pistol>());
		if (job == 3) arm.GetComponent<Staff>().spawnPoint = Child(arm, "SpawnPoint", typeof(Transform), true).transform;
		if (job >= 2) Set(arm.GetComponent<Weapon>(), "m_EffectAtttach", new Transform[] { Child(arm, "EffectAttach", typeof(Transform), true).transform });
	}

	// A pair of pistols: ranged, each barrel's spawn point and muzzle flash (its animation), the bullet it fires (blank, with its sphere collider).
	static void Pistols(Pistol pistols)
	{
		GameObject arm = pistols.gameObject;
		Set(pistols, "m_WeaponType", WeaponType.Ranged);
		pistols.spawnPoint = Child(arm, "SpawnPoint", typeof(Transform), true).transform;
		Set(pistols, "m_spawnPoint2", Child(arm, "SpawnPoint2", typeof(Transform), true).transform);
		foreach (string flash in new string[] { "m_muzzleFlash", "m_muzzleFlash2" })
		{
			GameObject fire = Child(arm, flash, typeof(Animation), true).gameObject;
			fire.AddComponent<MeshRenderer>();
			Set(pistols, flash, fire.AddComponent<MuzzleFlash>());
		}
		GameObject bullet = Resources.Load("Data/Common/Prefabs/Char/Bullet/PistolBullet") as GameObject;
		if (bullet.GetComponent<BaseBullet>() == null) { bullet.AddComponent<SphereCollider>(); bullet.AddComponent<BaseBullet>(); }
		pistols.bulletPrefab = bullet;
	}

	// The mission HUD's item slots (ItemIconManager, which the PC's skill manager finds by name): the quick slot items' three, each tap using its item.
	static void ItemSlots(GameObject ui, SkillIconManager skillIcons)
	{
		MissionItemIconManager items = Child<MissionItemIconManager>(ui, "ItemIconManager");
		Set(items, "m_skillIconMgr", skillIcons);
		for (int i = 0; i < 3; i++) Button(Child<UIIconSlot>(items.gameObject, "Slot" + i), items, "OnIconClick_" + (i + 1));
	}

	// The class of a job skill the first skills' switch leaves: the fighter's wheelwind; the hunter's dynamite, ice acorn and nuclear missile; the mage's nova, power staff and explosion.
	static System.Type ArmSkillClass(int code)
	{
		switch (code)
		{
			case 1103: return typeof(WheelwindSkill);
			case 2102: return typeof(DynamiteSkill);
			case 2103: return typeof(IceAcorn);
			case 2104: return typeof(NuclearMissile);
			case 3102: return typeof(NovaSkill);
			case 3103: return typeof(PowerStaffSkill);
			case 3104: return typeof(ExplosionSkill);
		}
		return null;
	}

	// Their clips (the job's own names: the fighter's JA_, the hunter's RA_, the mage's AN_), reach, and the bomb or bullet each throws with the effects it shows.
	static void ArmSkillValues(BaseSkill skill, int code)
	{
		string path = "Data/Common/Prefabs/Effect/Skill_" + code.ToString("0000");
		switch (code)
		{
			case 1103:	// a spin carrying him ahead, knocking back all around
				Set(skill, "m_aniID", CHAR_ANI_INDEX.JA_SKILL_HARDBATTER);
				Set(skill, "m_range", 4f);
				break;
			case 2102:	// a stick of dynamite from his left hand, bursting where it lands
				Set(skill, "m_aniID", CHAR_ANI_INDEX.RA_SKILL_THUNDERATTACK);
				Set(skill, "m_attackableRange", 4f);
				Set(skill, "m_effactableRange", 3f);
				Set(skill, "m_aniEffectPaths", new string[] { Effect("Data/Common/Prefabs/Effect/Explode") });
				Set(skill, "m_bomb", Thrown<Bomb>("Data/Common/Prefabs/Char/Skill/Bomb/Dynamite"));
				break;
			case 2103:	// an acorn of ice whose burst slows the foes around
			case 2104:	// a missile that stuns what it hits
				Set(skill, "m_aniID", CHAR_ANI_INDEX.RA_SKILL_PAINSHOT);
				Set(skill, "m_attackableRange", 6f);
				Set(skill, "m_bulletMoveTime", 0.3f);
				Set(skill, "m_aniEffectPaths", new string[] { Effect(path), Effect(path + "_Fire") });	// its hit, then its shot at the gun
				Set(skill, "m_bullet", code == 2103 ? Thrown<IceAcornBullet>("Data/Common/Prefabs/Char/Skill/Bullet/IceAcorn") : Thrown<NuclearBullet>("Data/Common/Prefabs/Char/Skill/Bullet/Nuclear"));
				break;
			case 3102:	// a ring of force about his chest
			case 3103:	// the staff struck on the ground, lifting the foes around
			case 3104:	// a blast about him, stunning the foes around
				Set(skill, "m_aniID", code == 3102 ? CHAR_ANI_INDEX.AN_SKILL_01 : CHAR_ANI_INDEX.AN_SKILL_03);
				Set(skill, "m_range", 4f);
				if (code == 3102) break;
				GameObject wave = Resources.Load(path + "_Wave") as GameObject;	// its animated wave where the staff strikes
				if (wave.GetComponent<AniEffect>() == null) { wave.AddComponent<Animation>(); wave.AddComponent<AniEffect>(); }
				Set(skill, "m_aniEffectPaths", new string[] { path + "_Wave" });
				break;
		}
	}

	// A thrown thing's prefab (a bomb, a skill's bullet): blank, with its collider and class.
	static GameObject Thrown<T>(string path) where T : Component
	{
		GameObject go = Resources.Load(path) as GameObject;
		if (go.GetComponent<T>() == null) { go.AddComponent<MeshRenderer>(); go.AddComponent<SphereCollider>(); go.AddComponent<T>(); }
		return go;
	}
}
