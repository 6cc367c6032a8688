using UnityEngine;
using Xunit;

// Sound — the scene's BGM fades in through SoundManager, or plays silent when off; a character's sounds reach a playing AudioSource.
public class SoundTests
{
	// The scene's sound object, as the start reaches it: the intro's logos over, 01_LogoAndLogin loaded with its SoundManager.
	static SoundManager SceneSound()
	{
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SoundManager>() != null, 600));
		return Object.FindObjectOfType<SoundManager>();
	}

	[Fact]
	public void BgmFadesInToItsOptionsVolume()
	{
		SystemManager manager = PlayerBoot.Boot();
		SoundOption option = manager.optionManager.SoundOption;
		SoundManager sound = SceneSound();
		EngineLoop.Run(1);
		Assert.True(sound.audio.isPlaying);
		Assert.True(sound.audio.volume < 0.1f);
		EngineLoop.Run(45);									// 1.5 s: the fade (0.5 a second) has reached its top, 0.5
		Assert.Equal(0.5f * option.BGMVolume, sound.audio.volume, 3);
	}

	// On the options' sound page the BGM stepped down to nothing (the town's BGM goes silent at once: no longer heard) and the SFX to half: a mission level's BGM
	// plays unheard; the PC run by the joystick plays its footsteps on itself at half volume, its hit on a pig and a coin picked up their sounds: the screen's
	// sound lines show each by name.
	[Fact]
	public void BgmTurnedDownPlaysSilentAndThePcsFootstepsHitAndCoinFollowTheSfxVolume()
	{
		TownTests.InTown("sound-steps", "Stepper", 1, false, "BuddySteps");
		OptionPanelController panel = TownTests.Open<OptionPanelController>("OptionBtn", "OptionPanel");
		EngineLoop.Run(3);
		Assert.Contains("\n  SoundManager  \"BGM_04_Town\"  volume 0.50", Device.Screen());
		TownTests.Press(panel, "Pages/Menu/GraphicsAndSoundBtn");
		for (int i = 0; i < 10; i++) TownTests.Press(panel, "Pages/GraphicsAndSound/BGMDecBtn");
		for (int i = 0; i < 5; i++) TownTests.Press(panel, "Pages/GraphicsAndSound/SFXDecBtn");
		EngineLoop.Run(1);
		Assert.DoesNotContain("\n  SoundManager  ", Device.Screen());
		TownTests.Press(panel, "CloseBtn");		// back to the options' menu, then closed
		TownTests.Press(panel, "CloseBtn");
		MissionTests.StartFromList(1, 1, "BuddySteps");
		EngineLoop.Run(10);
		Assert.True(SoundManager.Instance.audio.isPlaying && SoundManager.Instance.audio.clip.name == "BGM_201");
		Assert.DoesNotContain("\n  SoundManager  ", Device.Screen());
		PcInfo pc = SystemManager.Instance.userInfo.user;
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\n  " + Device.Path(pc.transform) + "/One shot audio  \"FootStep\"  volume 0.50"), 60), Device.Screen());
		NpcInfo pig = MissionTests.Popped()[0];
		CombatTests.Walk(pc, pig.transform.position, 1.8f);
		Assert.True(EngineLoop.RunUntil(() => { Device.Press("UIManager/RightButton"); return System.Text.RegularExpressions.Regex.IsMatch(Device.Screen(), "\n  SoundManager/One shot audio  \"(Hit|Critical)\"  volume 0.25"); }, 60), Device.Screen());
		foreach (NpcInfo one in MissionTests.Popped()) MissionTests.Beat(one);
		DropCoinTrigger coin = null;
		Assert.True(EngineLoop.RunUntil(() => (coin = Object.FindObjectOfType<DropCoinTrigger>()) != null && coin.collider.enabled, 60), Device.Screen());
		CombatTests.Walk(pc, coin.transform.position, 0.2f);
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\n  SoundManager/One shot audio  \"CoinPickUp\"  volume 0.50"), 30), Device.Screen());
	}

	// The bag's sword equipped: the screen's equip sound, played once on the UI's source, is listed by its name while it plays (as the inventory's opening sound).
	[Fact]
	public void EquippingASwordListsItsSoundByName()
	{
		UserInfoSystem user = TownTests.InTown("sound-equip", "Equipper");
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		Assert.Contains("\n  UISoundManager  \"inventoryOpen\"  volume 1.00", Device.Screen());
		InventoryTests.Tap(inven.inven, user.user.reactor.itemMgr.GetInvenFromItemCode(1001).iid);
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "m_equipBtn");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\n  UISoundManager  \"inventoryWeapon\"  volume 1.00"), 60), Device.Screen());
	}

	// The SFX stepped down to nothing in the options: the inventory's opening sound, played at volume 0, is listed nowhere.
	[Fact]
	public void ASoundMutedInTheOptionsListsNothing()
	{
		TownTests.InTown("sound-mute", "Muter");
		TownTests.FirstPopups();
		OptionPanelController panel = TownTests.Open<OptionPanelController>("OptionBtn", "OptionPanel");
		TownTests.Press(panel, "Pages/Menu/GraphicsAndSoundBtn");
		for (int i = 0; i < 10; i++) TownTests.Press(panel, "Pages/GraphicsAndSound/SFXDecBtn");
		TownTests.Press(panel, "CloseBtn");
		TownTests.Press(panel, "CloseBtn");
		TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		Assert.DoesNotContain("UISoundManager", Device.Screen());
	}

	// The friends' bonus levels the character up: the level-up's effect plays its sound, on the screen's sound lines.
	[Fact]
	public void TheLevelUpPlaysItsSound()
	{
		TownTests.InTown("sound-lvup", "Leveler", 5, before: a => a.Chars[0].Exp = GameServer.ServerState.ExpFor(6) - 10);
		Player.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\n  SoundManager/One shot audio  \"LevelUp\""), 300), Device.Screen());
	}
}
