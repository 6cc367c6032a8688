using UnityEngine;

/// <summary>
/// game Sound 전역 인터페이스
/// </summary>
public class SoundManager : MonoBehaviour
{
	#region -Constants
	/// <summary>
	/// Play(ulong) takes its delay in samples at this rate. A 0.5 s delay gives 22050 samples.
	/// </summary>
	public const float c_defaultSamplingRate = 44100.0f;
	#endregion

	#region -Member variables
	private float m_BgmVolumeDest = 0.0f;

	/// <summary>
	/// Fetched on first use rather than at field init, when the option manager may not be ready
	/// yet.
	/// </summary>
	private SoundOption m_soundOption = null;

	/// <summary>
	/// Fade level before the option BGM multiplier. The audible volume is m_volume × BGMVolume.
	/// </summary>
	private float m_volume = 1.0f;
	[SerializeField]
	private float m_maxVolume = 0.5f;

	private float m_soundOption_BGMVolume = 1.0f;

	private BGM_FADE_MODE m_BgmFadeMode = BGM_FADE_MODE.Compleate;
	#endregion

	#region -Property
	private SoundOption soundOption
	{
		get{
			if(m_soundOption == null){
				m_soundOption = SystemManager.Instance.optionManager.SoundOption;
			}
			
			return m_soundOption;
		}
	}
	#endregion

	#region -Singleton
	static SoundManager instance = null;
	/// <summary>
	/// Returns the Singleton instance of the SoundManager.
	/// The component is available in the scene after the Startup loading screen.
	/// If the component is not available, then an empty SoundManager  instance will be returned,
	/// but keep in mind its functionality won't work!
	/// </summary>
	public static SoundManager Instance {
		get {
			if (instance == null) {
				instance = new SoundManager();
			}
			return instance;
		}
	}
	#endregion

