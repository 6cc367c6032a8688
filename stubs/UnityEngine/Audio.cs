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
		// Playing entries: seconds left before start (delay) and seconds of sound left.
		List<float[]> m_voiceList = new List<float[]>();
		int m_ownerId;
		float[] m_main;
		// A copy made by Instantiate starts silent.
		List<float[]> m_voices
		{
			get
			{
				if (m_ownerId != GetInstanceID()) { if (m_ownerId != 0) { m_voiceList = new List<float[]>(); m_main = null; } m_ownerId = GetInstanceID(); }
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

		public void Play() { Play(0UL); }
		public void Play(ulong delay)
		{
			if (m_main != null) m_voices.Remove(m_main);
			m_main = null;
			if (clip == null) return;
			m_main = new float[] { delay / 44100f, clip.length };
			m_voices.Add(m_main);
			EngineTicker.Register(this);
		}
		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot == null) return;
			m_voices.Add(new float[] { 0f, oneShot.length });
			EngineTicker.Register(this);
		}
		public void Stop()
		{
			if (m_main != null) m_voices.Remove(m_main);
			m_main = null;
		}

		void ITickable.Tick(float dt)
		{
			foreach (float[] v in m_voices.ToArray())
			{
				float step = dt * Mathf.Abs(pitch);
				if (v[0] > 0f) { v[0] -= dt; continue; }
				v[1] -= step;
				if (v[1] > 0f) continue;
				if (v == m_main && loop && clip != null) v[1] += clip.length;
				else m_voices.Remove(v);
			}
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
