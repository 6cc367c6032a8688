/*
 * Wraps one Animation component, set in the inspector or through aniHandle. Play and cross-fade
 * start a state by its name and remember it as the current one. Pausing keeps the speeds in a
 * dictionary until resume, and Init forgets both.
 */
using System.Collections.Generic;
using UnityEngine;

// Plays, cross-fades and pauses the states of a character's Animation component.
[System.Serializable]
public class AnimationHandler
{
	[SerializeField]
	private Animation m_aniHandle;
	private AnimationState m_currentState;
	private Dictionary<AnimationState, float> m_pausedSpeeds = new Dictionary<AnimationState, float>();

	public Animation aniHandle
	{
		get { return m_aniHandle; }
		set { m_aniHandle = value; }
	}

	public bool isPlaying
	{
		get { return m_aniHandle != null && m_aniHandle.isPlaying; }
	}

	public AnimationState currentState
	{
		get { return m_currentState; }
	}

	public void Init()
	{
		m_currentState = null;
		m_pausedSpeeds.Clear();
	}

	public void PlayAnimation(AnimationState state)
	{
		if (state == null)
			return;
		// aniHandle must be set first; only isPlaying and PauseAniAll check it for null.
		m_aniHandle.Play(state.name);
		m_currentState = state;
	}

	public void CrossfadeAnimation(AnimationState state, float fadeTime)
	{
		if (state == null)
			return;
		m_aniHandle.CrossFade(state.name, fadeTime);
		m_currentState = state;
	}

	public void StopAnimation()
	{
		m_aniHandle.Stop();
	}

	// Pausing keeps each state's speed and sets it to 0; resuming gives the kept speeds back.
	public void PauseAniAll(bool pause)
	{
		if (m_aniHandle == null)
			return;
		if (pause)
		{
			foreach (AnimationState state in m_aniHandle)
			{
				// Pausing twice skips states already kept, so a speed of 1.5 comes back as 1.5 on
				// resume and not as the 0 set by the first pause.
				if (m_pausedSpeeds.ContainsKey(state))
					continue;
				m_pausedSpeeds.Add(state, state.speed);
				state.speed = 0.0f;
			}
		}
		else
		{
			foreach (KeyValuePair<AnimationState, float> pair in m_pausedSpeeds)
				pair.Key.speed = pair.Value;
			m_pausedSpeeds.Clear();
		}
	}
}
