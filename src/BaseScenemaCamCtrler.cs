/*
 * Tweens one float linearly with iTween and, once it reaches the target, calls a registered end
 * callback after a real-time delay. SlideTo starts the tween and arms the callback, iTween feeds
 * each value to SlidePercentage, which starts the delay clock, and Update fires DoCB once the
 * delay has passed.
 */
using UnityEngine;

public class BaseScenemaCamCtrler : MonoBehaviour
{
// member
	[SerializeField] float		m_percentage = 0.0f;

	private bool				m_needCB = false;
	private ScenemaControllEndCB m_endCB = null;
	private float				m_destPosition = 0.0f;
	private float				m_afterCB_Delay = 0.0f;
	private float				m_afterCB_Start = 0.0f;
	
public	float					percentage	{ get{ return m_percentage; } }

public	void					SlideTo( float fromPosion, float toPosition, float runningTime, float afterCB_Delay )
{
	m_percentage = fromPosion;

	iTween.Stop( gameObject );
	// "onupdate" makes iTween send each interpolated value to SlidePercentage on this GameObject.
	// The Stop call before it cancels tweens already running on this object, so a new slide
	// replaces an old one.
	iTween.ValueTo( gameObject, iTween.Hash( "from", fromPosion, "to", toPosition, "time", runningTime, "easetype", iTween.EaseType.linear, "onupdate", "SlidePercentage") );

	m_needCB = true;
	m_destPosition = toPosition;
	m_afterCB_Delay = afterCB_Delay;
	m_afterCB_Start = 0.0f;
}

void					SlidePercentage( float p )
{
	m_percentage = p;

	// The clock starts only on an exact match with the destination, and only if a callback is
	// registered by then. m_afterCB_Start == 0 doubles as "not started", so later updates don't
	// restart it.
	if( m_needCB &&
		m_endCB != null &&
		m_percentage == m_destPosition &&
		m_afterCB_Start == 0.0f )
	{
		m_afterCB_Start = Time.realtimeSinceStartup;
	}
}

void					Update()
{
	if( m_afterCB_Start == 0.0f )
		return;

	float currTime = Time.realtimeSinceStartup;
	// realtimeSinceStartup ignores Time.timeScale, so the delay runs out even while the game is
	// paused.
	if( currTime - m_afterCB_Start > m_afterCB_Delay )
		DoCB();
}

void					DoCB()
{
	// Clearing the flag and the start time before invoking makes the callback fire once per slide.
	m_needCB = false;
	m_afterCB_Start = 0.0f;

	if( m_endCB != null )
		m_endCB( m_destPosition );
}

public	void			RegistCB( ScenemaControllEndCB endCB )
{
	if(endCB == null)
		DebugUtil.Error("BaseScenemaCamCtrler:RegistCB endCB = " + endCB);

	m_endCB = endCB;
}
}
