using UnityEngine;
using Xunit;

// Job 26: sound — the scene's BGM fades in through SoundManager, one-shots and character sounds reach a playing AudioSource.
public class SoundTests
{
	// The scene's sound object, as the start reaches it: the intro's logos over, 01_LogoAndLogin loaded with its SoundManager.
	static SoundManager SceneSound()
	{
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SoundManager>() != null, 600));
		return Object.FindObjectOfType<SoundManager>();
	}

	[Fact]
	public void BgmFadesInAndAOneShotPlaysThenGoes()
	{
		SystemManager manager = PlayerBoot.Boot();
		SoundOption option = manager.optionManager.SoundOption;
		option.SFXVolume = 0.5f;
		SoundManager sound = SceneSound();
		EngineLoop.Run(1);
		Assert.Same(sound, SoundManager.Instance);
		Assert.True(sound.audio.isPlaying);
		Assert.True(sound.audio.volume < 0.1f);
		EngineLoop.Run(45);									// 1.5 s: the fade (0.5 a second) has reached its top, 0.5
		Assert.Equal(0.5f * option.BGMVolume, sound.audio.volume, 3);

		AudioSource shot = sound.PlayAudioClip(new AudioClip(), new Vector3(1f, 2f, 3f), 0.8f);
		Assert.True(shot.isPlaying);
		Assert.Equal(0.4f, shot.volume, 3);					// volume scaled by the SFX option
		Assert.Equal(new Vector3(1f, 2f, 3f), shot.transform.position);
		EngineLoop.Run(40);									// the 1 s clip is over: its object is gone
		Assert.True(shot == null);
	}

	[Fact]
	public void BgmOffFadesToSilenceAndCharacterSoundsFollowTheirRule()
	{
		SystemManager manager = PlayerBoot.Boot();
		manager.optionManager.SoundOption.bgmOn = false;
		SoundManager sound = SceneSound();
		EngineLoop.Run(10);
		Assert.True(sound.audio.isPlaying);
		Assert.Equal(0f, sound.audio.volume);				// BGM off: it plays at volume 0

		GameObject mob = new GameObject("Mob");
		mob.transform.position = new Vector3(5f, 0f, 0f);
		mob.SetActive(false);
		CharSoundManager voice = mob.AddComponent<CharSoundManager>();
		PlayerBoot.Set(voice, "m_audioClips", new AudioClip[] { new AudioClip(), new AudioClip(), null });
		mob.SetActive(true);
		Assert.False(voice.HaveSound(EnumCharSoundType.LastAttackShout));
		voice.PlaySound(EnumCharSoundType.Die);				// a death cry follows the character
		AudioSource cry = mob.transform.GetChild(0).audio;
		Assert.True(cry != null && cry.isPlaying && cry.transform.parent == mob.transform);
		voice.PlaySound(EnumCharSoundType.Footstep);			// a mob's footstep stays where it was, under SoundManager
		AudioSource step = sound.GetComponentsInChildren<AudioSource>()[1];
		Assert.True(step.isPlaying);
		Assert.Equal(new Vector3(5f, 0f, 0f), step.transform.position);
	}
}
