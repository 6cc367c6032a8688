using System.Threading;
using UnityEngine;
using Xunit;

// Logs a new guest in, makes a character and joins town as the login and char-select panels do; answers come from the server stand-in.
static class ItemSession
{
	static int s_count;

	public static GameServer.Account Join(string prefix)
	{
		SystemManager sm = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => sm.sceneMain is LogoAndLoginSceneMain && DefaultDBAccessor.Instance.PopupTable.HasPreloaded
			&& sm.itemTbl.loadState == XML_LOAD_STATE.LOADED && sm.SkillList.loadState == XML_LOAD_STATE.LOADED, 3000));
		string nick = prefix + (++s_count) + System.Environment.TickCount % 100000;
		Assert.Equal(0, Call<LoginSR>(Packet_id.Login, (sr, cb) => sr.RequestLogin(cb, new ReqLoginData { uid = "guest-" + nick, snsImgURL = "" })).code);
		Assert.Equal(0, Call<CharCreateSR>(Packet_id.CharCreate, (sr, cb) => sr.RequestCharCreate(cb, new ReqMakeCharData { nick = nick, job = 1 })).code);
		UserInfoSystem user = sm.userInfo;
		user.cIdx = ((CharListData)Call<CharListSR>(Packet_id.CharList, (sr, cb) => sr.RequestCharList(cb)).data).data[0].cIdx;
		var join = Call<TownJoinSR>(Packet_id.TownJoin, (sr, cb) => sr.RequestTownJoin(cb, user.cIdx, new ReqTownJoinInfoData { updateFrnd = "" }));
		Assert.Equal(0, join.code);
		user.selectedChar = ((RecvTownJoinInfoData[])join.data)[0];
		ReceiveInvenList[] items = midetorJson.midetorJSON.MapToObject<ReceiveInvenList[]>(user.selectedChar.items);
		user.SetupInvenItemsWithRecvPacket(items);
		user.SetupEquipItemsWithRecvPacket(items);
		return Server(s => s.Account(user.uIdx));
	}

	// Reads the server stand-in's state under its lock.
	public static T Server<T>(System.Func<GameServer.ServerState, T> read)
	{
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state) return read(state);
	}

	// Sends one request as the panels do and runs frames until its callback.
	public static (object data, int code) Call<T>(Packet_id id, System.Action<T, RecvCallBack> send) where T : PacketDef
	{
		PacketDef pd;
		Assert.True(SystemManager.Instance.networkSRMgr.GetPacket(id, out pd));
		object data = null;
		int code = int.MinValue;
		send((T)pd, (d, c) => { data = d; code = c; });
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return code != int.MinValue; }, 5000));
		return (data, code);
	}
}

// A player's taps and typing through the start's device: frames run until the control is on screen, then it is used.
static class Player
{
	public static void Press(string path, int frames = 600)
	{
		Assert.True(EngineLoop.RunUntil(() => Device.Press(path) == null, frames), path + " is not on screen:\n" + Device.Screen());
	}

	public static void Type(string path, string text)
	{
		Assert.True(EngineLoop.RunUntil(() => Device.Type(path, text) == null, 600), path + " is not on screen:\n" + Device.Screen());
	}
}

// Each test run is a device of its own: the player's folders (prefs, packs, saved lists) under a new folder, removed at the end.
static class FreshDevice
{
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		string root = Application.rootPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-test-" + System.Environment.ProcessId);
		System.AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (System.IO.Directory.Exists(root)) System.IO.Directory.Delete(root, true); };
	}
}
