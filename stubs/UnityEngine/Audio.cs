// Stand-in for the engine's audio (AudioClip, AudioSource, AudioListener): playback is timed on the stand-in clock, nothing is heard.
using System.Collections.Generic;
namespace UnityEngine
{
	// A placeholder clip: 1 s of silence at 44.1 kHz.
	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		public float length { get { return 1f; } }
	}

	public sealed class AudioSource : Behaviour, ITickable
	{
		// A sound playing: seconds left before start (delay), seconds of sound left, its clip and its volume scale.
		sealed class Voice { public float delay, left, scale = 1f; public AudioClip clip; }
		List<Voice> m_voiceList = new List<Voice>();
		int m_ownerId;
		Voice m_main;
		// A copy made by Instantiate starts silent.
		List<Voice> m_voices
		{
			get
			{
				if (m_ownerId != GetInstanceID()) { if (m_ownerId != 0) { m_voiceList = new List<Voice>(); m_main = null; } m_ownerId = GetInstanceID(); }
				return m_voiceList;
			}
		}
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public bool isPlaying
		{
			get { return m_main != null && (m_voices.Contains(m_main)); }
		}

		// The stand-in's own (the device reads them): the one-shots playing, each with its clip and volume (the source's, scaled).
		public List<KeyValuePair<AudioClip, float>> oneShots
		{
			get { return m_voices.FindAll(v => v != m_main && v.delay <= 0f).ConvertAll(v => new KeyValuePair<AudioClip, float>(v.clip, volume * v.scale)); }
		}

		public void Play() { Play(0UL); }
		public void Play(ulong delay)
		{
			if (m_main != null) m_voices.Remove(m_main);
			m_main = null;
			if (clip == null) return;
			m_main = new Voice { delay = delay / 44100f, left = clip.length, clip = clip };
			m_voices.Add(m_main);
			EngineTicker.Register(this);
		}
		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot == null) return;
			m_voices.Add(new Voice { left = oneShot.length, clip = oneShot, scale = volumeScale });
			EngineTicker.Register(this);
		}
		public void Stop()
		{
			if (m_main != null) m_voices.Remove(m_main);
			m_main = null;
		}

		void ITickable.Tick(float dt)
		{
			foreach (Voice v in m_voices.ToArray())
			{
				float step = dt * Mathf.Abs(pitch);
				if (v.delay > 0f) { v.delay -= dt; continue; }
				v.left -= step;
				if (v.left > 0f) continue;
				if (v == m_main && loop && clip != null) v.left += clip.length;
				else m_voices.Remove(v);
			}
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
