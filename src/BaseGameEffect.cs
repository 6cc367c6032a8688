/*
 * Base component for timed game effects. Init records a start time and registers the effect with a
 * GameEffectManager. Each Update that is not paused checks whether the duration has passed: if it
 * has, the effect asks the manager to remove it, and if not, it runs the subclass's UpdateEffect.
 * Time spent paused, which GamePause accumulates, is left out of the elapsed time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseGameEffect : MonoBehaviour
{
	[SerializeField]
	internal float m_remainTime;

	protected float m_startTime;
	[SerializeField]
    protected float m_effectTime = 3.0f;

	private bool m_paused = false;
	private float m_pauseStartTime;
	private float m_pausedTime = 0;

	protected GameEffectManager m_gameEffectManager;

	protected List<GameEffectType> m_types = new List<GameEffectType>();
	
	public float effectTime {
		set {
			m_effectTime = value;
	
			m_remainTime = m_effectTime;
		}
	}
	
	private float pausedTime {
		get {
			return m_pausedTime;
		}
	}
	
	public List<GameEffectType> types {
		get {
			return m_types;
		}
	}

	public virtual void Init(GameEffectManager gameEffectManager)
	{
		m_startTime = Time.time;
		m_remainTime = m_effectTime;

		m_gameEffectManager = gameEffectManager;
		m_gameEffectManager.AddEffect(this); // 추가.
		m_paused = SystemManager.Instance.sceneMain.pause;
		if( m_paused )
			m_pauseStartTime = m_startTime;
	}

	public virtual void ResetTime() {
		m_startTime = Time.time;
		m_remainTime = m_effectTime;
	}

	private void Update() {
		if( m_paused )
			return ;
		
		UpdateGameEffect();
	}
	
	public bool isLifeEnd()
	{
		// Example: start at 10, 2 seconds paused in total and now 14 gives an elapsed time of 2;
		// with a 3-second duration, 1 second remains.
		float elapsedTime = Time.time - (m_startTime + pausedTime);

		m_remainTime = m_effectTime - elapsedTime;

		if( elapsedTime > m_effectTime ) // 지속 시간이 끝난 상황.
			return true;

		return false;
	}

	public virtual void UpdateGameEffect()
	{
		if( isLifeEnd() )
		{
			m_gameEffectManager.RemoveEffect(this);
		} else
			UpdateEffect();
	}
	
	public void UpdateGE()
	{
		UpdateEffect();
	}
	
	public virtual void ReleaseEffect()
	{
		Destroy(this);
	}

	protected virtual void UpdateEffect()
	{
		
	}
	
	public virtual void GamePause()
	{
		// This flips the pause state rather than setting it, so calls must alternate in step with
		// the scene's pause state.
		m_paused = !m_paused;
		if( m_paused )
		{
			m_pauseStartTime = Time.time;
		} else
		{
			m_pausedTime += Time.time - m_pauseStartTime;
		}
	}
}
