// The game server's stand-in: missions, boss rush, expeditions, drops, resurrection and skill gubuns.
using System;
using System.Linq;

namespace GameServer
{
	public partial class LocalGameServer
	{
		// Boss rush dungeons of Resources/Xml/BossRush.xml: id (their mission code, chapter 100 and up) -> { level limit, item codes... }.
		private static readonly int[][] s_bossRush = { new[] { 10001, 5, 1003, 2001 }, new[] { 10002, 1, 1003, 2001 }, new[] { 10003, 1, 1003, 2001 }, new[] { 10004, 1, 1003, 2001 }, new[] { 10005, 1, 1003, 2001 }, new[] { 10006, 1, 1003, 2001 }, new[] { 10007, 1, 1003, 2001 }, new[] { 10008, 1, 1003, 2001 } };

		private object MissionList(Call c)
		{
			Character ch = c.NeedChar();
			return ServerState.Missions.Select(m => new RecvMissionListData
			{
				code = m.Key, chapter = m.Value[0], stage = m.Value[1], state = ch.Missions.TryGetValue(m.Key, out StageMissionState s) ? s : StageMissionState.Lock,
			}).ToArray();
		}

		private object BossRushList(Call c)
		{
			Character ch = c.NeedChar();
			return s_bossRush.Select(b => new RecvBossRushList
			{
				code = b[0], lvLimit = b[1], done = ch.Missions.ContainsKey(b[0]) ? 1 : 0, udt = string.Empty, lvRecmd = b[1].ToString(),
				searchItem = J(b.Skip(2).Select(code => new RecvBossRushItem { c = code, r = 1, n = 1 }).ToArray()),
			}).ToArray();
		}

		private object MissionStart(Call c)
		{
			ReqMissionStartData req = c.Data<ReqMissionStartData>();
			Character ch = c.NeedChar();
			int[] boss = s_bossRush.FirstOrDefault(b => b[0] == req.mCode);
			bool known = c.Req.gubun == "msnStartBoss" ? boss != null && ch.Level >= boss[1] && !ch.Missions.ContainsKey(req.mCode)
				: ch.Missions.TryGetValue(req.mCode, out StageMissionState state) && state != StageMissionState.Lock;
			if (!known)
				return Fail((int)MissionEndError.Invalid_mCode);
			Refill(c.User, c.Now);
			int cost = req.friend_cIdx == BaseFriendListPanel.c_cIdx_rcmdFriend ? SystemConstants.Cost.rcmdFriendStamina	// a recommended helper's cost is the client's constant
				: req.friend_cIdx == BaseFriendListPanel.c_cIdx_uberRcmdFriend ? SystemConstants.Cost.uberRcmdFriendStamina : State.MissionStamina;
			if (ch.Stamina < cost)
				return Fail(NotEnoughStamina);
			if (ch.Stamina >= State.StaminaMax)
				ch.LastStaminaCheck = c.Now;
			ch.Stamina -= cost;
			ch.LogIdx = State.NextLog++;
			ch.LogMission = req.mCode;
			Character f = req.friend_cIdx > 0 ? c.User.Friends.Select(State.Account).SelectMany(a => a.Chars).FirstOrDefault(o => o.CIdx == req.friend_cIdx) : Helper(c.User, req.friend_cIdx == 0 ? ch.Level : 0);
			return new[] { new RecvMissionStartData
			{
				uIdx = c.User.UIdx, nick = ch.Nick, job = ch.Job, exp = ExpInLevel(ch), level = ch.Level, stamina = ch.Stamina, staminaMax = State.StaminaMax,
				lastStaminaCheck = ch.LastStaminaCheck, location = ch.Location, status = J(new ReqTutorialStatus { tut = ch.Tut, die = ch.Die }),
				regDate = ch.RegDate, logIdx = ch.LogIdx, skillInfo = J(Skills(ch)),
				fcIdx = f == null ? 0 : f.CIdx, fName = f == null ? string.Empty : f.Nick, fJob = f == null ? 0 : f.Job, fLevel = f == null ? 0 : f.Level,
				fSkillInfo = J(f == null ? new RecvSkillInfoData[0] : Skills(f)), fEquipInfo = J(f == null ? new FriendItemData[0] : FriendEquips(new[] { f })),
			} };
		}

