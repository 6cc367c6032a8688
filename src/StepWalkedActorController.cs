/*
 * Adds step-based movement to ActorController, and passes the StepWalk to the state controller.
 */
using UnityEngine;

/// <summary>
/// 캐릭터의 움직임을 총괄하여 조정하는 Cmpnt
/// </summary>
public class StepWalkedActorController : ActorController
{	
	[SerializeField]
	private bool m_charCollide = false;
	
	protected Transform m_thisTransform = null;
    [SerializeField]
	protected StepWalk m_stepWalk = new StepWalk();
	
	public override void Init (ActorFSMAgent fsmAgent)
	{
        // Cached before base.Init, so it is set before the actor is activated and updated.
        m_thisTransform = transform;
		base.Init (fsmAgent);
	}
	
	protected override void StateControllerInit()
	{
        m_aniStateController.Init(m_aniHandler, aniChainManager, m_stepWalk);
    }	
	
	/// <summary>
	/// Ignores a move with no x or z part. With deltaType true only the direction check matters,
	/// and the distance comes from the step walker along forward. Otherwise it moves by move times
	/// frame time times the animation state speed.
	/// </summary>
	public void CharStepMove(Vector3 move, bool deltaType)
	{
		if (move.x == 0 && move.z == 0)
		{
			return;
		}
		else if (move.magnitude == 0)
		{
			return;
		}
		
		Vector3 moveDelta = Vector3.zero;

		// 애니메이션 재생에 필요한 큐를 만들어준다.
		if (deltaType)
		{
			m_stepWalk.UpdateDelta(m_aniStateController.aniHandler.aniHandle, m_thisTransform, m_thisTransform.forward);
			moveDelta = m_stepWalk.delta;
		}
		else
		{
			moveDelta = move * Time.deltaTime * m_aniStateController.aniHandler.currentState.speed;
		}
		
		CharMove(moveDelta);
	}

	protected virtual void CharMove(Vector3 delta)
	{
		// Nothing moves unless the actor collider has a valid character controller.
		if (m_charInfo.actorCollider.isValidCharCtrler == true)
		{
			m_charInfo.MoveCapsule(delta, m_charCollide);
		}
	}
	
	public void OnFootStep()
	{
		m_stepWalk.ChangeFoot();
	}
}
