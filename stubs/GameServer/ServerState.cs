// The game server's stand-in: its in-memory state (accounts, characters, items, mail, shop ...), seeded plainly, no persistence.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class ServerState
	{
		// Item codes of Resources/Xml/ItemTable.xml: code -> { sell leaf, stack size, evolution result code, evolution rate (hundredths of a percent),
		// level-up leaf (ItemLvUpPrice of its class, level limit and grade) }.
		public static readonly Dictionary<int, int[]> Catalog = new Dictionary<int, int[]>
		{
			{ 1001, new[] { 10, 1, 1003, 5000, 36 } }, { 1002, new[] { 8, 1, 0, 0, 0 } }, { 1003, new[] { 50, 1, 0, 0, 41 } }, { 2001, new[] { 2, 99, 0, 0, 0 } },
			{ 3001, new[] { 5, 99, 0, 0, 0 } },
			// the tutorial's items of each job (the fighter's, the guardian's, the assassin's): the equip stage's, the item level-up's, the evolution's and its result
			{ 211999, new[] { 10, 1, 0, 0, 36 } }, { 121999, new[] { 10, 1, 0, 0, 36 } }, { 121998, new[] { 10, 1, 131999, 10000, 60 } }, { 131999, new[] { 10, 1, 0, 0, 84 } },
			{ 212999, new[] { 10, 1, 0, 0, 36 } }, { 122999, new[] { 10, 1, 0, 0, 36 } }, { 122998, new[] { 10, 1, 132999, 10000, 60 } }, { 132999, new[] { 10, 1, 0, 0, 84 } },
			{ 213999, new[] { 10, 1, 0, 0, 36 } }, { 123999, new[] { 10, 1, 0, 0, 36 } }, { 123998, new[] { 10, 1, 133999, 10000, 60 } }, { 133999, new[] { 10, 1, 0, 0, 84 } },
		};
		// Mission codes of Resources/DB/MissionDescTBL.csv and their drops (Resources/Xml/MissionDropInfo.xml): code -> { chapter, stage, stage drops..., explore drop }.
		public static readonly Dictionary<int, int[]> Missions = new Dictionary<int, int[]>
		{
			{ 101, new[] { 1, 1, 1001, 2001, 1002 } }, { 102, new[] { 1, 2, 2001, 1003 } },
			{ 103, new[] { 1, 3, 2001, 1002 } }, { 201, new[] { 2, 1, 1002, 2001 } }, { 202, new[] { 2, 2, 1003, 1001 } },
			{ 203, new[] { 2, 3, 2001, 1002 } }, { 204, new[] { 2, 4, 1003, 2001 } }, { 205, new[] { 2, 5, 2001, 1001 } }, { 206, new[] { 2, 6, 1001, 2001 } }, { 207, new[] { 2, 7, 1002, 1003 } },
		};
		public static readonly int[] SkillCodes = { 101, 102, 1201, 1202, 1203, 1204, 1205, 1206 };	// the common strike, fireball, and the stat passives (attack, defence, HP, MP, critical damage and rate up)
		// Each job's own active skills (Resources/Xml/SkillList.xml), learned in the skill panel from level 0: job -> codes.
		public static readonly Dictionary<int, int[]> JobSkills = new Dictionary<int, int[]> { { 1, new[] { 1101, 1102, 1103 } }, { 2, new[] { 2101, 2102, 2103, 2104 } }, { 3, new[] { 3101, 3102, 3103, 3104 } }, { 4, new int[0] } };
		public static bool Passive(int code) { return code == SkillCodes[1] || code / 100 == 12; }

		// The constants the "Where" answer hands the client, used by the handlers too.
		public int TicketMax = 5, SearchTickets = 1, ArenaTickets = 1, MissionStamina = 5, StaminaMax = 30, MaxLevel = 30;
		public int ResurrectCaramel = 1, ItemResetCaramel = 3, EvolUnlockCaramel = 3, EvolEndCaramel = 5, EvolHelpCaramel = 2, TownChangeCaramel = 5;
		public int InvenStart = 12, InvenExpandStep = 4, InvenExpandCaramel = 15, WingBoxCaramel = 5, SkillUpLeaf = 100, SkillUpCaramel = 2;
		public int[] InvenExpandLeaf = { 1000, 3000 };		// the first expansions' leaf prices; the later ones cost InvenExpandCaramel
		// The daily rewards by visit day, handed to the client in the "Where" answer.
		public LogoAndLoginSceneMain.RecvDailyRwd[] DailyRewards =
		{
			new LogoAndLoginSceneMain.RecvDailyRwd { daily_id = "1", need_day = "1", leaf = 100 },
			new LogoAndLoginSceneMain.RecvDailyRwd { daily_id = "2", need_day = "2", code = 2001, pcs = 3 },
			new LogoAndLoginSceneMain.RecvDailyRwd { daily_id = "3", need_day = "3", caramel = 5 },
		};

		public bool Maintenance = Environment.GetEnvironmentVariable("SERVER_MAINTENANCE") == "1";		// the SERVER_MAINTENANCE setting
		public List<Account> Seeded = new List<Account>();
		public List<Account> Accounts = new List<Account>();
		public List<ShopEntry> Shop = new List<ShopEntry>();
		public List<CashEntry> CashShop = new List<CashEntry>();
		public List<string> ErrorLogs = new List<string>();
		public List<int> Funnels = new List<int>();
		public int NextUIdx = 1, NextCIdx = 1, NextIid = 1, NextMail = 1, NextLog = 1, NextOrder = 1, NextEvol = 1;

		public ServerState()
		{
			Shop.Add(new ShopEntry { ShopIdx = 1, ItemCode = 1001, Category = 0, Pcs = 1, CashType = 0, Price = 100 });
			Shop.Add(new ShopEntry { ShopIdx = 2, ItemCode = 1002, Category = 1, Pcs = 1, CashType = 0, Price = 80 });
			Shop.Add(new ShopEntry { ShopIdx = 3, ItemCode = 1003, Category = 0, Pcs = 1, CashType = 1, Price = 10, Level = 5, Recommended = true });
			Shop.Add(new ShopEntry { ShopIdx = 4, ItemCode = 2001, Category = 2, Pcs = 5, CashType = 0, Price = 100 });
			// shopCode (the charge panel's scheme: 1xx caramel, 2xx leaf, 3xx stamina, 4xx ticket, 5xx key), what it charges (ChargeType), pieces, how it is paid (PaymentType), product id, price.
			CashShop.Add(new CashEntry { ShopCode = 101, Type = ChargeType.Caramel, Pcs = 10, CashType = PaymentType.Cash, Pid = "caramel_10", Price = 1 });
			CashShop.Add(new CashEntry { ShopCode = 201, Type = ChargeType.Leaf, Pcs = 500, CashType = PaymentType.Caramel, Price = 5 });
			CashShop.Add(new CashEntry { ShopCode = 301, Type = ChargeType.Stamina, Pcs = 30, CashType = PaymentType.Caramel, Price = 3 });
			CashShop.Add(new CashEntry { ShopCode = 401, Type = ChargeType.Ticket, Pcs = 5, CashType = PaymentType.Caramel, Price = 3 });
			CashShop.Add(new CashEntry { ShopCode = 501, Type = ChargeType.Key, Pcs = 1, CashType = PaymentType.Leaf, Price = 300 });
			// Two other players, so friends, rankings and arena enemies have someone to show: older Kakao accounts (the Kakao bridge's stand-in users
			// 10002 and 10003, each other's Kakao friends, their tutorials done) that a session may sign in as.
			Character mina = Seed("10002").AddChar(this, "Mina", 1, 5);
			Character joon = Seed("10003").AddChar(this, "Joon", 2, 10);
			mina.Tut = joon.Tut = 1006;
			foreach (Character seed in new[] { mina, joon })
				foreach (int code in JobSkills[seed.Job].Take(2))
					seed.Skills[code] = 1;		// their own job's first two skills learned (the mission HUD's slots after the common strike)
			AddItem(Account(mina.UIdx), 1001, 1).EquipCIdx = mina.CIdx;
			AddItem(Account(joon.UIdx), 1002, 1).EquipCIdx = joon.CIdx;
			Account(mina.UIdx).ArenaPoint = Account(mina.UIdx).ArenaScore = 120;
			Account(joon.UIdx).ArenaPoint = Account(joon.UIdx).ArenaScore = 80;
			Item sword = AddItem(Account(mina.UIdx), 1001, 1);		// Mina's sword evolving, whose help she asks of each new Kakao player (HelpMail)
			Account(mina.UIdx).Evolutions.Add(new Evolution { Idx = NextEvol++, Iid = sword.Iid, Rate = Catalog[1001][3] });
			// A player who is no one's friend, at level 1: the helper list's random entry for a new player (the least-levelled stranger)
			Character bora = NewAccount("seed-bora", 0).AddChar(this, "Bora", 3, 1);
			bora.Tut = 1006;
			bora.Skills[JobSkills[3][0]] = 1;
		}

		// A seeded player's account, its Kakao id its uid.
		private Account Seed(string kakaoId)
		{
			Account a = NewAccount(kakaoId, 0);
			a.SnsId = kakaoId;
			Seeded.Add(a);
			return a;
		}

		// A plain starting account: a little caramel and leaf, a few items, the seeded players as friends, two mails (two chests, a ticket); its first login is day 1 of its daily visits.
		public Account NewAccount(string uid, int now)
		{
			Account a = new Account { UIdx = NextUIdx++, Uid = uid, Caramel = 10, Leaf = 500, InvenMax = InvenStart, Ticket = TicketMax, LastTicketCheck = now, ArenaKey = 1, RegDate = now, LastVisitDay = now / 86400 - 1 };
			Accounts.Add(a);
			AddItem(a, 1001, 1);
			AddItem(a, 1002, 1);
			AddItem(a, 2001, 5);
			foreach (Account other in Seeded)
			{
				a.Friends.Add(other.UIdx);
				a.FriendBonus.Add(new int[] { other.UIdx, 10 });
			}
			if (a.Friends.Count > 0)
			{
				Account from = Account(a.Friends[0]);
				a.Mails.Add(new Mail { Idx = NextMail++, FromIdx = from.UIdx, Type = RecvMailType.Item, Name = from.Name, Code = 3001, Pcs = 2, RegDate = now });
				a.Mails.Add(new Mail { Idx = NextMail++, FromIdx = from.UIdx, Type = RecvMailType.Ticket, Name = from.Name, Pcs = 1, RegDate = now });
			}
			return a;
		}

		// A seeded Kakao friend's request for help with her evolution, in a new Kakao player's mail.
		public void HelpMail(Account a, int now)
		{
			Account from = Seeded[0];
			Evolution e = from.Evolutions.FirstOrDefault();		// none once she has finished it
			if (e != null)
				a.Mails.Add(new Mail { Idx = NextMail++, FromIdx = from.UIdx, Type = RecvMailType.Help, Name = from.Name, EvolIdx = e.Idx, Code = from.Items.Find(i => i.Iid == e.Iid).Code, Pcs = 1, RegDate = now });
		}

		public Account Account(int uIdx) { return Accounts.FirstOrDefault(a => a.UIdx == uIdx); }
		public Account AccountByUid(string uid) { return Accounts.FirstOrDefault(a => a.Uid == uid); }
		public Character Char(int cIdx) { return Accounts.SelectMany(a => a.Chars).FirstOrDefault(c => c.CIdx == cIdx); }

		// Adds pieces to a free stack of the code when it stacks, else a new item; null when the bag is full.
		public Item AddItem(Account a, int code, int pcs)
		{
			Item stack = Catalog[code][1] > 1 ? a.Items.FirstOrDefault(i => i.Code == code && i.EquipCIdx == 0 && i.Pcs + pcs <= Catalog[code][1]) : null;
			if (stack != null)
			{
				stack.Pcs += pcs;
				return stack;
			}
			if (a.Bag.Count() >= a.InvenMax)
				return null;
			Item item = new Item { Iid = NextIid++, Code = code, Pcs = pcs, Order = a.Items.Count };
			a.Items.Add(item);
			return item;
		}

		// Exp needed to reach a level (exp counts up over the levels).
		public static int ExpFor(int level) { return 50 * level * (level - 1); }
	}

	public class Account
	{
		public int UIdx, Caramel, Leaf, InvenMax, Ticket, LastTicketCheck, TicketYN = 1, ArenaKey, ArenaPoint, ArenaScore, TownCode, RegDate, CurrentCIdx, DailyVisits, LastVisitDay;
		public string Uid, Name = string.Empty, Msg = string.Empty, Img = string.Empty, SnsId = string.Empty;
		public long SessionKey;
		public bool ReviewRewarded, Left;
		public List<Character> Chars = new List<Character>();
		public List<Item> Items = new List<Item>();
		public List<int> Friends = new List<int>();
		public List<string> SnsFriends = new List<string>();     // SNS ids of the SNS friends linked as friends
		public List<int[]> FriendBonus = new List<int[]>();      // { from uIdx, exp }
		public List<Mail> Mails = new List<Mail>();
		public List<Evolution> Evolutions = new List<Evolution>();
		public List<int> TicketsSentTo = new List<int>();
		public List<string> Invited = new List<string>();
		public List<string> Rewarded = new List<string>();      // SNS message / invitation rewards already given
		public List<int> ArenaRewardsTaken = new List<int>();
		public Dictionary<int, int> Orders = new Dictionary<int, int>();   // billing order -> shopCode, never paid here
		public Dictionary<int, int> BoxesOpened = new Dictionary<int, int>(), LastBoxTime = new Dictionary<int, int>();	// by box code

		public IEnumerable<Item> Bag { get { return Items.Where(i => i.EquipCIdx == 0); } }

		public Character AddChar(ServerState s, string nick, int job, int level)
		{
			Character c = new Character { CIdx = s.NextCIdx++, UIdx = UIdx, Nick = nick, Job = job, Level = level, Exp = ServerState.ExpFor(level), Stamina = s.StaminaMax, RegDate = RegDate };
			c.NewSkills();
			c.Missions[101] = StageMissionState.Open;
			Chars.Add(c);
			if (string.IsNullOrEmpty(Name))
				Name = nick;
			return c;
		}
	}

	public class Character
	{
		public int CIdx, UIdx, Job, Level, Exp, Stamina, LastStaminaCheck, Location, Tut, Die, RegDate, LogIdx, LogMission, ArenaLog;
		public string Nick;
		public Dictionary<int, int> Skills = new Dictionary<int, int>();   // code -> level
		public Dictionary<int, StageMissionState> Missions = new Dictionary<int, StageMissionState>();

		// A new character's skills: the common strike learned, the passive and its job's own not yet.
		public void NewSkills()
		{
			Skills.Clear();
			foreach (int code in ServerState.SkillCodes.Concat(ServerState.JobSkills[Job]))
				Skills[code] = code == ServerState.SkillCodes[0] ? 1 : 0;
		}
	}

	public class Item
	{
		public int Iid, Code, Order, Pcs, Level, LvUpCount, Vested, EquipCIdx;
	}

	public class Mail
	{
		public int Idx, FromIdx, Code, Pcs, Lv, RegDate, EvolIdx;
		public RecvMailType Type;
		public string Name;
		// The text the server gives a ticket's and a help request's mail (the lines the client's own messages for them say, ui_string 10001 and 10013).
		public string Msg { get { return Type == RecvMailType.Ticket ? "아레나 티켓을 보냈어요!" : Type == RecvMailType.Help ? "진화를 도와주세요!" : string.Empty; } }
	}

	public class Evolution
	{
		public int Idx, Iid, Status, Rate, StartTime;
		public List<int> Helpers = new List<int>();		// the helpers' uIdx, 0 for a caramel helper
	}

	public class ShopEntry
	{
		public int ShopIdx, ItemCode, Category, Pcs, CashType, Price, Level;
		public bool Recommended;
	}

	public class CashEntry
	{
		public int ShopCode, Pcs, Price;
		public ChargeType Type;
		public PaymentType CashType;
		public string Pid = string.Empty;
	}
}