		// Success gives the monsters' exp, 20 exp for the mission, the leaf picked up and the drops, and opens the next mission.
		private object MissionEnd(Call c)
		{
			ReqMissionEndData req = c.Data<ReqMissionEndData>();
			Character ch = c.NeedChar();
			RecvMissionEndData end = new RecvMissionEndData();
			if (req.logIdx != ch.LogIdx || req.mCode != ch.LogMission || ch.LogIdx == 0)
			{
				end.ErrorNumber = MissionEndError.Invalid_mCode;
				return Fail((int)MissionEndError.Invalid_mCode, new[] { Progress(ch, end) });
			}
			ch.LogIdx = 0;
			int before = ch.Level;
			if (req.mResult != 2)
			{
				end.monsExp = Math.Clamp(req.monsExp, 0, 1000);
				end.leaf = Math.Clamp(req.leafValue, 0, 1000);
			}
			if (req.mResult == 0)
			{
				end.mEndExp = 20;
				ch.Missions[req.mCode] = StageMissionState.Cleared;
				int next = ServerState.Missions.Keys.SkipWhile(k => k != req.mCode).Skip(1).FirstOrDefault();		// the next in the missions' order
				if (next != 0 && !ch.Missions.ContainsKey(next))
					ch.Missions[next] = StageMissionState.Open;
				RecvDropItemOpenData[] drops = string.IsNullOrEmpty(req.items) ? new RecvDropItemOpenData[0] : c.Parse<RecvDropItemOpenData[]>(req.items);
				foreach (RecvDropItemOpenData drop in drops.Where(d => ServerState.Catalog.ContainsKey(d.code)))
					if (State.AddItem(c.User, drop.code, Math.Max(1, drop.pcs)) == null)
						end.ErrorNumber = MissionEndError.Inven_Full;
			}
			c.User.Leaf += end.leaf;
			AddExp(ch, end.monsExp + end.mEndExp);
			end.isLevel = ch.Level > before;
			return new[] { Progress(ch, end) };
		}

		// An expedition: searchPT tickets for the mission's explore drop, 5 exp and 10 leaf; the answer's stamina is the tickets left.
		private object SearchEnd(Call c)
		{
			int code = c.Data<ReqSearchEnd>().sCode;
			Character ch = c.NeedChar();
			if (!ServerState.Missions.ContainsKey(code) || !ch.Missions.TryGetValue(code, out StageMissionState s) || s != StageMissionState.Cleared)
				return Fail((int)MissionEndError.Invalid_mCode);
			Refill(c.User, c.Now);
			if (c.User.Ticket < State.SearchTickets)
				return Fail(NotEnoughStamina);
			int item = ServerState.Missions[code].Last();
			if (State.AddItem(c.User, item, 1) == null)
				return Fail(InvenFull);
			c.User.Ticket -= State.SearchTickets;
			c.User.Leaf += 10;
			int before = ch.Level;
			AddExp(ch, 5);
			return new[] { new RecvSearchEndData
			{
				cLevel = ch.Level, cExp = ExpInLevel(ch), cExpMax = LevelExp(ch), mEndExp = 5, leaf = c.User.Leaf, stamina = c.User.Ticket,
				drop = J(new[] { new SearchDropData { code = item, pcs = 1 } }), lastStaminaCheck = c.User.LastTicketCheck, isLevel = ch.Level > before,
			} };
		}

