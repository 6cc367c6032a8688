using System.Threading;
using UnityEngine;
using Xunit;

// Every test drives the one engine stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: FreshDevice]

// The game server stand-in's state, read by the tests (and set where a player's earlier play would have left it).
static class ItemSession
{
	// Reads the server stand-in's state under its lock.
	public static T Server<T>(System.Func<GameServer.ServerState, T> read)
	{
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state) return read(state);
	}
}

// A player's taps and typing through the start's device: frames run until the control is on screen, then it is used.
static class Player
{
	public static void Press(string path, int frames = 600)
	{
		string said = null;
		Assert.True(EngineLoop.RunUntil(() => (said = Device.Press(path)) == null, frames), said + ":\n" + Device.Screen());
	}

	// A tap on the control a test found, at the path the screen lists it under.
	public static void Press(Component control)
	{
		Press(Device.Path(control.transform));
	}

	// The agreement's two boxes ticked and its OK pressed, as on a device's first start.
	public static void Agrees()
	{
		foreach (string box in new[] { "m_agreeBtns0", "m_agreeBtns1", "OKBtn" }) Press("UIManager/AgreementPanel/AgreementPanelController/" + box);
	}

	public static void Type(string path, string text)
	{
		Assert.True(EngineLoop.RunUntil(() => Device.Type(path, text) == null, 600), path + " is not on screen:\n" + Device.Screen());
	}

	// Waits for the message box to show the popup table's row given (with the values its format takes).
	public static void Sees(int popup, params object[] values)
	{
		string text = string.Format(DefaultDBAccessor.Instance.PopupTable.GetPreloadedRow(popup).text, values);
		SpriteText shown = GlobalUIManager.instance.MessageBox.transform.Find("m_msgText").GetComponent<SpriteText>();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return GlobalUIManager.instance.MessageBox.isShown && shown.Text == text; }, 300), "popup " + popup + " not shown:\n" + Device.Screen());
	}
}

// Each test is a device of its own, started as the start does: the player's folders (prefs, packs, saved lists) under a new folder, so what an earlier
// test set on its options (sound, language) is gone, and Random seeded. The folders are removed at the run's end.
[System.AttributeUsage(System.AttributeTargets.Assembly)]
sealed class FreshDevice : Xunit.Sdk.BeforeAfterTestAttribute
{
	static readonly string s_root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-test-" + System.Environment.ProcessId);
	static int s_devices;

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		System.AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (System.IO.Directory.Exists(s_root)) System.IO.Directory.Delete(s_root, true); };
	}

	public override void Before(System.Reflection.MethodInfo test)
	{
		Application.rootPath = System.IO.Path.Combine(s_root, (++s_devices).ToString());
		Random.seed = 1;
	}
}
