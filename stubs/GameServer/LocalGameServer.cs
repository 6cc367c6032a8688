// The game server's stand-in: an HttpListener on the Local server URL that reads each DES packet as PacketDef sends it and answers its gubun from ServerState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public partial class LocalGameServer : IDisposable
	{
		public const string Prefix = "http://localhost:3775/Jalvizo/";

		// Result codes: the client's own names where it has them (ResultCode, Packet_result, PktRecvErrorCode, IRCS ...).
		public const int Success = 0, UnknownGubun = 1, BadRequest = 2, BadSession = -8888, NotEnoughKey = -1, Unpaid = -1, NotEnoughStamina = -2, NoChar = -10, Duplicate = -20,
			NotEnoughCash = -100, NotEnoughLeaf = -101, NotExistItem = -200, ItemDiff = -201, NoLevelUp = -203, NotYet = -210, RewardTaken = -601,
			AlreadyReceived = -700, NotFriend = -800, InvenFull = -1100, MailInvenFull = -300;

		private static readonly object s_lock = new object();
		private static LocalGameServer s_running;

		public readonly ServerState State = new ServerState();
		private readonly Dictionary<string, Func<Call, object>> m_handlers;
		private HttpListener m_listener;

		// The one server of the process, started on first call.
		public static LocalGameServer EnsureStarted()
		{
			lock (s_lock)
			{
				if (s_running == null)
				{
					LocalGameServer server = new LocalGameServer();
					server.Start();
					s_running = server;
				}
				return s_running;
			}
		}

		public LocalGameServer()
		{
			m_handlers = new Dictionary<string, Func<Call, object>>
			{
				{ "login", Login }, { "editPrf", EditProfile }, { "userLeave", UserLeave }, { "testErr", ErrorLog }, { "quit", Quit },
				{ "Funnel", Funnel }, { "makeChar", MakeChar }, { "loadCharList", LoadCharList }, { "delChar", DelChar }, { "market", Market },
				{ "loadChar", LoadChar }, { "invenAction", InvenAction }, { "getInven", GetInven }, { "shopList", ShopList }, { "shopBuy", ShopBuy },
				{ "getFriend", GetFriend }, { "friendBonusList", FriendBonusList }, { "fBonusExp", FriendBonusExp }, { "friendProfileList", FriendProfileList },
				{ "friendSearch", FriendSearch }, { "friendMng", FriendMng }, { "friendDetail", FriendDetail }, { "friendRnd", FriendRandom },
				{ "dropItem", DropItem }, { "resurrect", Resurrect }, { "getMissionList", MissionList }, { "missionStart", MissionStart },
				{ "msnStartBoss", MissionStart }, { "missionEnd", MissionEnd }, { "getSkillList", SkillList }, { "skillLevelUp", SkillLevelUp },
				{ "postList", PostList }, { "postToInven", PostToInven }, { "postDel", PostDel }, { "cashShopList", CashShopList },
				{ "cashShopListSK", CashShopList }, { "cashShopBuy", CashShopBuy }, { "searchEnd", SearchEnd }, { "getEvolve", GetEvolve },
				{ "evolStart", EvolStart }, { "evolEnd", EvolEnd }, { "evolReqHelp", EvolReqHelp }, { "evolhelpCsh", EvolHelpCash },
				{ "evolResCsh", EvolUnlock }, { "evolEndCsh", EvolEndCash }, { "getStamina", GetStamina }, { "tutStatus", TutStatus },
				{ "arenaStart", ArenaStart }, { "arenaList", ArenaList }, { "arenaListAll", ArenaList }, { "arenaEnd", ArenaEnd },
				{ "ticketYN", TicketYN }, { "ticketSend", TicketSend }, { "ticketDailyChk", TicketDailyCheck }, { "arenaReward", ArenaReward },
				{ "arenaRewardGet", ArenaRewardGet }, { "boxOpen", BoxOpen }, { "boxNotice", BoxNotice }, { "boxOpenWing", BoxOpenWing },
				{ "invenExp", InvenExpand }, { "billStart", BillStart }, { "billEnd", BillEnd }, { "msgSendList", InviteList },
				{ "msgSend", InviteSend }, { "msgSendRwd", MessageReward }, { "msgSendEnd", InviteComplete }, { "townChg", TownChange },
				{ "cmtRwd", ReviewReward }, { "msnListBoss", BossRushList },
			};
		}

		public IEnumerable<string> Gubuns { get { return m_handlers.Keys; } }

		public void Start()
		{
			lock (this)
			{
				if (m_listener != null)
					return;
				m_listener = new HttpListener();
				m_listener.Prefixes.Add(Prefix);
				m_listener.Prefixes.Add(Packs);
				m_listener.Prefixes.Add(Pictures);
				m_listener.Start();
				Thread thread = new Thread(Serve) { IsBackground = true, Name = "LocalGameServer" };
				thread.Start(m_listener);
			}
		}

		public void Stop()
		{
			lock (this)
			{
				if (m_listener == null)
					return;
				m_listener.Close();
				m_listener = null;
			}
			lock (s_lock)
			{
				if (s_running == this)
					s_running = null;
			}
		}

		public void Dispose()
		{
			Stop();
		}

		private void Serve(object listenerObject)
		{
			HttpListener listener = (HttpListener)listenerObject;
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try
				{
					byte[] body = Pack(context.Request.Url) ?? Picture(context.Request.Url);
					string answer = body != null ? null : Answer(context.Request);
					if (body == null && answer == null)
						context.Response.StatusCode = 404;
					body = body ?? Encoding.UTF8.GetBytes(answer ?? string.Empty);
					context.Response.ContentType = "application/json";
					context.Response.KeepAlive = false;	// each request on a connection of its own: once stopped, the server refuses the next
					context.Response.OutputStream.Write(body, 0, body.Length);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("[LocalGameServer] " + e);
					context.Response.StatusCode = 500;
				}
				finally { context.Response.Close(); }
			}
		}

		// The URL after the prefix: "" a packet, "Err" the error log, "Status" the maintenance check, "Where/<pkg>-<rev>" the server's constants.
		private string Answer(HttpListenerRequest request)
		{
			string path = request.Url.AbsolutePath.Substring(new Uri(Prefix).AbsolutePath.Length);
			RecvDataDefault answer;
			if (path == "Status")
				answer = new RecvDataDefault { resultCode = State.Maintenance ? 1 : Success, data = string.Empty, serverTime = Now };
			else if (path.StartsWith("Where/"))
				return Seal(JsonMapper.ToJson(Where(path.EndsWith("-r88509_140221"))));
			else if (path != string.Empty && path != "Err")
				return null;
			else
			{
				string text;
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
					text = reader.ReadToEnd();
				ReqDataDefault req = JsonMapper.ToObject<ReqDataDefault>(PacketDef.Decrypt(JsonMapper.ToObject<CryptedPacket>(text).pack));
				if (path == "Err")
					req.gubun = "testErr";
				lock (State)
					answer = Handle(req);
			}
			return Seal(JsonMapper.ToJson(answer));
		}

		private static string Seal(string json)
		{
			return JsonMapper.ToJson(new CryptedPacket { pack = PacketDef.Encrypt(json) });
		}

		// The stand-in's clock: today's start (UTC) when the process began, moved on with the device's clock (frames and waits), ClockAhead seconds on (a test
		// moves it forward); so a session run again the same day sees the same times.
		public int ClockAhead;
		private readonly long m_startTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400 - (long)UnityEngine.Time.deviceTime;
		public int Now { get { return (int)(m_startTime + (long)UnityEngine.Time.deviceTime) + ClockAhead; } }

		private RecvDataDefault Handle(ReqDataDefault req)
		{
			Call call = new Call { Req = req, State = State, Now = Now };
			RecvDataDefault answer = new RecvDataDefault { uIdx = req.uIdx, cIdx = req.cIdx, serverTime = call.Now, data = string.Empty };
			object data;
			try
			{
				Func<Call, object> handler;
				if (req.gubun == null || !m_handlers.TryGetValue(req.gubun, out handler))
					throw new Refused(UnknownGubun, null);
				if (req.gubun != "login" && req.gubun != "testErr")
					call.Open();
				data = handler(call);
			}
			catch (Refused refused)
			{
				answer.resultCode = refused.Code;
				data = refused.Data;
			}
			if (call.User != null)
				answer.uIdx = call.User.UIdx;
			if (call.User != null)
				answer.cIdx = call.Char != null ? call.Char.CIdx : 0;
			answer.data = data == null ? string.Empty : data as string ?? JsonMapper.ToJson(data);
			return answer;
		}

		// checkRev 0 tells an older client to update.
		private LogoAndLoginSceneMain.urlAskPacket Where(bool currentRev)
		{
			ServerState s = State;
			return new LogoAndLoginSceneMain.urlAskPacket
			{
				checkRev = currentRev ? 1 : 0, url = new Uri(Prefix).Authority, searchPT = s.SearchTickets, arenaPT = s.ArenaTickets, msnST = s.MissionStamina,
				PTregen = 600, STregen = 300, maxLevel = s.MaxLevel, cashRes = s.ResurrectCaramel, cashItemInit = s.ItemResetCaramel,
				cashEvolInit = s.EvolUnlockCaramel, cashEvolEnd = s.EvolEndCaramel, cashEvolHelp = s.EvolHelpCaramel, moon = s.TownChangeCaramel,
				rankRefresh = 60, evolFailBns = 10, dailyRwd = JsonMapper.ToJson(s.DailyRewards),
			};
		}

		// Refuses the request with a non-zero resultCode (and, where the client reads it anyway, an answer).
		private static object Fail(int code, object data = null)
		{
			throw new Refused(code, data);
		}

		private static string J(object value)
		{
			return JsonMapper.ToJson(value);
		}

		private class Refused : Exception
		{
			public readonly int Code;
			public readonly object Data;
			public Refused(int code, object data) { Code = code; Data = data; }
		}

		// One request: its envelope, the account its session opens and the character it names.
		public class Call
		{
			public ReqDataDefault Req;
			public ServerState State;
			public Account User;
			public Character Char;
			public int Now;

			public void Open()
			{
				User = State.Account(Req.uIdx);
				if (User == null || User.Left || User.SessionKey == 0 || User.SessionKey != Req.sessionKey)
					throw new Refused(BadSession, null);
				Char = User.Chars.Find(c => c.CIdx == Req.cIdx) ?? User.Chars.Find(c => c.CIdx == User.CurrentCIdx);
			}

			public T Data<T>()
			{
				return Parse<T>(Req.reqData);
			}

			public T Parse<T>(string json)
			{
				try { return JsonMapper.ToObject<T>(json); }
				catch (Exception) { throw new Refused(BadRequest, null); }
			}

			public Character NeedChar()
			{
				if (Char == null)
					throw new Refused(NoChar, null);
				return Char;
			}

			public Item NeedItem(int iid)
			{
				Item item = User.Items.Find(i => i.Iid == iid);
				if (item == null)
					throw new Refused(NotExistItem, null);
				return item;
			}

			// Takes a price in leaf (0) or caramel (1); returns the new balance.
			public int Pay(int cashType, int price)
			{
				if ((cashType == 0 ? User.Leaf : cashType == 1 ? User.Caramel : -1) < price)
					throw new Refused(cashType == 0 ? NotEnoughLeaf : NotEnoughCash, null);
				return cashType == 0 ? (User.Leaf -= price) : (User.Caramel -= price);
			}

			// Pays and gives together: a full bag refunds the price.
			public Item Buy(int cashType, int price, int code, int pcs)
			{
				Pay(cashType, price);
				try { return Give(code, pcs); }
				catch (Refused) { Pay(cashType, -price); throw; }
			}

			public Item Give(int code, int pcs)
			{
				if (!ServerState.Catalog.ContainsKey(code))
					throw new Refused(NotExistItem, null);
				Item item = State.AddItem(User, code, pcs);
				if (item == null)
					throw new Refused(InvenFull, null);
				return item;
			}
		}
	}
}