		// Opens a dropped box during the mission in play: one of the mission's stage drops.
		private object DropItem(Call c)
		{
			int pIdx = c.Data<ReqDropItemOpenData>().pIdx;
			Character ch = c.NeedChar();
			int[] drops = ServerState.Missions.TryGetValue(ch.LogMission, out int[] m) ? m.Skip(2).Take(m.Length - 3).ToArray() : s_bossRush.Where(b => b[0] == ch.LogMission).SelectMany(b => b.Skip(2)).ToArray();
			if (ch.LogIdx == 0 || drops.Length == 0)
				return Fail((int)MissionEndError.Invalid_mCode);
			return new[] { new RecvDropItemOpenData { code = drops[Math.Abs(pIdx) % drops.Length], pcs = 1 } };
		}

		private object Resurrect(Call c)
		{
			ReqResurrectData req = c.Data<ReqResurrectData>();
			Character ch = c.NeedChar();
			if (req.logIdx != ch.LogIdx || ch.LogIdx == 0)
				return Fail((int)MissionEndError.Invalid_mCode);
			c.Pay(1, State.ResurrectCaramel);
			return new[] { new RecvResurrectData { dbCash = c.User.Caramel } };
		}

		// The next level of each skill costs SkillUpLeaf x level in leaf, or SkillUpCaramel in caramel.
		private object SkillList(Call c)
		{
			Character ch = c.NeedChar();
			return ch.Skills.Select(s => new RecvSkillListData
			{
				code = s.Key, sType = ServerState.Passive(s.Key) ? 1 : 0, level = s.Value, name = string.Empty, msg = string.Empty,
				reqLevel = s.Value + 1, leaf = State.SkillUpLeaf * (s.Value + 1), caramel = State.SkillUpCaramel,
			}).ToArray();
		}

		private object SkillLevelUp(Call c)
		{
			ReqSkillUpData req = c.Data<ReqSkillUpData>();
			Character ch = c.NeedChar();
			if (!ch.Skills.TryGetValue(req.skillCode, out int level))
				return Fail(NotExistItem);
			if (level >= 3 || ch.Level < level + 1)
				return Fail(NoLevelUp);
			int balance = req.cashType == -1 ? 0 : c.Pay(req.cashType, req.cashType == 0 ? State.SkillUpLeaf * (level + 1) : State.SkillUpCaramel);	// -1: the tutorial's learn, free
			ch.Skills[req.skillCode] = level + 1;
			return new[] { new RecvSkillUpData { dbCash = balance } };
		}

		// The helper list's random entry (friend_cIdx 0: a stranger of the lowest level up to the player's, when there is one) and its recommended ones: another player's
		// character, picked at random.
		private Character Helper(Account a, int level)
		{
			Character[] others = State.Accounts.Where(o => o != a && !o.Left).SelectMany(o => o.Chars).ToArray();
			Character[] strangers = others.Where(o => !a.Friends.Contains(o.UIdx) && o.Level <= level).ToArray();
			others = strangers.Length > 0 ? strangers.Where(o => o.Level == strangers.Min(m => m.Level)).ToArray() : others;
			return others.Length == 0 ? null : others[m_random.Next(others.Length)];
		}

		private RecvMissionEndData Progress(Character ch, RecvMissionEndData end)
		{
			end.cLevel = ch.Level;
			end.cExp = ExpInLevel(ch);
			end.cExpMin = 0;
			end.cExpMax = LevelExp(ch);
			return end;
		}

		// A character's exp as every answer carries it: within its level, from 0 (the friend bonus and the expedition's end take 0 as the level's floor,
		// and the mission start's exp goes against the floor the client holds), and the exp the level spans.
		private static int ExpInLevel(Character ch) { return ch.Exp - ServerState.ExpFor(ch.Level); }
		private static int LevelExp(Character ch) { return ServerState.ExpFor(ch.Level + 1) - ServerState.ExpFor(ch.Level); }

		private void AddExp(Character ch, int exp)
		{
			ch.Exp += exp;
			while (ch.Level < State.MaxLevel && ch.Exp >= ServerState.ExpFor(ch.Level + 1))
				ch.Level++;
		}
	}
}
