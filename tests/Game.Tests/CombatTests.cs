using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Combat — a mission fought by touches (joystick, attack button, a skill, the friend, mobs that hit back); each job's own skills learned and used; the mobs' skills, the burn's ticks; the helper's and the enemy PC's own skills.
public class CombatTests
{
	// The joystick dragged from the lower left of the screen toward a place, a stretch at a time, until the PC stands that near it.
	internal static void Walk(PcInfo pc, Vector3 to, float near)
	{
		for (int i = 0; i < 20 && Vector3.Distance(pc.transform.position, to) > near; i++)
		{
			Vector3 way = (to - pc.transform.position).normalized;
			Device.Drag(new Vector2(200f, 200f), new Vector2(200f + way.x * 100f, 200f + way.z * 100f), Mathf.Clamp((int)(Vector3.Distance(pc.transform.position, to) * 3f), 2, 30));
		}
	}

	// The attack button tapped until the mob is dead.
	static void Fight(NpcInfo mob)
	{
		for (int i = 0; i < 60 && mob.alive; i++)
		{
			Assert.Null(Device.Press("UIManager/RightButton"));
			EngineLoop.Run(10);
		}
		Assert.False(mob.alive);
	}

	// The damage numbers on screen of a kind (the prefab's number: 0 the player's, 2 a friend's, 3 the player's critical ...).
	static DamageEffect[] Shown(int kind)
	{
		return Object.FindObjectsOfType<DamageEffect>().Where(d => d.enabled && d.name.StartsWith("DamageNumber_" + kind)).ToArray();
	}

	// The rescue mission played by touches alone: the stick runs the PC into the pop trigger; the attack button, a skill and the friend beat the two pigs it sends
	// (they chase and hit back, and drop coins); then the attackers of two rescuables; the clear panel plays its music, and the server opens the next mission.
	[Fact]
	public void ARescueMissionIsWonByTouches()
	{
		GameServer.Account me = MissionTests.StartMission("Touch");
		int mCode = SceneController.Instance.m_select_mCode, leaf = ItemSession.Server(s => me.Leaf);
		PcInfo pc = SystemManager.Instance.userInfo.user;
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);				// the stick pushed right: the PC runs right, into the pop trigger
		Assert.True(pc.transform.position.x > 4f && Mathf.Abs(pc.transform.position.z) < 0.01f);
		NpcInfo[] pigs = null;
		Assert.True(EngineLoop.RunUntil(() => (pigs = Object.FindObjectsOfType<NpcInfo>().Where(n => n.name.StartsWith("Mob_Pig")).ToArray()).Length == 2, 60));

		BaseSkill strike = pc.reactor.activeSkilManager.FindSkill(0);						// 101: 1.5 times the hit's damage, for 5 MP
		float mp = pc.parameter.curMP, defence = pigs[0].parameter.DefencePoint;
		Assert.True(EngineLoop.RunUntil(() => pigs.Any(p => Vector3.Distance(p.transform.position, pc.transform.position) < 3f), 60));	// the pigs come at the PC
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot0"));
		Assert.Equal(mp - strike.GetMP_Consumption(), pc.parameter.curMP);
		Assert.True(EngineLoop.RunUntil(() => Shown(0).Length + Shown(3).Length > 0, 30));	// the skill's hit, the player's first number
		DamageEffect hit = Shown(0).Concat(Shown(3)).Single();
		float critical = hit.name.StartsWith("DamageNumber_3") ? pc.m_combatAgent.GetCriticalDamageDiameter() : 1f;
		Assert.InRange(int.Parse(hit.Text), strike.CalcDamage(CombatManager.CalcDamage(pc.parameter.AttackPointMin, pc.parameter.AttackPointMin, defence) * critical),
			strike.CalcDamage(CombatManager.CalcDamage(pc.parameter.AttackPointMax, pc.parameter.AttackPointMax, defence) * critical));
		Assert.True(EngineLoop.RunUntil(() => pc.parameter.curHP < pc.parameter.maxHP, 60));	// and hit back

		foreach (NpcInfo pig in pigs)
			Fight(pig);
		Assert.Contains(Object.FindObjectsOfType<DamageEffect>(), d => d.name.StartsWith("DamageNumber_2") || d.name.StartsWith("DamageNumber_5"));	// the friend fought them too
		Assert.NotEmpty(Object.FindObjectsOfType<DropCoinTrigger>());

