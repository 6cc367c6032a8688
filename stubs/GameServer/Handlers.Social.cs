// The game server's stand-in: friends, mail, arena, arena tickets and SNS invitation gubuns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class LocalGameServer
	{
		private object GetFriend(Call c)
		{
			return FriendList(c.User.Friends.Select(State.Account), c.User);
		}

		private object FriendRandom(Call c)
		{
			return FriendList(State.Accounts.Where(a => a != c.User && !a.Left && !c.User.Friends.Contains(a.UIdx)));
		}

		private object FriendSearch(Call c)
		{
			string name = c.Data<ReqFriendSearch>().name ?? string.Empty;
			Character[] found = State.Accounts.Where(a => a != c.User && !a.Left).SelectMany(a => a.Chars).Where(ch => name.Length > 0 && ch.Nick.Contains(name)).ToArray();
			RecvFriend_Search[] list = found.Select(ch => new RecvFriend_Search { uIdx = ch.UIdx, cIdx = ch.CIdx, job = (PC_JOB)ch.Job, level = ch.Level, name = ch.Nick, fbCode = string.Empty, img = string.Empty }).ToArray();
			return new[] { new RecvFriendList { friend = J(list), equip = J(FriendEquips(found)) } };
		}

		private object FriendMng(Call c)
		{
			ReqFriendAddDelete req = c.Data<ReqFriendAddDelete>();
			Account other = State.Account(req.fUIdx);
			if (other == null || other == c.User || other.Left)
				return Fail(NoChar);
			bool isFriend = c.User.Friends.Contains(other.UIdx);
			if (req.reqType == ReqFriendAddDeleteType.Add)
			{
				if (isFriend)
					return Fail(Duplicate);
				c.User.Friends.Add(other.UIdx);
			}
			else
			{
				if (!isFriend)
					return Fail(NotFriend);
				c.User.Friends.Remove(other.UIdx);
			}
			return null;
		}

		private object FriendProfileList(Call c)
		{
			int[] cIdxs = (c.Data<ReqFriendProfileData>().cIdxList ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
			Character[] chars = cIdxs.Select(State.Char).Where(ch => ch != null).ToArray();
			FriendProfile[] profiles = chars.Select(ch => new FriendProfile { cIdx = ch.CIdx, msg = State.Account(ch.UIdx).Msg }).ToArray();
			return new[] { new RecvFriendProfile { fProfile = J(profiles), fSkill = J(chars.SelectMany(ProfileSkills).ToArray()) } };
		}

		private object FriendDetail(Call c)
		{
			Character ch = State.Char(c.Data<ReqFriendDetail>().fcIdx);
			return ch == null ? Fail(NoChar) : ProfileSkills(ch).ToArray();
		}

		private object FriendBonusList(Call c)
		{
			return c.User.FriendBonus.Select(b => new RecvFriendBonusList { name = State.Account(b[0]).Name, fExp = b[1], img = string.Empty }).ToArray();
		}

		private object FriendBonusExp(Call c)
		{
			Character ch = c.NeedChar();
			int before = ch.Level;
			AddExp(ch, c.User.FriendBonus.Sum(b => b[1]));
			c.User.FriendBonus.Clear();
			return new[] { new RecvFriendBonusExp { newLevel = ch.Level, newExp = ExpInLevel(ch), maxExp = LevelExp(ch), isLevel = ch.Level > before } };
		}

		private object PostList(Call c)
		{
			return c.User.Mails.Select(m => new RecvMailData { idx = m.Idx, fromIdx = m.FromIdx, type = m.Type, name = m.Name, img = string.Empty, Msg = m.Msg, code = m.Code, pcs = m.Pcs, lv = m.Lv, regDate = m.RegDate }).ToArray();
		}

		// Takes a mail: its item goes to the bag, a ticket to the tickets, caramel tokens to the caramel, a help request helps the sender's evolution.
		private object PostToInven(Call c)
		{
			int postIdx = c.Data<ReqMailRecvItem>().postIdx;
			Mail m = c.User.Mails.Find(o => o.Idx == postIdx);
			if (m == null)
				return Fail(NotExistItem);
			if (m.Type == RecvMailType.Item && State.AddItem(c.User, m.Code, m.Pcs) == null)
				return Fail(MailInvenFull);
			else if (m.Type == RecvMailType.Ticket)
				c.User.Ticket += m.Pcs;
			else if (m.Type == RecvMailType.Tokens && m.Code == (int)RecvMailTokenType.Caramel)
				c.User.Caramel += m.Pcs;
			else if (m.Type == RecvMailType.Help)
			{
				Evolution e = State.Account(m.FromIdx)?.Evolutions.Find(o => o.Idx == m.EvolIdx);
				if (e != null)
				{
					e.Rate = Math.Min(10000, e.Rate + 500);
					e.Helpers.Add(c.User.UIdx);
				}
			}
			c.User.Mails.Remove(m);
			return null;
		}

		private object PostDel(Call c)
		{
			int postIdx = c.Data<ReqMailAcceptHelp>().postIdx;
			return c.User.Mails.RemoveAll(o => o.Idx == postIdx) == 0 ? Fail(NotExistItem) : null;
		}

		// The enemy is the nearest other player by level; the arena costs arenaPT tickets.
		private object ArenaStart(Call c)
		{
			int level = c.Data<ReqEnemyData>().level;
			Character ch = c.NeedChar();
			Character enemy = State.Accounts.Where(a => a != c.User && !a.Left).SelectMany(a => a.Chars).OrderBy(o => Math.Abs(o.Level - level)).FirstOrDefault();
			if (enemy == null)
				return Fail(NoChar);
			Refill(c.User, c.Now);
			if (c.User.Ticket < State.ArenaTickets)
				return Fail(NotEnoughStamina, new[] { new ReceiveEnemyData() });		// ArenaStartSR reads an entry whatever the code
			c.User.Ticket -= State.ArenaTickets;
			ch.ArenaLog = State.NextLog++;
			Account e = State.Account(enemy.UIdx);
			return new[] { new ReceiveEnemyData
			{
				uSkill = J(Skills(ch)), skill = J(ProfileSkills(enemy).ToArray()), equip = J(FriendEquips(new[] { enemy })),
				enemy = J(new[] { new RecvEnemyInfo { uIdx = e.UIdx, cIdx = enemy.CIdx, job = (PC_JOB)enemy.Job, level = enemy.Level, name = enemy.Nick, img = e.Img } }),
				ticket = J(new[] { new RecvTicketInfo { dbTicket = c.User.Ticket, logIdx = ch.ArenaLog } }),
			} };
		}

		private object ArenaEnd(Call c)
		{
			ReqArenaEnd req = c.Data<ReqArenaEnd>();
			Character ch = c.NeedChar();
			if (req.logIdx != ch.ArenaLog || ch.ArenaLog == 0)
				return Fail(Duplicate, new[] { new RecvArenaEnd { dbKey = c.User.ArenaKey, dbAp = c.User.ArenaPoint } });
			ch.ArenaLog = 0;
			int addedKey = req.endType == 3 ? 1 : 0;		// the client sends 3 for a win (1 fail, 2 timeout, 4 given up)
			c.User.ArenaKey += addedKey;
			c.User.ArenaPoint += Math.Max(0, req.score);
			c.User.ArenaScore = Math.Max(c.User.ArenaScore, req.score);		// the ranking's score: the best fight's
			return new[] { new RecvArenaEnd { dbKey = c.User.ArenaKey, addedKey = addedKey, dbAp = c.User.ArenaPoint } };
		}

		private object ArenaList(Call c)
		{
			Account[] ranked = Ranked(c, c.Req.gubun == "arenaListAll");
			int mine = Array.IndexOf(ranked, c.User) + 1;
			RankingData[] rank = ranked.Select(a => new RankingData { uIdx = a.UIdx, name = a.Name, score = a.ArenaScore, ticketYN = a.TicketYN == 1, img = a.Img, myRank = mine }).ToArray();
			return new[] { new RecvRankingData { rank = J(rank), leftTime = 7 * 24 * 3600 - c.Now % (7 * 24 * 3600) } };
		}

		private Account[] Ranked(Call c, bool all)
		{
			IEnumerable<Account> who = all ? State.Accounts.Where(a => !a.Left && a.Chars.Count > 0) : c.User.Friends.Select(State.Account).Append(c.User);
			return who.OrderByDescending(a => a.ArenaScore).ToArray();
		}

		private object TicketYN(Call c)
		{
			c.User.TicketYN = c.Data<ReqArenaTicketRecv>().YN;
			return null;
		}

		// One ticket a day to each friend, delivered as a ticket mail.
		private object TicketSend(Call c)
		{
			int to = c.Data<ReqArenaTicketSend>().toIdx;
			if (!c.User.Friends.Contains(to))
				return Fail(NotFriend);
			if (c.User.TicketsSentTo.Contains(to))
				return Fail(Duplicate);
			c.User.TicketsSentTo.Add(to);
			Account friend = State.Account(to);
			if (friend.TicketYN == 1)
				friend.Mails.Add(new Mail { Idx = State.NextMail++, FromIdx = c.User.UIdx, Type = RecvMailType.Ticket, Name = c.User.Name, Pcs = 1, RegDate = c.Now });
			return null;
		}

		private object TicketDailyCheck(Call c)
		{
			return c.User.TicketsSentTo.Select(t => new RecvArenaTicketSendInfo { toIdx = t }).ToArray();
		}

		private object ArenaReward(Call c)
		{
			int type = c.Data<ReqArenaRewardInfo>().type;
			ServerArenaRewardInfo.Data[] table =
			{
				new ServerArenaRewardInfo.Data { rCode = 1, rType = type, startRank = 1, endRank = 1, itemCode = 1003, pcs = 1 },
				new ServerArenaRewardInfo.Data { rCode = 2, rType = type, startRank = 2, endRank = 10, itemCode = 2001, pcs = 3 },
			};
			int mine = MyRank(c, type);
			for (int i = 0; i < table.Length; i++)
			{
				table[i].myRank = mine;
				table[i].myScore = c.User.ArenaScore;
			}
			return new[] { new ServerArenaRewardInfo { reward = J(table), isReward = c.User.ArenaRewardsTaken.Contains(type) || c.User.ArenaScore == 0 ? 0 : 1 } };
		}

		// The reward comes as an item mail.
		private object ArenaRewardGet(Call c)
		{
			int type = c.Data<ReqArenaRewardGet>().type;
			if (c.User.ArenaRewardsTaken.Contains(type) || c.User.ArenaScore == 0)
				return Fail(RewardTaken);
			c.User.ArenaRewardsTaken.Add(type);
			int rank = MyRank(c, type);
			c.User.Mails.Add(new Mail { Idx = State.NextMail++, Type = RecvMailType.Item, Name = "Arena", Code = rank == 1 ? 1003 : 2001, Pcs = rank == 1 ? 1 : 3, RegDate = c.Now });
			return new[] { new RecvArenaRewardGet { dbAp = c.User.ArenaPoint } };
		}

		private int MyRank(Call c, int type)
		{
			return Array.IndexOf(Ranked(c, type == 0), c.User) + 1;
		}

		private object InviteList(Call c)
		{
			return c.User.Invited.Select(id => new RecvInvitationSentList { toIdx = id, regDate = c.User.RegDate, inviteCount = c.User.Invited.Count }).ToArray();
		}

		private object InviteSend(Call c)
		{
			string to = c.Data<ReqInviteFriend>().toIdx;
			if (string.IsNullOrEmpty(to))
				return Fail(BadRequest);
			if (c.User.Invited.Contains(to))
				return Fail(Duplicate);
			c.User.Invited.Add(to);
			return new[] { new RecvInviteFriend() };
		}

		private object MessageReward(Call c)
		{
			ReqMessageReward req = c.Data<ReqMessageReward>();
			if (!Once(c, req.toIdx + ":" + req.msgType))
				return Fail(Duplicate);
			RewardMail(c, RecvMailType.Item, 2001, 1);
			return new[] { new RecvMessageReward { postType = (int)RecvMailType.Item, code = 2001, pcs = 1 } };
		}

		private object InviteComplete(Call c)
		{
			string to = c.Data<ReqInviteComplete>().toIdx;
			if (!c.User.Invited.Contains(to))
				return Fail(NotFriend);
			if (!Once(c, "invite:" + to))
				return Fail(Duplicate);
			RewardMail(c, RecvMailType.Item, 2001, 3);
			return new[] { new RecvInviteComplete { postType = (int)RecvMailType.Item, code = 2001, pcs = 3 } };
		}

		private static bool Once(Call c, string reward)
		{
			if (c.User.Rewarded.Contains(reward))
				return false;
			c.User.Rewarded.Add(reward);
			return true;
		}

		private void RewardMail(Call c, RecvMailType type, int code, int pcs)
		{
			c.User.Mails.Add(new Mail { Idx = State.NextMail++, Type = type, Name = "Reward", Code = code, Pcs = pcs, RegDate = c.Now });
		}

		private IEnumerable<FriendProfileSkill> ProfileSkills(Character ch)
		{
			return ch.Skills.Where(s => s.Value > 0).Select(s => new FriendProfileSkill { cIdx = ch.CIdx, code = s.Key, level = s.Value });	// the skills learned
		}

		private FriendItemData[] FriendEquips(IEnumerable<Character> chars)
		{
			return chars.SelectMany(ch => State.Account(ch.UIdx).Items.Where(i => i.EquipCIdx == ch.CIdx)
				.Select(i => new FriendItemData { cIdx = ch.CIdx, d1 = i.Iid, d2 = i.Code, d3 = i.Order, d4 = (i.Pcs << 24) | (i.Level << 16) | (i.LvUpCount << 8) | i.Vested })).ToArray();
		}

		// A friend linked as the viewer's SNS friend comes with fType 1 and its SNS id as fbCode.
		private RecvFriendList[] FriendList(IEnumerable<Account> accounts, Account viewer = null)
		{
			Character[] chars = accounts.Where(a => a != null && !a.Left).SelectMany(a => a.Chars).ToArray();
			Func<Character, bool> sns = ch => viewer != null && viewer.SnsFriends.Contains(State.Account(ch.UIdx).SnsId);
			RecvFriend[] friends = chars.Select(ch => new RecvFriend { cIdx = ch.CIdx, uIdx = ch.UIdx, name = ch.Nick, job = (PC_JOB)ch.Job, level = ch.Level, fType = sns(ch) ? 1 : 0, fbCode = sns(ch) ? State.Account(ch.UIdx).SnsId : string.Empty, img = State.Account(ch.UIdx).Img, location = ch.Location }).ToArray();
			return new[] { new RecvFriendList { friend = J(friends), equip = J(FriendEquips(chars)) } };
		}
	}
}
