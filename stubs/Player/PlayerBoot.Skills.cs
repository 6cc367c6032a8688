// The start's skill prefabs, as the prefab files held them: each skill's Skill_Icon_nnnn / Friend_Skill_nnnn with its job's skill class and the inspector values
// that class reads, the characters' skill clips with their hit frames, and the mobs that carry skill objects (Prefabs/Char/Skill/Mob/...).
using UnityEngine;

public static partial class PlayerBoot
{
	// The skills a prefab is made for: the common strike and passive, then each job's own (Resources/Xml/SkillList.xml; code / 1000 is the job).
	static readonly int[] SkillCodes = { 101, 102, 1101, 1102, 2101, 3101 };

	// The class each skill's prefab holds: the fighter's rush (a dash) and power swing (all around him), the hunter's pain shot (a bullet), the mage's fire bomb.
	static System.Type SkillClass(int code)
	{
		switch (code)
		{
			case 1101: return typeof(DashSkill);
			case 1102: return typeof(CylinderAreaSkill);
			case 2101: return typeof(BulletSkill);
			case 3101: return typeof(BombSkill);
		}
		return typeof(BaseSkill);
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
				Set(skill, "m_aniID", CHAR_ANI_INDEX.RA_SKILL_PAINSHOT);
				Set(skill, "m_attackableRange", 8f);
				Set(skill, "m_bulletMoveTime", 0.3f);
				Set(skill, "m_aniEffectPaths", new string[] { "Data/Common/Prefabs/Effect/Hit_1" });
				GameObject bullet = Resources.Load("Data/Common/Prefabs/Char/Skill/Bullet/PainShot") as GameObject;
				if (bullet.GetComponent<SkillBullet>() == null) { bullet.AddComponent<SphereCollider>(); bullet.AddComponent<SkillBullet>(); }
				Set(skill, "m_bullet", bullet);
				break;
			case 3101:
				Set(skill, "m_attackableRange", 3f);	// thrown 3 ahead (or at the target), bursting 3 around
				Set(skill, "m_effactableRange", 3f);
				Set(skill, "m_aniEffectPaths", new string[] { "Data/Common/Prefabs/Effect/Explode" });
				GameObject bomb = Resources.Load("Data/Common/Prefabs/Char/Skill/Bomb/FireBomb") as GameObject;
				if (bomb.GetComponent<Bomb>() == null) { bomb.AddComponent<MeshRenderer>(); bomb.AddComponent<Bomb>(); }
				Set(skill, "m_bomb", bomb);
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
}