		foreach (string attacker in new string[] { "Attacker1", "Attacker0" })				// two rescuables freed of the pigs beating them
		{
			NpcInfo mob = GameObject.Find(attacker).GetComponent<NpcInfo>();
			Walk(pc, mob.transform.position, 1.8f);
			Fight(mob);
		}
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MissionClear", 600));
		Assert.Equal("MissionSuccess", SoundManager.Instance.audio.clip.name);
		Assert.True(SoundManager.Instance.audio.isPlaying);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => me.Chars[0].Missions[mCode]) == StageMissionState.Cleared; }, 300));
		Assert.Equal(StageMissionState.Open, ItemSession.Server(s => me.Chars[0].Missions[mCode + 1]));
		int earned = ItemSession.Server(s => me.Leaf) - leaf;								// the coins picked up pay their leaf, shown on the clear panel
		Assert.True(earned > 0);
		Assert.Equal(earned + " 잎사귀", Object.FindObjectOfType<MissionClearController>().transform.Find("m_leafText").GetComponent<SpriteText>().Text);
		Player.Press("UIManager/MissionClear/MissionClearController/m_OKBtn");					// the result taken: back to town
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain, 300));
	}

	// A player of the job and level given in town (a friend of his level), his job's skills given learned in the skill NPC's panel for leaf, the panel closed, the forest's first mission started.
	static PcInfo Learned(string uid, int job, int level, params int[] codes)
	{
		TownTests.InTown(uid, "Job" + job, level, false, "Pal" + job, a => { a.Chars[0].Job = job; a.Chars[0].NewSkills(); });
		SkillPanel();
		int[] own = GameServer.ServerState.JobSkills[job];
		Assert.Equal(GameServer.ServerState.SkillCodes.Concat(own).OrderBy(c => c), Object.FindObjectsOfType<SkillListItem>().Select(r => r.SkillCode).OrderBy(c => c));	// the common ones and his job's
		foreach (int code in codes)
			Learn(uid, code);
		Player.Press("UIManager/SkillPanel/SkillPanelController/m_closeButton");
		MissionTests.StartFromList(1, 1, "Pal" + job);
		PcInfo pc = SystemManager.Instance.userInfo.user;
		for (int i = 0; i < codes.Length && i < 2; i++)	// in the HUD's two slots after the common strike (a third job skill learned goes to none)
			Assert.Equal(codes[i] / 1000, (int)pc.reactor.activeSkilManager.FindSkill(i + 1).ownerChar.Job);
		return pc;
	}

	// The town's skill NPC: his panel.
	static void SkillPanel()
	{
		TownTests.Npc(MENU_TYPE.SkillList);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "SkillPanel"; }, 600));
	}

	// A skill's leaf button in the skill panel, the popup's yes: learned on the server, and in the panel's list again, from the server.
	static void Learn(string uid, int code)
	{
		TownTests.Press(Object.FindObjectsOfType<SkillListItem>().Single(r => r.SkillCode == code), "m_leafBuyButton");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return GlobalUIManager.instance.MessageBox.isShown; }, 300));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => s.AccountByUid(uid).Chars[0].Skills[code]) == 1; }, 300));
		SkillInfoSystem skills = SystemManager.Instance.userInfo.charInfoSystem.skillInfoSystem;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return Enumerable.Range(0, skills.GetActiveSkillCount()).Select(skills.GetActiveSkillInfo).Concat(Enumerable.Range(0, skills.GetPassiveSkillCount()).Select(skills.GetPassiveSkillInfo)).Any(i => i.code == code && i.level == 1); }, 300));
	}

	// Runs until the HUD's skill slot given takes a tap again (the skill before it over).
	static void Ready(int slot)
	{
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("SkillIconManager").transform.Find("Slot" + slot).GetComponent<UIIconSlot>().controlIsEnabled
			&& !SystemManager.Instance.userInfo.user.actorCtrler.aniStateController.IsSkillAniRunning(), 300));
	}

	// The two pigs of the pop trigger ahead, the first come that near the PC.
	static NpcInfo[] Coming(PcInfo pc, float near)
	{
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);		// into the pop trigger
		NpcInfo[] pigs = null;
		Assert.True(EngineLoop.RunUntil(() => (pigs = Object.FindObjectsOfType<NpcInfo>().Where(n => n.name.StartsWith("Mob_Pig")).ToArray()).Length == 2, 60));
		Assert.True(EngineLoop.RunUntil(() => pigs.Any(p => Vector3.Distance(p.transform.position, pc.transform.position) < near)
			&& pc.actorCtrler.aniStateController.curstate != CHAR_ANI_INDEX.Run, 120));		// the PC stopped
		return pigs;
	}

	static NpcInfo[] Pigs(PcInfo pc)
	{
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);		// into the pop trigger
		NpcInfo[] pigs = null;
		Assert.True(EngineLoop.RunUntil(() => (pigs = Object.FindObjectsOfType<NpcInfo>().Where(n => n.name.StartsWith("Mob_Pig")).ToArray()).Length == 2, 60));
		Assert.True(EngineLoop.RunUntil(() => pigs.All(p => Vector3.Distance(p.transform.position, pc.transform.position) < 3.5f), 120));	// both come at him
		return pigs;
	}

	// A fighter's rush (a dash) carries him ahead (his wheelwind learned too, a skill more than the HUD's slots); his power swing hits both pigs around him; his wheelwind (another fighter's) spins him ahead, knocking back the pigs it hits.
	[Fact]
	public void AFightersRushDashesHimAheadAndHisSwingHitsAllAround()
	{
		PcInfo pc = Learned("cmb-fighter", 1, 5, 1101, 1102, 1103);
		Assert.IsType<DashSkill>(pc.reactor.activeSkilManager.FindSkill(1));
		Vector3 from = pc.transform.position;
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot1"));
		EngineLoop.Run(30);
		Assert.True(Vector3.Distance(from, pc.transform.position) > 3f);
		NpcInfo[] pigs = Pigs(pc);
		float[] hp = pigs.Select(p => p.parameter.curHP).ToArray();
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot2"));
		Assert.True(EngineLoop.RunUntil(() => pigs[0].parameter.curHP < hp[0] && pigs[1].parameter.curHP < hp[1], 30));

		pc = Learned("cmb-wheel", 1, 3, 1103);
		Assert.IsType<WheelwindSkill>(pc.reactor.activeSkilManager.FindSkill(1));
		pigs = Pigs(pc);
		hp = pigs.Select(p => p.parameter.curHP).ToArray();
		from = pc.transform.position;
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot1"));
		Assert.True(EngineLoop.RunUntil(() => pigs.Any(p => p.parameter.curHP < hp[System.Array.IndexOf(pigs, p)] && p.GetComponent<knockback>() != null), 30));
		Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(from, pc.transform.position) > 3f, 60));	// carried ahead
	}

	// A hunter's acorn bomb flies to the pigs and bursts on both; so does his dynamite, thrown from his left hand.
	[Fact]
	public void AHuntersBombBurstsOnThePigsAroundWhereItLands()
	{
		PcInfo pc = Learned("cmb-hunter", 2, 5, 2101, 2102);
		Assert.IsType<AcornBomb>(pc.reactor.activeSkilManager.FindSkill(1));
		Assert.IsType<DynamiteSkill>(pc.reactor.activeSkilManager.FindSkill(2));
		NpcInfo[] pigs = Pigs(pc);
		foreach (string slot in new[] { "Slot1", "Slot2" })
		{
			float[] hp = pigs.Select(p => p.parameter.curHP).ToArray();
			Ready(slot[4] - '0');
			int bombs = Object.FindObjectsOfType<Bomb>().Length;
			Assert.Null(Device.Press("GameUIManager/SkillIconManager/" + slot));
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Bomb>().Length > bombs, 10));
			Assert.True(EngineLoop.RunUntil(() => pigs.All(p => p.parameter.curHP < hp[System.Array.IndexOf(pigs, p)] || !p.alive), 60));
		}
	}

	// A hunter's nuclear missile stuns the pig it hits; his ice acorn slows the pigs around where it bursts (each shot at the pigs as they come, before his helper's hits).
	[Fact]
	public void AHuntersMissileStunsAndHisIceAcornSlows()
	{
		PcInfo pc = Learned("cmb-nuke", 2, 3, 2104);
		Assert.IsType<NuclearMissile>(pc.reactor.activeSkilManager.FindSkill(1));
		NpcInfo[] pigs = Coming(pc, 5f);
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot1"));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<NuclearBullet>() != null, 10));
		Assert.True(EngineLoop.RunUntil(() => pigs.Any(p => p.GetComponent<Stun>() != null), 60));

		pc = Learned("cmb-ice", 2, 3, 2103);
		Assert.IsType<IceAcorn>(pc.reactor.activeSkilManager.FindSkill(1));
		pigs = Coming(pc, 5f);
		float speed = pigs[0].pathAgent.GetSpeed();
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot1"));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<IceAcornBullet>() != null, 10));
		Assert.True(EngineLoop.RunUntil(() => pigs.Any(p => p.GetComponent<IceSlowDown>() != null), 60));
		Assert.Equal(speed * 0.5f, pigs.First(p => p.GetComponent<IceSlowDown>() != null).pathAgent.GetSpeed(), 3);		// at half its speed
	}

	// A mage's fire shot flies at a pig out of his reach, and hits it.
	[Fact]
	public void AMagesShotHitsAPigAtRange()
	{
		PcInfo pc = Learned("cmb-mage", 3, 5, 3101);
		Assert.IsType<FireShotSkill>(pc.reactor.activeSkilManager.FindSkill(1));
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);		// into the pop trigger
		NpcInfo[] pigs = null;
		Assert.True(EngineLoop.RunUntil(() => (pigs = Object.FindObjectsOfType<NpcInfo>().Where(n => n.name.StartsWith("Mob_Pig")).ToArray()).Length == 2, 60));
		float hp = pigs.Min(p => p.parameter.curHP);
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot1"));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<FireshotBullet>() != null, 10));
		Assert.True(EngineLoop.RunUntil(() => Shown(0).Length + Shown(3).Length > 0, 30));		// the player's number: his shot's hit
		Assert.Contains(pigs, p => p.parameter.curHP < hp && Vector3.Distance(p.transform.position, pc.transform.position) > 3f);
	}

	// A mage's staff skills strike the pigs all around him: his power staff lifts them, his nova hits them all; his explosion stuns them.
	[Fact]
	public void AMagesStaffSkillsStrikeAllAround()
	{
		PcInfo pc = Learned("cmb-nova", 3, 3, 3102, 3103);
		Assert.IsType<Staff>(pc.GetWeapon(0));
		Assert.Equal(new[] { typeof(NovaSkill), typeof(PowerStaffSkill) }, new[] { 1, 2 }.Select(i => pc.reactor.activeSkilManager.FindSkill(i).GetType()));
		NpcInfo[] pigs = Pigs(pc);
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot2"));
		Assert.True(EngineLoop.RunUntil(() => pigs.Any(p => p.GetComponent<Rise>() != null), 60));
		Ready(1);
		float[] hp = pigs.Select(p => p.parameter.curHP).ToArray();
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot1"));
		Assert.True(EngineLoop.RunUntil(() => pigs.All(p => p.parameter.curHP < hp[System.Array.IndexOf(pigs, p)] || hp[System.Array.IndexOf(pigs, p)] == 0), 60));	// each living pig hit

		pc = Learned("cmb-blast", 3, 3, 3104);
		Assert.IsType<ExplosionSkill>(pc.reactor.activeSkilManager.FindSkill(1));
		pigs = Pigs(pc);
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot1"));
		Assert.True(EngineLoop.RunUntil(() => pigs.Any(p => p.GetComponent<Stun>() != null), 60));
	}

	// The helper and the arena's enemy PC fight with their own job's skills: Mina (a fighter) holds her rush and swing as the rescue level's helper, and uses them as the arena's enemy.
	[Fact]
	public void MinaFightsWithHerOwnSkillsAsHelperAndAsArenaEnemy()
	{
		MissionTests.StartMission("Mina", 5, "Mina");
		FriendInfo mina = SystemManager.Instance.userInfo.charInfoSystem.friendsManager.friendPcInfo;
		ActiveSkillManager skills = mina.reactor.activeSkilManager;
		Assert.Equal(new[] { typeof(BaseSkill), typeof(DashSkill), typeof(CylinderAreaSkill) }, new[] { 0, 1, 2 }.Select(i => skills.FindSkill(i).GetType()));

		ArenaTests.ArenaFight("cmb-arena", 5, a => { foreach (GameServer.Item i in a.Items.Where(i => i.Code == 1001 || i.Code == 1002)) i.EquipCIdx = a.Chars[0].CIdx; });	// her level; his sword and armour worn, so he outlasts her first swings
		EnemyPCInfo enemy = null;
		Assert.True(EngineLoop.RunUntil(() => (enemy = Object.FindObjectOfType<EnemyPCInfo>()) != null, 600));
		ActiveSkillManager its = enemy.reactor.activeSkilManager;
		Assert.Equal(new[] { typeof(BaseSkill), typeof(DashSkill), typeof(CylinderAreaSkill) }, new[] { 0, 1, 2 }.Select(i => its.FindSkill(i).GetType()));
		Assert.True(EngineLoop.RunUntil(() => its.FindSkill(1).running || its.FindSkill(2).running, 1200));	// in her wave she comes at the player with them
	}

	// The boss rush dungeon of the name given, entered from the town's list by a fighter of the level given (5 when none) with a friend; run until its boss is in, then walked up to it.
	static NpcInfo Dungeon(string uid, string name, int level = 5)
	{
		TownTests.InTown(uid, "Rusher", level, false, "Pal" + uid);
		TownTests.Press(null, "BossRushBtn");
		BossRushListItem row = null;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return (row = Object.FindObjectsOfType<BossRushListItem>().FirstOrDefault(r => r.GetComponentsInChildren<SpriteText>().Any(t => t.Text == name))) != null; }, 3000));
		TownTests.Press(row, "m_enterBtn");
		MissionTests.Helper("Pal" + uid);
		Defeat_List_Rule rule = Object.FindObjectOfType<Defeat_List_Rule>();
		Assert.True(EngineLoop.RunUntil(() => rule.GetTargetHP(0) > 0, 600));
		NpcInfo boss = Object.FindObjectsOfType<NpcInfo>().Where(n => rule.CheckValid(n)).OrderBy(n => Vector3.Distance(n.transform.position, GameObject.Find("BossPos").transform.position)).First();	// its first boss
		Walk(SystemManager.Instance.userInfo.user, boss.transform.position, 1.8f);
		return boss;
	}

	// Hits at a boss, walked up to where it went, until the PC it fights has the mark given.
	static void HitUntil<T>(NpcInfo boss) where T : Component
	{
		PcInfo fought = SystemManager.Instance.userInfo.user;
		HitUntil(boss, () => fought.GetComponent<T>() != null);
	}

	// Hits at a mob, walked up to where it went, while it fights another (once it fights the PC, he only keeps by it), until what it does shows.
	static void HitUntil(NpcInfo boss, System.Func<bool> done)
	{
		PcInfo fought = SystemManager.Instance.userInfo.user;
		for (int i = 0; i < 240 && !done(); i++)	// a mob picks a skill on 30 % of its turns, any of its skills alike
		{
			if (Vector3.Distance(fought.transform.position, boss.transform.position) < 1f)	// come too near: a step back first
				Walk(fought, fought.transform.position + (fought.transform.position - boss.transform.position).normalized * 2f, 0.5f);
			Walk(fought, boss.transform.position, 1.8f);
			if (boss.m_combatAgent.target != fought.m_combatAgent) Assert.Null(Device.Press("UIManager/RightButton"));
			EngineLoop.RunUntil(done, 15);
		}
		Assert.True(done());
	}

	// The psycho answers with his own skills (his crazy walk, his power smash): each stuns the one he fights.
	[Fact]
	public void ThePsychosSkillsStunThePc()
	{
		NpcInfo boss = Dungeon("cmb-psycho", "사이코 병동");
		Assert.Equal(new[] { typeof(PsycoCrazy), typeof(PowerSmash) }, new[] { 0, 1 }.Select(i => boss.reactor.activeSkilManager.FindSkill(i).GetType()));
		HitUntil<Stun>(boss);
	}

	// The black fatman's fire sets the PC burning: its ticks, each a number over him.
	[Fact]
	public void TheBlackFatmansFireSetsThePcBurning()
	{
		NpcInfo boss = Dungeon("cmb-fire", "검은 용광로");
		PcInfo pc = SystemManager.Instance.userInfo.user;
		HitUntil<FireBurningDOT>(boss);												// hit until it answers with its fire
		BaseSkill fire = boss.reactor.activeSkilManager.FindSkill(0);		// each 2 seconds a tick of a tenth of its hit (1 at least), its number over him
		int tick = Mathf.Max(1, (int)(fire.CalcDamage(CombatManager.CalcDamage(boss.parameter.AttackPointMax, boss.parameter.AttackPointMax, pc.parameter.DefencePoint) * boss.m_combatAgent.GetCriticalDamageDiameter()) / 10f));
		FireBurningDOT burn = pc.GetComponent<FireBurningDOT>();
		System.Reflection.FieldInfo last = typeof(DOT).GetField("m_lastAffactTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		float started = (float)last.GetValue(burn), hp = pc.parameter.curHP;
		Assert.True(EngineLoop.RunUntil(() => { if ((float)last.GetValue(burn) != started) return true; hp = pc.parameter.curHP; return false; }, 90));	// a tick: HP down, its number shown
		Assert.True(pc.parameter.curHP < hp);
		Assert.Contains(Object.FindObjectsOfType<DamageEffect>(), d => d.enabled && int.TryParse(d.Text, out int shown) && shown <= tick);
	}

	// A hunter's pair of pistols shoots the pigs from range, as his hunter helper's do; the arena's enemy hunter shoots at the player with his own.
	[Fact]
	public void HuntersShootFromRangeAsPcHelperAndArenaEnemy()
	{
		TownTests.InTown("cmb-gun", "Gunner", 5, false, "Gunpal", a => { a.Chars[0].Job = 2; ItemSession.Server(s => s.AddItem(a, 212999, 1).EquipCIdx = a.Chars[0].CIdx); });	// wearing a hunter's weapon
		ItemSession.Server(s => s.AccountByUid("cmb-gun-friend").Chars[0].Job = 2);
		MissionTests.StartFromList(1, 1, "Gunpal");
		PcInfo pc = SystemManager.Instance.userInfo.user;
		Assert.IsType<UserCharInfo>(pc);
		Assert.Equal("Pistol01(Clone)", pc.GetWeapon(0).name);
		Assert.IsType<PairPistol>(SystemManager.Instance.userInfo.charInfoSystem.friendsManager.friendPcInfo.GetWeapon(0));
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);		// into the pop trigger
		NpcInfo pig = null;
		Assert.True(EngineLoop.RunUntil(() => (pig = Object.FindObjectsOfType<NpcInfo>().FirstOrDefault(n => n.name.StartsWith("Mob_Pig"))) != null, 60));
		float hp = pig.parameter.curHP, far = 0f;
		bool shot = false;
		for (int i = 0; i < 10 && pig.parameter.curHP == hp; i++)
		{
			Assert.Null(Device.Press("UIManager/RightButton"));
			EngineLoop.RunUntil(() => { shot |= Object.FindObjectOfType<BaseBullet>() != null; far = Vector3.Distance(pig.transform.position, pc.transform.position); return pig.parameter.curHP < hp; }, 10);
		}
		Assert.True(shot && pig.parameter.curHP < hp && far > 2.5f);	// out of a sword's reach
		Assert.True(EngineLoop.RunUntil(() => Shown(2).Length + Shown(5).Length > 0, 300));		// the helper's hits

		int now = GameServer.LocalGameServer.EnsureStarted().Now;
		ItemSession.Server(s => s.NewAccount("cmb-gun-foe", now).AddChar(s, "Sniper", 2, 40));	// the arena's match for a level 40
		ArenaTests.ArenaFight("cmb-gun-arena", 40);
		EnemyPCInfo enemy = null;
		Assert.True(EngineLoop.RunUntil(() => (enemy = Object.FindObjectOfType<EnemyPCInfo>()) != null, 600));
		Assert.IsType<EnemyPairPistol>(enemy.GetWeapon(0));
		pc = SystemManager.Instance.userInfo.user;
		Assert.True(EngineLoop.RunUntil(() => pc.parameter.curHP < pc.parameter.maxHP, 1200));	// his shots hit (near by, a shot hits as it leaves the barrel)
	}

	// The max HP the mission HUD's HP bar shows ("cur / max").
	static float HudMaxHp()
	{
		return float.Parse(GameObject.Find("HeroLifeGage").transform.Find("Text").GetComponent<SpriteText>().Text.Split('/')[1]);
	}

	// A passive learned in the skill panel raises its stat: with HP Up (1203) at level 1 the mission HUD's HP bar shows the max HP of 5% more HP than before.
	[Fact]
	public void APassiveLearnedRaisesTheMaxHpTheHudShows()
	{
		TownTests.InTown("cmb-passive", "Toughy", 5, false, "Tough");
		TownTests.FirstPopups();
		MissionTests.StartFromList(1, 1, "Tough");
		Assert.True(EngineLoop.RunUntil(() => HudMaxHp() > 0, 60));
		float before = HudMaxHp();
		Player.Press("GameUIManager/InfoPanel/m_pauseBtn");					// back to town: the HUD's pause, the pause panel's quit
		Player.Press("UIManager/PausePanel/PausePanelController/m_quitBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready; }, 600));
		SkillPanel();
		Learn("cmb-passive", (int)PassivSkillCodeIndex.HP_UP);
		Player.Press("UIManager/SkillPanel/SkillPanelController/m_closeButton");
		MissionTests.StartFromList(1, 1, "Tough");
		Assert.True(EngineLoop.RunUntil(() => HudMaxHp() > before, 60));
		Assert.Equal(before + (before - 54f) * 0.05f, HudMaxHp(), 1);		// 5% more HP, whose part of the max is all but its 54 at the start
	}

	// A potion in the quick slot is used in a mission from the HUD's item slot: the PC (and his helper) healed, one fewer on the slot and on the server.
	[Fact]
	public void APotionIsUsedFromTheMissionHud()
	{
		TownTests.InTown("cmb-potion", "Drinker", 5, false, "Sipper", a => ItemSession.Server(s => { GameServer.Item p = s.AddItem(a, 2001, 1); p.EquipCIdx = a.Chars[0].CIdx; return p.Order = 6; }));	// his potions in the first quick slot
		MissionTests.StartFromList(1, 1, "Sipper");
		PcInfo pc = SystemManager.Instance.userInfo.user;
		System.Func<int> potions = () => ItemSession.Server(s => s.AccountByUid("cmb-potion").Items.Single(i => i.Code == 2001).Pcs);
		int count = potions();
		Assert.Equal(count.ToString(), GameObject.Find("ItemIconManager").GetComponentInChildren<ItemIcon>().Text);
		Pigs(pc);
		Assert.True(EngineLoop.RunUntil(() => pc.parameter.curHP < pc.parameter.maxHP, 600));	// hit by the pigs
		float hp = pc.parameter.curHP;
		Assert.Null(Device.Press("GameUIManager/ItemIconManager/Slot0"));
		Assert.True(pc.parameter.curHP > hp);
		Assert.Equal((count - 1).ToString(), GameObject.Find("ItemIconManager").GetComponentInChildren<ItemIcon>().Text);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return potions() == count - 1; }, 300));
	}

	// The steam factory cleared by play: its steamed psycho, on the boss FSM, beaten by the attack button, falls through his own dead state (lying as his next model).
	[Fact]
	public void TheSteamFactorysBossFallsThroughItsOwnDeadState()
	{
		NpcInfo boss = Dungeon("cmb-steam", "증기 공장");
		Assert.IsType<SteamedNpcInfo>(boss);
		Assert.IsType<BossMobFSMAgent>(boss.fsmAgent);
		for (int i = 0; i < 600 && boss.alive; i++)	// through his barrier and knockbacks
		{
			Walk(SystemManager.Instance.userInfo.user, boss.transform.position, 1.8f);
			Assert.Null(Device.Press("UIManager/RightButton"));
			EngineLoop.Run(10);
		}
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, SystemManager.Instance.missionSceneMain.m_RuleMgr.missionSuccess);
		Assert.True(EngineLoop.RunUntil(() => boss.transform.Find("Boss_SteamPsycho_Dead(Clone)") != null, 600));
	}

	// A boss of the dungeon of the name given, by its prefab's name, once in.
	static NpcInfo Boss(string name)
	{
		Defeat_List_Rule rule = Object.FindObjectOfType<Defeat_List_Rule>();
		NpcInfo boss = null;
		Assert.True(EngineLoop.RunUntil(() => (boss = Object.FindObjectsOfType<NpcInfo>().FirstOrDefault(n => rule.CheckValid(n) && n.name.StartsWith(name))) != null, 600));
		return boss;
	}

	// The kennel's lizard drops pigs from above (NpcList 1, as its summon's data gives), no more than its summon's limit, while it sits in its barrier; nothing throws.
	// Fought at the level's edge, where the PC walking east stops: its pigs land there, and no one leaves the NPCs' area.
	[Fact]
	public void ALizardsSummonDropsPigsUpToItsLimit()
	{
		Dungeon("cmb-lizard", "개 사육장");
		NpcInfo lizard = Boss("Mob_Lizard");
		Assert.IsType<LizardSummon>(lizard.reactor.activeSkilManager.FindSkill(1));
		System.Func<NpcInfo[]> pigs = () => Object.FindObjectsOfType<NpcInfo>().Where(n => n.GetComponent<SelfDestructorFallingTracer>() != null).ToArray();
		System.IO.TextWriter err = System.Console.Error;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetError(log);
		int most = 0;
		try
		{
			float edge = GameObject.Find("Ground").collider.bounds.max.x;
			for (int i = 0; i < 12; i++) Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);	// far past the ground's end, were it open
			Assert.InRange(SystemManager.Instance.userInfo.user.transform.position.x, edge - 1f, edge);
			HitUntil(lizard, () => pigs().Length > 0);
			Assert.All(pigs(), pig => Assert.StartsWith("Mob_Pig", pig.name));
			Assert.True(EngineLoop.RunUntil(() => pigs().All(pig => pig.GetComponent<SelfDestructor>() != null), 30));	// landed, each set to go off
			EngineLoop.RunUntil(() => (most = Mathf.Max(most, pigs().Length)) > 4, 120);
		}
		finally { System.Console.SetError(err); }
		Assert.InRange(most, 1, 4);
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.DoesNotContain("invalid", log.ToString());
	}

	// The highland (BossRush 10008) cleared by play: its rama, then its gunner, each beaten with the attack button; the gunner waits where the player sees it
	// from the rama's fight; the clear panel follows; nothing throws (the gunner runs, its footsteps on a plain controller).
	[Fact]
	public void TheHighlandIsClearedByBeatingItsRamaAndItsGunner()
	{
		Dungeon("cmb-highland", "라마 고원", 40);
		System.IO.TextWriter err = System.Console.Error;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetError(log);
		try
		{
			foreach (string name in new[] { "Mob_Rama", "Mob_Gunner" })
			{
				NpcInfo boss = Boss(name);
				Assert.Contains(name + "(Clone)  ", Device.Screen());
				for (int i = 0; i < 100 && boss.alive; i++) { Walk(SystemManager.Instance.userInfo.user, boss.transform.position, 1.8f); Device.Press("UIManager/RightButton"); EngineLoop.Run(10); }
				Assert.False(boss.alive);
			}
		}
		finally { System.Console.SetError(err); }
		Assert.DoesNotContain("Exception", log.ToString());		// the gunner's run (a plain controller) steps without a throw
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MissionClear"; }, 600));
	}

	// The psycho shoots from afar; the mine's thief, who twists (a stun), throws his bombs, each tumbling on its tracer, then bursting (its explosion clip).
	[Fact]
	public void TheThievesTwistAndThrowBombsAndThePsychoShoots()
	{
		Assert.IsType<PsycoGunshot>(Dungeon("cmb-psycho2", "사이코 병동").reactor.activeSkilManager.FindSkill(2));
		Dungeon("cmb-thief", "광산");
		NpcInfo thief = Boss("Mob_Thief");
		Assert.Equal(new[] { typeof(ThiefWheelwind), typeof(ThiefTwister), typeof(Thiefbombs) }, new[] { 0, 1, 2 }.Select(i => thief.reactor.activeSkilManager.FindSkill(i).GetType()));
		HitUntil(thief, () => Object.FindObjectsOfType<ThiefbombTracer>().Length > 0);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<DynamiteExplosion>().Any(d => d.GetComponentInChildren<Animation>().IsPlaying("explosion")), 300));	// a bomb lands, then bursts with its explosion clip
	}

	// The forest lord rushes through the PC, laying poison along his way.
	[Fact]
	public void TheForestLordRushesThroughPoison()
	{
		NpcInfo lord = Dungeon("cmb-lord", "숲의 군주");
		Assert.IsType<PigRush>(lord.reactor.activeSkilManager.FindSkill(0));
		HitUntil(lord, () => Object.FindObjectsOfType<PigPosionArea>().Length > 0);
	}

	// The new dungeons' bosses fight with their own skills: the mine's Mainbot fires from both hands (the PC's side burns), the kennel's fury lizard cages the PC.
	[Fact]
	public void TheMainbotFiresAndTheFuryLizardCages()
	{
		NpcInfo bot = Dungeon("cmb-bot", "광산");
		Assert.IsType<MainbotFire>(bot.reactor.activeSkilManager.FindSkill(0));
		HitUntil(bot, Marked<FireBurningDOT>);
		NpcInfo fury = Dungeon("cmb-fury", "개 사육장");
		Assert.IsType<FuryLizard>(fury.reactor.activeSkilManager.FindSkill(0));
		HitUntil(fury, () => Object.FindObjectsOfType<CageArea>().Length > 0);
	}

	// The new dungeons' other mobs: the miner jumps on the PC's side (a stun), the doberman drops bombs and poison about it, the rama dashes through them, the gunner shoots.
	[Fact]
	public void TheNewMobsUseTheirSkillsOnThePc()
	{
		Dungeon("cmb-mine", "광산");
		NpcInfo miner = Boss("Mob_Miner");
		Assert.NotNull(miner.GetComponentInChildren<EventedMobAnimationEventConnector>());	// its clips' own events swing its pick
		HitUntil(miner, Stunned);
		Dungeon("cmb-kennel", "개 사육장");
		HitUntil(Boss("Mob_Doberman"), () => Object.FindObjectsOfType<Explosion>().Length > 0 || Object.FindObjectsOfType<DobermanPoisonArea>().Length > 0);
		HitUntil(Dungeon("cmb-rama", "라마 고원"), Stunned);
		HitUntil(Boss("Mob_Gunner"), () => Object.FindObjectsOfType<BaseBullet>().Length > 0);
	}

	// The PC or his helper stunned.
	static bool Stunned()
	{
		return Marked<Stun>();
	}

	// The PC or his helper with the mark given.
	static bool Marked<T>() where T : Component
	{
		return SystemManager.Instance.userInfo.user.GetComponent<T>() != null || SystemManager.Instance.userInfo.charInfoSystem.friendsManager.friendPcInfo.GetComponent<T>() != null;
	}
}
