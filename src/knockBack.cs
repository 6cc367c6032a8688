/*
 * Knockback component added to a character that has been hit. The static Affect methods build a
 * flat push vector from the attacker, then either restart an existing knockback or attach a new
 * one. While the knockback is active, control is disabled, auto-attack is off, and a damaged
 * message goes to the FSM state. Two iTween value tweens run at once: one lifts the animation
 * transform up and back down, and the other moves the character along the push and snaps it to the
 * nav mesh. When the move tween completes, control is restored and the component destroys itself.
 */
using UnityEngine;

public class knockback : MonoBehaviour 
{
	private BaseCharInfo m_charInfo = null;

	private float	m_lastForceTimeRate;
	private float	m_distance;
	
	private Vector3 m_forceDirection = Vector3.zero;

	private Animation m_ownerAnim;
	private float m_lobHeight;
	private float m_lobTime;

	private float m_downAddHeight = 0;
	/// <summary>
	/// Replaced in AttachForce by the nav layer mask for the character's job.
	/// </summary>
	private int m_navlayerMask = 65535;

	/// <summary>
	/// Damage is clamped to a push distance between 3 and 5: damage 1 gives 3, damage 4 gives 4,
	/// and damage 12 gives 5. The lob height is 0.2 and the lob time is 0.3.
	/// </summary>
	public static void Affect(BaseCombatAgent target, int damage, bool ownerDirectionMode, BaseCharInfo attacker) 
	{
		float forceValue = damage;

		if( forceValue < 3 )
		{
			forceValue = 3;
		}
		else if( forceValue > 5 )
		{
			forceValue = 5;
		}

		Vector3 forceDir = Vector3.zero;
		if( ownerDirectionMode ) 
		{
			forceDir = attacker.transform.forward;
		}
		else 
		{
			forceDir = target.transform.position - attacker.transform.position;
		}

		// The direction is flattened to the ground plane before scaling, so the push is horizontal
		// with length forceValue. If attacker and target stand at the same position, the direction
		// is zero.
		forceDir.y = 0;
		forceDir = forceDir.normalized * forceValue;

		knockback scp = target.GetComponent<knockback>();
		
		if( scp != null ) 
		{		
			scp.ResetForce(forceDir, 0.2f, 0.3f);
		}	
		else 
		{				
			scp = target.gameObject.AddComponent<knockback>();	
			scp.AttachForce(target.m_CharInfo, forceDir, 0.2f, 0.3f);
		}
	}
#region --Static Methods--
	/// <summary>
	/// Same as the damage-based overload, but the push distance and lob time are given directly
	/// with no clamping.
	/// </summary>
	public static void Affect(BaseCombatAgent target, float forceValue, float forceTime, bool ownerDirectionMode, BaseCharInfo attacker) 
	{
		Vector3 forceDir = Vector3.zero;
		if( ownerDirectionMode ) 
		{
			forceDir = attacker.transform.forward;
		}
		else 
		{
			forceDir = target.transform.position - attacker.transform.position;
		}

		forceDir.y = 0;
		forceDir = forceDir.normalized * forceValue;

		knockback scp = target.GetComponent<knockback>();
		
		if( scp != null ) 
		{		
			scp.ResetForce(forceDir, 0.2f, forceTime);
		}	
		else 
		{				
			scp = target.gameObject.AddComponent<knockback>();	
			scp.AttachForce(target.m_CharInfo, forceDir, 0.2f, forceTime);
		}
	}
#endregion

