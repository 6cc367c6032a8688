// The game server's stand-in: account, session and character gubuns.
using System;
using System.Linq;

namespace GameServer
{
	public partial class LocalGameServer
	{
		private readonly Random m_random = new Random(1);	// seeded as the start seeds the engine's Random

		private object Login(Call c)
		{
			ReqLoginData req = c.Data<ReqLoginData>();
			if (string.IsNullOrEmpty(req.uid))
				return Fail(BadRequest);
			Account a = State.Accounts.FirstOrDefault(o => o.Uid == req.uid && !o.Left);
			bool isNew = a == null;
			if (isNew)
				a = State.NewAccount(req.uid, c.Now);
			if (req.userType == UserLoginType.Kakao)
				a.SnsId = req.uid;
			if (isNew && req.userType == UserLoginType.Kakao)
				State.HelpMail(a, c.Now);
			a.SessionKey = m_random.NextInt64(1L << 40, 1L << 52);
			c.User = a;
			c.Char = a.Chars.Find(ch => ch.CIdx == a.CurrentCIdx) ?? a.Chars.FirstOrDefault();
			Refill(a, c.Now);
			bool daily = a.LastVisitDay < c.Now / 86400;
			if (daily)
				Visit(c, a);
			int rwd = a.ArenaScore > 0 ? 1 : 0;
			return new[] { new RecvSession
			{
				uIdx = a.UIdx, sessionKey = a.SessionKey, name = a.Name, caramel = a.Caramel, leaf = a.Leaf, invenMax = a.InvenMax,
				ticket = a.Ticket, lastTicketCheck = a.LastTicketCheck, ticketYN = a.TicketYN, arenaKey = a.ArenaKey,
				charList = J(CharList(a)), equip = J(Equips(a)), snsFrnd = string.Join(",", a.SnsFriends), dailyVisits = a.DailyVisits, dailyRwd = daily ? 1 : 0,
				img = a.Img, msg = a.Msg, isNew = a.TownCode, ap = a.ArenaPoint, newUser = isNew ? 1 : 0,
				rwdAll = a.ArenaRewardsTaken.Contains(0) ? 0 : rwd, rwdFrnd = a.ArenaRewardsTaken.Contains(1) ? 0 : rwd,
			} };
		}

		// The first login of a day (on the stand-in's clock) counts a visit, cycling through the daily rewards, and pays that day's reward.
		private void Visit(Call c, Account a)
		{
			a.LastVisitDay = c.Now / 86400;
			a.DailyVisits = a.DailyVisits % State.DailyRewards.Length + 1;
			LogoAndLoginSceneMain.RecvDailyRwd r = State.DailyRewards[a.DailyVisits - 1];
			a.Leaf += r.leaf;
			a.Caramel += r.caramel;
			a.Ticket += r.ticket;
			a.ArenaKey += r.arenaKey;
			if (r.code != 0 && State.AddItem(a, r.code, r.pcs) == null)
				RewardMail(c, RecvMailType.Item, r.code, r.pcs);
		}

		private object EditProfile(Call c)
		{
			ReqSetUserSetting req = c.Data<ReqSetUserSetting>();
			c.User.Msg = req.msg ?? string.Empty;
			c.User.Img = req.img ?? string.Empty;
			return null;
		}

		private object UserLeave(Call c)
		{
			c.User.Left = true;
			c.User.SessionKey = 0;
			return null;
		}

		private object ErrorLog(Call c)
		{
			State.ErrorLogs.Add(c.Data<ReqSendLog>().err);
			return null;
		}

		private object Quit(Call c)
		{
			c.User.SessionKey = 0;
			return null;
		}

		private object Funnel(Call c)
		{
			State.Funnels.Add(c.Data<ReqFunnelData>().fnlCode);
			return null;
		}

		// The SK store's market info: nothing to keep.
		private object Market(Call c)
		{
			return null;
		}

		// -2 a nickname the server refuses, -1 a nickname another account holds (CharCreateController's codes).
		private object MakeChar(Call c)
		{
			ReqMakeCharData req = c.Data<ReqMakeCharData>();
			if (string.IsNullOrEmpty(req.nick) || req.job < 1 || req.job > 3)
				return Fail(-2);
			if (State.Accounts.Any(o => o != c.User && !o.Left && o.Name == req.nick) || c.User.Chars.Any(o => o.Job == req.job))
				return Fail(-1);		// a name another player has, or a job the account holds (its character of that name): the create panel's "in use" (popup 6001)
			c.Char = c.User.AddChar(State, req.nick, req.job, 1);
			c.Char.LastStaminaCheck = c.Now;
			return null;
		}

		private object LoadCharList(Call c)
		{
			if (c.User.Chars.Count == 0)
				return null;
			return new[] { new RecvCharList { charList = J(CharList(c.User)), equip = J(Equips(c.User)) } };
		}

		private object DelChar(Call c)
		{
			Character ch = c.User.Chars.Find(o => o.CIdx == c.Req.cIdx);
			if (ch == null)
				return Fail(NoChar);
			foreach (Item item in c.User.Items.Where(i => i.EquipCIdx == ch.CIdx))
				item.EquipCIdx = 0;
			c.User.Chars.Remove(ch);
			c.Char = null;
			return null;
		}

