using UnityEngine;
using Xunit;

// Job 26: sound — the scene's BGM fades in through SoundManager, or plays silent when off; a character's sounds reach a playing AudioSource.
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

	// On the options' sound page the BGM stepped down to nothing (the town's BGM goes silent at once) and the SFX to half: a mission level's BGM plays
	// at volume 0; the PC run by the joystick plays its footsteps on itself at half volume. The screen's sound lines show each.
	[Fact]
	public void BgmTurnedDownPlaysSilentAndThePcsFootstepsFollowTheSfxVolume()
	{
		TownTests.InTown("sound-steps", "Stepper", 1, false, "BuddySteps");
		OptionPanelController panel = TownTests.Open<OptionPanelController>("OptionBtn", "OptionPanel");
		EngineLoop.Run(3);
		Assert.Contains("\n  SoundManager  \"BGM_04_Town\"  volume 0.50", Device.Screen());
		TownTests.Press(panel, "Pages/Menu/GraphicsAndSoundBtn");
		for (int i = 0; i < 10; i++) TownTests.Press(panel, "Pages/GraphicsAndSound/BGMDecBtn");
		for (int i = 0; i < 5; i++) TownTests.Press(panel, "Pages/GraphicsAndSound/SFXDecBtn");
		EngineLoop.Run(1);
		Assert.Contains("\n  SoundManager  \"BGM_04_Town\"  volume 0.00", Device.Screen());
		TownTests.Press(panel, "CloseBtn");		// back to the options' menu, then closed
		TownTests.Press(panel, "CloseBtn");
		MissionTests.StartFromList(1, 1, "BuddySteps");
		EngineLoop.Run(10);
		Assert.Contains("\n  SoundManager  \"BGM_201\"  volume 0.00", Device.Screen());
		string pc = Device.Path(SystemManager.Instance.userInfo.user.transform);
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);
		Assert.True(EngineLoop.RunUntil(() => System.Text.RegularExpressions.Regex.IsMatch(Device.Screen(), "\n  " + System.Text.RegularExpressions.Regex.Escape(pc) + "/\\S*One shot audio  \"[^\"]*\"  volume 0.50"), 60), Device.Screen());
	}

	// The friends' bonus levels the character up: the level-up's effect plays its sound, on the screen's sound lines.
	[Fact]
	public void TheLevelUpPlaysItsSound()
	{
		TownTests.InTown("sound-lvup", "Leveler", 5, before: a => a.Chars[0].Exp = GameServer.ServerState.ExpFor(6) - 10);
		Player.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\n  SoundManager/One shot audio  \"m_levelUpSoundEffect\""), 300), Device.Screen());
	}
}
