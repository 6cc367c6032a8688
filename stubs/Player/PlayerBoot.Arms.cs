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
		GameObject arm = Resources.Load("Data/Common/Prefabs/Char/Item/" + name) as GameObject;
		if (arm.GetComponent<Weapon>() != null) return name;
		Arm(arm, job == 2 ? (enemy ? typeof(EnemyPairPistol) : typeof(PairPistol)) : job == 3 ? typeof(Staff) : null);
		if (job == 2) Pistols(arm.GetComponent<Pistol>());
		if (job == 3) arm.GetComponent<Staff>().spawnPoint = Child(arm, "SpawnPoint", typeof(Transform), true).transform;
		return name;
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
}