		private object LoadChar(Call c)
		{
			string updateFrnd = c.Data<ReqTownJoinInfoData>().updateFrnd;
			Character ch = c.User.Chars.Find(o => o.CIdx == c.Req.cIdx);
			if (ch == null)
				return Fail(NoChar);
			if (!string.IsNullOrEmpty(updateFrnd))
				UpdateSnsFriends(c.User, c.Parse<reqUpdateSNSFriend>(updateFrnd));
			c.Char = ch;
			c.User.CurrentCIdx = ch.CIdx;
			Refill(c.User, c.Now);
			return new[] { new RecvTownJoinInfoData
			{
				uIdx = c.User.UIdx, nick = ch.Nick, job = ch.Job, exp = ExpInLevel(ch), expMin = 0, expMax = LevelExp(ch),
				level = ch.Level, stamina = ch.Stamina, staminaMax = State.StaminaMax, lastStaminaCheck = ch.LastStaminaCheck, location = ch.Location,
				status = J(new ReqTutorialStatus { tut = ch.Tut, die = ch.Die }), regDate = ch.RegDate, lastLogTime = c.Now,
				items = J(new[] { Inven(c.User, ch) }), skills = J(Skills(ch)),
			} };
		}

		// The client's SNS friend changes since the login's snsFrnd: new SNS friends who have an account become friends, dropped ones stop being friends.
		private void UpdateSnsFriends(Account a, reqUpdateSNSFriend update)
		{
			foreach (string id in (update.add ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				Account other = State.Accounts.FirstOrDefault(o => o.SnsId == id && o != a && !o.Left);
				if (other == null || a.SnsFriends.Contains(id))
					continue;
				a.SnsFriends.Add(id);
				if (!a.Friends.Contains(other.UIdx))
					a.Friends.Add(other.UIdx);
			}
			foreach (string id in (update.del ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				Account other = State.Accounts.FirstOrDefault(o => o.SnsId == id);
				if (a.SnsFriends.Remove(id) && other != null)
					a.Friends.Remove(other.UIdx);
			}
		}

		private object GetStamina(Call c)
		{
			Character ch = c.NeedChar();
			Refill(c.User, c.Now);
			return new[] { new RecvCheckStamina
			{
				mail = c.User.Mails.Count, evol = c.User.Evolutions.Count(e => EvolDone(e, c.Now)),
				stamina = new CheckStaminaData { stamina = ch.Stamina, staminaMax = State.StaminaMax, lastStaminaCheck = ch.LastStaminaCheck },
			} };
		}

		private object TutStatus(Call c)
		{
			ReqTutorialStatus req = c.Data<ReqTutorialStatus>();
			Character ch = c.NeedChar();
			ch.Tut = req.tut;
			ch.Die = req.die;
			// the stage that comes next hands out its item (TutorialManager's codes of the job): the equip stage's weapon, the item level-up's (at level 4), the evolution's
			int given = req.tut == 301 ? 210999 : req.tut == 901 ? 120999 : req.tut == 1001 ? 120998 : 0;
			Item item = given == 0 ? null : State.AddItem(c.User, given + ch.Job * 1000, 1);
			if (item != null && req.tut == 901)
				item.Level = 4;
			return new[] { new RecvTutorialStatus { leaf = c.User.Leaf, caramel = c.User.Caramel } };
		}

		// One move, to the new town; once moved, the answer has no data (TownChangeSR: the condition not met).
		private object TownChange(Call c)
		{
			if (c.User.TownCode != 0)
				return Fail(Duplicate);
			c.Pay(1, State.TownChangeCaramel);
			c.User.TownCode = 1;
			return new[] { new RecvTownChange { dbCash = c.User.Caramel } };
		}

		private object ReviewReward(Call c)
		{
			c.Data<ReqReviewReward>();
			if (c.User.ReviewRewarded)
				return Fail(AlreadyReceived);
			c.User.ReviewRewarded = true;
			RewardMail(c, RecvMailType.Tokens, (int)RecvMailTokenType.Caramel, 3);		// the client reads no balance here: the caramel comes as a token mail
			return null;
		}

		// Stamina and tickets come back with time (STregen 300 s, PTregen 600 s, as the Where answer says).
		private void Refill(Account a, int now)
		{
			foreach (Character ch in a.Chars)
			{
				int n = Math.Max(0, now - ch.LastStaminaCheck) / 300;
				ch.Stamina = ch.Stamina >= State.StaminaMax ? ch.Stamina : Math.Min(State.StaminaMax, ch.Stamina + n);
				ch.LastStaminaCheck = ch.Stamina >= State.StaminaMax ? now : ch.LastStaminaCheck + n * 300;
			}
			int t = Math.Max(0, now - a.LastTicketCheck) / 600;
			a.Ticket = a.Ticket >= State.TicketMax ? a.Ticket : Math.Min(State.TicketMax, a.Ticket + t);
			a.LastTicketCheck = a.Ticket >= State.TicketMax ? now : a.LastTicketCheck + t * 600;
		}

		private static RecvLoginData[] CharList(Account a)
		{
			return a.Chars.Select(ch => new RecvLoginData { cIdx = ch.CIdx, job = (PC_JOB)ch.Job, exp = ch.Exp, level = ch.Level }).ToArray();
		}

		private static RecvEquip[] Equips(Account a)
		{
			return a.Items.Where(i => i.EquipCIdx != 0).Select(i => new RecvEquip { cIdx = i.EquipCIdx, code = i.Code, lv = i.Level }).ToArray();
		}

		private static RecvSkillInfoData[] Skills(Character ch)
		{
			RecvSkillInfoData[] learned = ch.Skills.Where(s => s.Value > 0 || ServerState.Passive(s.Key)).Select(s => new RecvSkillInfoData { code = s.Key, level = s.Value, sType = ServerState.Passive(s.Key) ? Skill_Type.PASSIVE : Skill_Type.ACTIVE }).ToArray();
			return learned.Where(s => s.sType == Skill_Type.PASSIVE).Concat(learned.Where(s => s.sType == Skill_Type.ACTIVE).Take(3)).ToArray();	// the active skills learned, as many as the mission HUD's three slots hold
		}
	}
}
