// The start's mob prefabs beyond the common NPC parts, as the prefab files held them: each mob's info, FSM and combat agent of the class named for it
// (the bosses' own dead state, the steamed psycho, the guarded trees), the objects its skills throw, summon or lay, and the reaches they load.
using UnityEngine;

public static partial class PlayerBoot
{
	// A boss's prefab (Boss_...): the boss FSM, whose dead state changes the model for the one left lying (m_nextModels), then lets it go.
	static void Boss(NpcInfo boss)
	{
		GameObject go = boss.gameObject;
		Object.DestroyImmediate(go.GetComponent<MobFSMAgent>());
		Set(boss, "m_fsmAgent", go.AddComponent<BossMobFSMAgent>());
		GameObject dead = Resources.Load("Data/Common/Prefabs/Char/Mob/" + go.name + "_Dead") as GameObject;
		if (dead.GetComponent<Animation>() == null) dead.AddComponent<Animation>();
		Set(boss, "m_nextModels", new GameObject[] { dead });
	}

	// A mob's info of the class named for it: the steam factory's psycho bursts his steam when his model changes.
	static NpcInfo MobInfo(GameObject go, string name, bool stepWalked)
	{
		if (name == "Boss_SteamPsycho")
		{
			SteamedNpcInfo steamed = Npc<SteamedNpcInfo>(go, 1, Char_Identity.Mob, stepWalked);
			Set(steamed, "m_baseModelEffects", new GameObject[] { Child(go, "Steam", typeof(ParticleSystem), true).gameObject });	// the steam on his first model
			Set(steamed, "m_explodeAudio", new AudioClip());
			return steamed;
		}
		return Npc<NpcInfo>(go, 1, Char_Identity.Mob, stepWalked);
	}

	// A mob skill's own values beyond its kind's: the bombs, bullets, summons and areas it makes, with the reaches those load.
	static void MobSkillValues(BaseSkill skill)
	{
		if (skill is LizardSummon)	// pigs dropped from above (NpcList 1, their level 1 stats) while it sits in its barrier; the observer ends the barrier when all fall
		{
			NpcPopInfo pig = new NpcPopInfo();
			pig.m_npcID = 1;
			pig.m_paramID = 1;
			Set(skill, "m_popInfomations", new NpcPopInfo[] { pig });
			SummonLimitObserver observer = skill.gameObject.AddComponent<SummonLimitObserver>();
			Set(observer, "m_summonSkill", skill);
			Set(skill, "m_observer", observer);
			Set(skill, "m_destructionTime", 20f);
		}
		if (skill is Thiefbombs)	// bombs thrown from both hands, tumbling in flight, bursting on the ground
		{
			string path = "Data/Common/Prefabs/Char/Skill/Bomb/Thiefbomb";
			GameObject bomb = Resources.Load(path) as GameObject;
			if (bomb.GetComponent<DynamiteExplosion>() == null)
			{
				DynamiteExplosion burst = bomb.AddComponent<DynamiteExplosion>();
				GameObject sub = Child(bomb, "Sub", typeof(Transform), true).gameObject;
				MeshRenderer model = (MeshRenderer)Child(sub, "Core", typeof(MeshRenderer), true);
				Set(burst, "m_controlAnimation", model.gameObject.AddComponent<Animation>());
				Set(burst, "m_model", model);
				Set(burst, "m_aniNames", new string[] { "fly", "touchdown", "explosion" });
				Set(burst, "m_fuzeEffect", Child(bomb, "Fuze", typeof(ParticleSystem), true));
				Set(burst, "m_explodeEffects", new ParticleSystem[] { (ParticleSystem)Child(bomb, "Explode", typeof(ParticleSystem), true) });
				Set(burst, "m_groundDelay", 0.5f);
				Set(burst, "m_explodeAffectRange", 1.5f);
				Set(burst, "m_damageZonePath", FileSystemUtil.m_boundPath + Bound<SkillBound>("SkillBoundary"));
				ThiefbombTracer tracer = bomb.AddComponent<ThiefbombTracer>();
				Set(tracer, "m_core", model.gameObject);
				Set(tracer, "m_sub", sub);
			}
			Set(skill, "m_summonObjectPath", path);
			Set(skill, "m_maxGenration", 2);
		}
		if (skill is PsycoGunshot)	// a shot at the one he fights, from afar
		{
			Set(skill, "m_attackableRange", 8f);
			Set(skill, "m_bulletMoveTime", 0.3f);
			GameObject bullet = Resources.Load("Data/Common/Prefabs/Char/Skill/Bullet/PsycoBullet") as GameObject;
			if (bullet.GetComponent<SkillBullet>() == null) { bullet.AddComponent<SphereCollider>(); bullet.AddComponent<SkillBullet>(); }
			Set(skill, "m_bullet", bullet);
		}
		if (skill is PigRush)	// the lord's rush, laying poison along its way
		{
			string path = "Data/Common/Prefabs/Char/Skill/Mob/PigPoisonArea";
			GameObject area = Resources.Load(path) as GameObject;
			if (area.GetComponent<PigPosionArea>() == null)
			{
				area.AddComponent<MeshRenderer>();
				PigPosionArea poison = area.AddComponent<PigPosionArea>();
				Set(poison, "m_damageZonePath", FileSystemUtil.m_boundPath + Bound<SkillBound>("SkillBoundary"));
				Set(poison.m_damageZone, "m_interval", 1f);
			}
			Set(skill, "m_summonObjectPath", path);
		}
	}
}
