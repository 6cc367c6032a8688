// Stand-in for the engine's particles (ParticleSystem, legacy ParticleEmitter / ParticleRenderer): playback is timed on the stand-in clock, no particle is drawn.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component, ITickable
	{
		bool m_playing;
		float m_time;
		float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public bool enableEmission = true;

		// Playing lasts for the duration (for ever when looping) and stops at Stop.
		public bool isPlaying { get { return m_playing; } }

		ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (!p.m_playing) p.m_time = 0f;
				p.m_playing = true;
				EngineTicker.Register(p);
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren)) p.m_playing = false;
		}
		public void Emit(int count) { }

		void ITickable.Tick(float dt)
		{
			if (!m_playing) return;
			m_time += dt;
			if (m_time >= duration)
			{
				if (loop) m_time %= duration;
				else { m_time = duration; m_playing = false; }
			}
		}
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public sealed class ParticleRenderer : Renderer { }
}