	#region -Unity API
	void Awake()
	{
		// A second instance only logs. It is not destroyed and does not replace the first.
		if( instance != null)
		{
			DebugUtil.Error("SoundManager:Cannot have two instances of singleton. Self destruction in 3...", false);
		}else{
			instance = this;
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// With BGM off the track still starts, fading toward volume 0.
		float dest = m_maxVolume;
		if(!soundOption.bgmOn)
		{
			dest = 0;
		}
		this.FadeInBgm(0.0f,dest);
	}

	void Update()
	{
		UpdateBGM();
	}
	#endregion


	#region -Public Function
	/// <summary>
	/// 지정 오브젝트에 사운드 클립을 attach하여 일회 재생.
	/// </summary>
    /// <param name="clip">Audio Clip.</param>
    /// <param name="position">자신위치.</param>
    /// <param name="volume">볼륨 0~1 .</param>
    /// <param name="delay">재생 딜레이[s]. </param>
    /// <param name="randomPitchRange">Pitch +/- 무작위 범위</param>
	public AudioSource PlayAudioClip(AudioClip clip, Vector3 position, float volume = 1.0f, float delay = 0.0f, float randomPitchRange = 0.0f)
	{
		GameObject one;
		AudioSource source;
		CreateAudioSourceObject(out one, out source);

		one.transform.parent = this.transform;
		one.transform.position = position;

		PlayAudioSource(source, clip, volume, delay, randomPitchRange);

        return source;
	}

    /// <summary>
    /// 보드 캐릭이나 UI에 붙여서 SFX 사운드를 일회 재생.
    /// 주의: 사라지는 경우에 주의
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="sourceParent">Source parent.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="delay">Delay.</param>
    /// <param name="randomPitchRange">Random pitch range.</param>
    public AudioSource PlayAudioClip(AudioClip clip, GameObject sourceParent, float volume, float delay = 0.0f, float randomPitchRange = 0.0f ) 
	{
		GameObject one;
		AudioSource source;
		CreateAudioSourceObject( out one, out source);

		// The source becomes a child of sourceParent, so it is destroyed early if that object goes
		// first.
		one.transform.parent = sourceParent.transform;
		one.transform.localPosition = Vector3.zero;

		PlayAudioSource( source, clip, volume, delay, randomPitchRange);
        return source;
	}

	void CreateAudioSourceObject(out GameObject go, out AudioSource source )
	{
		go = new GameObject("One shot audio");
		source = go.AddComponent<AudioSource>();
	}

	void PlayAudioSource( AudioSource source, AudioClip clip, float volume, float delay, float randomPitchRange)
	{
        if (clip == null)
        {
            DebugUtil.Warning("PlayAudioSource is not work clip = " + clip, false);
            return;
        }

        source.clip = clip;
        // The SFX option scales every one-shot. Volume 1.0 with an SFX option of 0.5 plays at 0.5.
        source.volume = volume * soundOption.SFXVolume;
        // A range of 0.1 gives a pitch between 0.9 and 1.1.
        source.pitch = Random.Range(1.0f - randomPitchRange, 1.0f + randomPitchRange);

        ulong delaySf = (ulong)((float)c_defaultSamplingRate * delay);
        source.Play(delaySf);
		
        // 사용후 지워짐
        Destroy(source.gameObject, clip.length + delay);
	}
		
	/// <summary>
	/// BGMを初期化する
	/// </summary>
	/// <param name="volumeStart">Volume start.</param>
	/// <param name="volumeDest">Volume dest.</param>
	public void FadeInBgm(float volumeStart,float volumeDest)
	{
		if(audio==null)
		{
			return;
		}
		// A playing track is never restarted here, so a fade-in needs the BGM stopped first.
		if(audio.isPlaying)
		{
			DebugUtil.Warning("SoundManager:FadeInBgm() Bgm is aleady Playing", false);
			return;
		}
		this.m_volume = volumeStart;
		this.audio.Play();
		this.m_BgmFadeMode = BGM_FADE_MODE.In;
		m_BgmVolumeDest = volumeDest;
	}
	
	/// <summary>
	/// Fades out bgm.
	/// </summary>
	/// <param name="volumeDest">Volume dest.</param>
	public void FadeOutBgm(float volumeDest)
	{
		
		// This only sets the mode and target. UpdateBGM moves the volume each frame.
		if(!audio.isPlaying)
		{
			DebugUtil.Warning("SoundManager:FadeOutBgm() Bgm is not Playing", false);
			return;
		}
		this.m_BgmFadeMode = BGM_FADE_MODE.Out;
		this.m_BgmVolumeDest = volumeDest;
	}

    /// <summary>
    /// BGM 변경. Bundle 이름.
    /// </summary>
    /// <param name="newClip_Path"></param>
    public void ChangeBgm(string newClip_Path)
    {
        // Fade mode and m_volume are left untouched, so a fade in progress carries over to the new
        // clip.
        AudioClip bgm = (AudioClip) FileSystemUtil.Load(newClip_Path);

        audio.Stop();
        audio.clip = bgm;
        audio.Play();        
    }

    public void PlayBgm(float volume)
    {
        audio.volume = volume;
        audio.Play();
    }
	#endregion
	
	#region -Update
	private void UpdateBGM()
	{ 
		
		// Option changes apply at once, even when no fade is running.
		if(m_soundOption_BGMVolume != soundOption.BGMVolume)
		{
			this.m_soundOption_BGMVolume = soundOption.BGMVolume;
			audio.volume = this.m_volume*this.m_soundOption_BGMVolume;
		}
		if(this.m_BgmFadeMode == BGM_FADE_MODE.Compleate)
		{ 
			return;
		}
		if(this.m_BgmFadeMode == BGM_FADE_MODE.In)
		{
			// The fade moves m_maxVolume per second of scaled time. With 0.5, 0→0.5 takes 1 s. A
			// slowed time scale slows the fade, and at 0 it stalls.
			this.m_volume += m_maxVolume*Time.deltaTime;
			if(this.m_volume >= this.m_BgmVolumeDest)
			{
				this.m_volume = this.m_BgmVolumeDest;
				this.m_BgmFadeMode = BGM_FADE_MODE.Compleate;
			}
		}else{
			// Every mode other than In and Compleate fades down.
			this.m_volume -= m_maxVolume*Time.deltaTime;
			if(this.m_volume <= this.m_BgmVolumeDest)
			{
				this.m_volume = this.m_BgmVolumeDest;
				this.m_BgmFadeMode = BGM_FADE_MODE.Compleate;
			}
		}
		audio.volume = this.m_volume*this.m_soundOption_BGMVolume;

	}
	#endregion
}
