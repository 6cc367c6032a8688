/*
 * Turns a legacy ParticleEmitter's emit flag on at Play and off once m_lifeTime seconds of
 * Time.time have passed, checked each Update. Without an emitter, the flag is skipped but the
 * timing still runs.
 */
using UnityEngine;

// Lets a legacy particle emitter emit for a set time after Play, then stops it.
public class ParticleEmitterLifeTime : MonoBehaviour
{
	public bool playOnAwake = true;
	[SerializeField]
	private float m_lifeTime = 1.0f;

	private ParticleEmitter m_emitter;
	private bool m_playing = false;
	private float m_startTime;

	public bool isPlaying
	{
		get { return m_playing; }
	}

	void Awake()
	{
		m_emitter = GetComponent<ParticleEmitter>();
		if (playOnAwake)
			Play();
		else if (m_emitter != null)
			m_emitter.emit = false;
	}

	public void Play()
	{
		if (m_emitter != null)
			m_emitter.emit = true;
		m_playing = true;
		m_startTime = Time.time;
	}

	public void Stop()
	{
		if (m_emitter != null)
			m_emitter.emit = false;
		m_playing = false;
	}

	void Update()
	{
		// Time.time is scaled time, so a timeScale of 0 holds off the stop.
		if (m_playing && Time.time - m_startTime >= m_lifeTime)
			Stop();
	}
}
