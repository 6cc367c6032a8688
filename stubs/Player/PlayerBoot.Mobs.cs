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
			Set(steamed, "m_explodeAudio", new AudioClip { name = "Explode" });
			return steamed;
		}
		if (name.Contains("Gunner")) return Gunner(go, name == "Mob_PairGunner");
		if (name == "Mob_Totem") return Npc<ImmortalNpcInfo>(go, 1, Char_Identity.Mob);	// a totem no hit brings down
		if (name == "Mob_Barricade") return Barricade(go);
		NpcInfo npc = Npc<NpcInfo>(go, 1, Char_Identity.Mob, stepWalked);
		if (name == "Mob_Miner") Evented(go);
		if (name == "Mob_Lizard") ((SkillAniEventInfo[])Get(go.GetComponentInChildren<AnimationEventConnector>(), "m_SkillAniEventFrams"))[1].m_aniEnventInfo[0].nFrame = 26;	// its summon's clip (Skill_2) calls the pigs after the barrier it raises at frame 22
		return npc;
	}

	// The mobs no level held before (NpcList.xml 18 to 26): the boss rush's mine, kennel and highland (BossRush.xml 10006 to 10008), the hidden shrine's guardians (level "107").
	static void MoreMobs()
	{
		Mob("Mob_Rama", typeof(RamaDashSkill));
		Mob("Mob_Miner", typeof(MineJumpAttack));
		Mob("Mob_Doberman", typeof(DobermanSummon), typeof(DobermanPoison));
		Mob("Boss_Mainbot", typeof(MainbotFire));
		Mob("Boss_FuryLizard", typeof(FuryLizard));
		Mob("Mob_Gunner");
		Mob("Mob_PairGunner");
		Mob("Mob_Totem");
		Mob("Mob_Barricade");
	}

	// A gun mob: the ranged NPC's info, FSM and combat agent, its gun (one, or a pair) firing bullets from its hands.
	static RangedNpcInfo Gunner(GameObject go, bool pair)
	{
		RangedNpcInfo gunner = Npc<RangedNpcInfo>(go, 1, Char_Identity.Mob);
		Object.DestroyImmediate(go.GetComponent<MobFSMAgent>());
		Set(gunner, "m_fsmAgent", go.AddComponent<RangedMobFSMAgent>());
		Object.DestroyImmediate(gunner.m_combatAgent);
		gunner.m_combatAgent = go.AddComponent<RangedNpcCombatAgent>();
		Object.DestroyImmediate(go.GetComponent<Weapon>());
		Pistol gun = pair ? (Pistol)go.AddComponent<EnemyPairPistol>() : go.AddComponent<EnemyGunExt>();
		Set(gun, "m_WeaponType", WeaponType.Ranged);
		Set(gun, "m_damageZonePath", Bound<SkillBound>("SkillBoundary"));	// the reach it finds the one it shoots in
		Set(gun, "m_SoundClips", Clips(3));
		GameObject bullet = Resources.Load("Data/Common/Prefabs/Char/Item/Bullet/EnemyBullet") as GameObject;
		if (bullet.GetComponent<BaseBullet>() == null) { bullet.AddComponent<SphereCollider>(); bullet.AddComponent<BaseBullet>(); }
		gun.bulletPrefab = bullet;
		gun.spawnPoint = (Transform)Child(go, "SpawnPoint", typeof(Transform), true);
		Set(gun, "m_muzzleFlash", Muzzle(go, "MuzzleFlash"));
		if (pair) { Set(gun, "m_spawnPoint2", Child(go, "SpawnPoint2", typeof(Transform), true)); Set(gun, "m_muzzleFlash2", Muzzle(go, "MuzzleFlash2")); }
		foreach (Transform part in go.GetComponentsInChildren<Transform>()) if (part.parent == go.transform && part.name != "Model" && part.name != "Shadow") part.localPosition = new Vector3(0f, 1f, 0.5f);	// at its hands
		return gunner;
	}

	// A gun's muzzle flash: its flash's clip and mesh.
	static MuzzleFlash Muzzle(GameObject go, string name)
	{
		MuzzleFlash flash = (MuzzleFlash)Child(go, name, typeof(MuzzleFlash), true);
		flash.gameObject.AddComponent<Animation>().AddClip(new AnimationClip(), "flash");
		Child(flash.gameObject, "Flash", typeof(MeshRenderer), true);
		return flash;
	}

	// A still barricade: no controller walks it, its box blocks the way, its nav platform hidden; no animation drives its FSM, no effect takes it.
	static NoneCharCtrlerNpcInfo Barricade(GameObject go)
	{
		NoneCharCtrlerNpcInfo wall = Npc<NoneCharCtrlerNpcInfo>(go, 1, Char_Identity.Mob);
		Object.DestroyImmediate(go.GetComponent<MobFSMAgent>());
		Set(wall, "m_fsmAgent", go.AddComponent<NoAnimatedActorFSMAgent>());
		Set(wall, "m_boxCollider", Child(go, "Box", typeof(BoxCollider), true));
		Set(wall, "m_navPlatform", Child(go, "NavPlatform", typeof(MeshRenderer), true));
		return wall;
	}

	// A mob whose clips' own events swing its weapon (its second attack's frames), through the evented connector in place of the plain one.
	static void Evented(GameObject go)
	{
		AnimationEventConnector plain = go.GetComponentInChildren<AnimationEventConnector>();
		EventedMobAnimationEventConnector evented = plain.gameObject.AddComponent<EventedMobAnimationEventConnector>();
		foreach (string field in new string[] { "m_AttackAniEvents", "m_SkillAniEventFrams", "m_FootStepAniEventFrams" }) Set(evented, field, Get(plain, field));
		Set(evented, "m_eventedAniEvents", new AttackAniEventInfo[] { AniEvent<AttackAniEventInfo>(CHAR_ANI_INDEX.AN_ATK_02) });
		Object.DestroyImmediate(plain);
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
		if (skill is RamaDashSkill) Set(skill, "m_hitCount", 3);	// three hits along its dash, the first and last stunning
		if (skill is DobermanSummon || skill is DobermanPoison)	// bombs about the one it fights, or poison at it
		{
			bool bomb = skill is DobermanSummon;
			string path = "Data/Common/Prefabs/Char/Skill/Mob/" + (bomb ? "DobermanBomb" : "DobermanPoisonArea");
			GameObject go = Resources.Load(path) as GameObject;
			if (go.GetComponent<MonoBehaviour>() == null)
			{
				Component part = go.AddComponent(bomb ? typeof(Explosion) : typeof(DobermanPoisonArea));
				Set(part, "m_damageZonePath", FileSystemUtil.m_boundPath + Bound<SkillBound>("SkillBoundary"));
				if (bomb) { Animation burst = go.AddComponent<Animation>(); burst.AddClip(new AnimationClip(), "explode"); burst.clip = burst["explode"].clip; Set(part, "m_controlAni", burst); Set(part, "m_exlosionFrame", 3); }
				else Set(((DobermanPoisonArea)part).m_damageZone, "m_interval", 1f);
			}
			Set(skill, "m_summonObjectPath", path);
			Set(skill, "m_maxGenration", bomb ? 2 : 1);
		}
		if (skill is FuryLizard)	// its cage about it and the one it fights, its rolling jumps and the ground attack under its tail
		{
			string cage = "Data/Common/Prefabs/Char/Skill/Mob/FuryCage", zone = "Data/Common/Prefabs/Char/Skill/Mob/FuryAttackZone";
			GameObject go = Resources.Load(cage) as GameObject;
			if (go.GetComponent<CageArea>() == null)
			{
				Set(go.AddComponent<CageArea>(), "m_collider", go.AddComponent<MeshCollider>());
				Child(Resources.Load(zone) as GameObject, "Bound", typeof(MeshBound), true);
			}
			Set(skill, "m_summonObjectPath", cage);
			Set(skill, "m_maxGenration", 1);
			Set(skill, "m_attackZonePath", zone);
			Set(skill, "m_jumpStartFrames", new int[] { 5, 20 });
			Set(skill, "m_jumpEndFrames", new int[] { 15, 30 });
			Set(skill, "m_rotateFrames", new int[] { 32 });
			Set(skill, "m_rollingAttackFrames", new int[] { 10, 25 });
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
				Set(poison.m_damageZone, "m_interval", 2f);
			}
			Set(skill, "m_summonObjectPath", path);
			Set(skill, "m_coolTime", 10f);	// a rush each 10 seconds at most, a short stun
			Set(skill, "m_stunTime", 1f);
		}
	}

	// A guarded tree: a protected actor, on its own FSM and combat agent, that no effect (a stun, a knockback) takes.
	static ProtectedActor Tree(GameObject go)
	{
		ProtectedActor tree = Npc<ProtectedActor>(go, 1, Char_Identity.Npc);
		Object.DestroyImmediate(go.GetComponent<MobFSMAgent>());
		Set(tree, "m_fsmAgent", go.AddComponent<ProtectedActorFSMAgent>());
		Object.DestroyImmediate(tree.m_combatAgent);
		tree.m_combatAgent = go.AddComponent<ProtectedActorCombatAgent>();
		return tree;
	}

	// The hidden shrine's guardians, off the way to it: a pop trigger on the left (z -8) that brings in a pair gunner, the totem and the barricade (NpcList 24 to 26).
	static void Guardians(MissionSceneMain main)
	{
		NpcPopTrigger pop = PopTrigger(main, "GuardianPopTrigger", new Vector3(10f, 0f, -8f), new Vector3(6f, 2f, 2f));
		NpcPopInfo[] pops = new NpcPopInfo[3];
		for (int i = 0; i < pops.Length; i++)
		{
			pops[i] = new NpcPopInfo();
			pops[i].m_npcID = 24 + i;
			pops[i].m_paramID = 12;
			pops[i].m_popTransform = Point(main.gameObject, "GuardianPos" + i, new Vector3(8f + i * 2f, 0f, -11f));
		}
		Set(pop, "m_singlePopInfomations", pops);
		pop.gameObject.SetActive(true);
	}
}
