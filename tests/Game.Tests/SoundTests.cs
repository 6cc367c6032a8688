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

	// With the BGM off a mission level's BGM plays at volume 0; the PC run by the joystick plays its footsteps on itself, scaled by the SFX option.
	[Fact]
	public void BgmOffPlaysSilentAndThePcsFootstepsFollowIt()
	{
		TownTests.InTown("sound-steps", "Stepper", 1, false, "BuddySteps");
		SoundOption option = SystemManager.Instance.optionManager.SoundOption;
		option.bgmOn = false;
		option.SFXVolume = 0.5f;
		MissionTests.StartFromList(1, 1, "BuddySteps");
		SoundManager sound = SoundManager.Instance;
		EngineLoop.Run(10);
		Assert.True(sound.audio.isPlaying);
		Assert.Equal(0f, sound.audio.volume);

		PcInfo pc = SystemManager.Instance.userInfo.user;
		AudioSource step = null;
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);
		Assert.True(EngineLoop.RunUntil(() => (step = System.Array.Find(pc.GetComponentsInChildren<AudioSource>(), a => a.name == "One shot audio")) != null, 60));
		Assert.True(step.isPlaying);
		Assert.Equal(0.5f, step.volume, 3);
	}
}