	public void AttachForce(BaseCharInfo charInfo, Vector3 force, float height, float lobTime) 
	{
		m_charInfo = charInfo;

		// The user's character loses input for lobTime. Other characters have their FSM agent
		// disabled, and OnEndKnockback re-enables it.
		if( m_charInfo == SystemManager.Instance.userInfo.user )
		{
			SystemManager.Instance.DoPcControlDisable( lobTime );
		}
		else
		{
			m_charInfo.fsmAgent.enabled = false;
		}
		
		m_navlayerMask = SystemManager.Instance.navAgentMgr.GetLayerMask( charInfo.Job );
		// autoAttack set to false marks an active knockback, which ResetForce checks.
		m_charInfo.fsmAgent.autoAttack = false;	
		
		m_ownerAnim = m_charInfo.actorCtrler.aniStateController.aniHandler.aniHandle;
		BaseGameMsg msg = new BaseGameMsg( GameMsgType.MSG_DAMAGED );
		msg.m_target = null;

		if( m_charInfo.fsmAgent )
		{
			m_charInfo.fsmAgent.GetCurState().Push( msg );
		}
		
		m_forceDirection = force.normalized;
		m_forceDirection.y = 0;
		m_distance = force.magnitude;
		
		m_lobHeight = height;
		
		m_lobTime = lobTime;

		float radius = m_charInfo.actorCollider.GetRadius();	

		Vector3 closestPoint = SystemUtil.IntersectForMove(m_charInfo.transform.position, m_forceDirection, force.magnitude, radius, Physics_CastType.CapsuleCast, true,
                    SystemManager.Instance.navAgentMgr.GetLayerMask(charInfo.Job));

		// The travel distance becomes the gap between the current position and the point
		// IntersectForMove returns, so the planned move stops there.
		m_distance = Vector3.Distance(closestPoint, m_charInfo.transform.position);
		
		// The height tween runs for half the lob time, then EndJumpUp runs the descent for the
		// other half. Meanwhile the movement tween runs from 0 to 1 over the full lob time.
		iTween.ValueTo(m_ownerAnim.transform.gameObject, iTween.Hash(
									"from"		, 0f 
								, "to"			, m_lobHeight
								, "time"		, m_lobTime / 2
								, "easetype"	, iTween.EaseType.IOSpline
								, "onupdate"	, "JumpUpProccessing"
								, "onComplete"	, "EndJumpUp"
        					));
        					
		iTween.ValueTo(base.gameObject, iTween.Hash(
									"from"		, 0f 
								, "to"			, 1f
								, "time"		, m_lobTime
								, "easetype"	, iTween.EaseType.EaseOutSine
								, "onupdate"	, "OnMoving"
								, "onComplete"	, "OnEndKnockback"
        					));
		
	}
	
	protected virtual void EndJumpUp()
	{
		
		iTween.ValueTo(m_ownerAnim.transform.gameObject, iTween.Hash(
									"from"		, m_lobHeight 
								, "to"			, m_downAddHeight
								, "time"		, m_lobTime / 2
								, "easetype"	, iTween.EaseType.EaseInSine
								, "onupdate"	, "JumpDownProccessing"
        					));	
	}

	protected virtual void JumpUpProccessing(float p)
	{	
	
		Vector3 heightOffset = Vector3.zero;
		heightOffset.y = p;
		
		m_ownerAnim.transform.localPosition = heightOffset;
	}
	
	protected virtual void JumpDownProccessing(float p)
	{
		Vector3 heightOffset = Vector3.zero;
		heightOffset.y = p;
		
		m_ownerAnim.transform.localPosition = heightOffset;
		
	}
	
	public void ResetForce(Vector3 force, float height, float lobTime)
	{
		// While a knockback is active (autoAttack is false), a new push is ignored, so hits during
		// flight do not stack.
		if( m_charInfo && m_charInfo.fsmAgent.autoAttack == false )
		{
			return;
		}
		
		iTween.Stop(gameObject,  true);
		AttachForce(m_charInfo, force, height, lobTime);
	}
	
	protected virtual void OnMoving(float p) 
	{
		// Each update moves by the progress since the previous update times the distance. For
		// example, going from 0.3 to 0.5 with distance 4 moves 0.8 units.
		float t = p - m_lastForceTimeRate;
		Vector3 translate = t * m_distance * m_forceDirection;

		if( m_charInfo.actorCollider.isValidCharCtrler )
		{	
			m_charInfo.actorCollider.Move( translate );
		
			NavMeshHit navHit;
			navHit = new NavMeshHit();

			// After each move, the position snaps to the nearest nav mesh point within 1000 units
			// on the job's layers.
			if( NavMesh.SamplePosition(m_charInfo.transform.position, out navHit, 1000, m_navlayerMask) ) 
			{
				m_charInfo.transform.position = navHit.position;
			}
		}
		m_lastForceTimeRate = p;
	}

	protected void OnEndKnockback()
	{
		iTween.Stop(gameObject,  true);

		// Restores what AttachForce disabled. The user's FSM agent was never disabled, so it is
		// left as it is.
		m_charInfo.fsmAgent.autoAttack = true;

		if( m_charInfo != SystemManager.Instance.userInfo.user )
		{
			m_charInfo.fsmAgent.enabled = true;
		}
		
		// Resets the lift offset in case the descent tween has not finished.
		m_charInfo.actorCtrler.aniStateController.aniHandler.aniHandle.transform.localPosition = Vector3.zero;
		
		Destroy(this);
	}
}
