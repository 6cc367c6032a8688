/*
 * An area skill that spins around the caster while driving it forward. RunSkill queues itself once
 * per animation event, then plays the animation, moves the caster, plays sound and runs the
 * attack-skip check, returning the cool time. Hits also knock the target back. Ending or
 * cancelling the skill stops the path movement.
 */
using UnityEngine;

/// <summary>
/// 광역 스킬
/// 지점이 아닌, 시전자의 위치를 중심으로 Cylinder Area 에 있는 모든 것들을 대상으로 한다.
/// </summary>
[AddComponentMenu("Scripts/Animus/Skill/Wheelwind Skill")]
public class WheelwindSkill : CylinderAreaSkill
{
	[SerializeField]
	private float m_movementDistance = 3.2f;
	
	/// <summary>
	/// 광역 스킬의 효과 지점을 반환합니다.
	/// 현재 시전자의 중심이 된다.
	/// </summary>
	public override Vector3 GetEffectPoint()
	{
		Vector3 effectPoint = m_ownerChar.m_SelfTransform.position;
		return effectPoint;
	}
	
	public override float RunSkill() {
		m_running = true;
		// The queue is cleared first so it holds only this skill's repeats. For example, 5
		// animation events queue it 5 times, while 250 queue it 100 times.
		m_ownerChar.m_combatAgent.ClearSkillQue();
		int repeatCount = m_aniEventConnector.GetSkillAniEventCount(aniID);
		if (repeatCount > 0) {
			if (repeatCount > 100) {
				repeatCount = 100;
			}
			
			while (repeatCount-- > 0) {
				m_ownerChar.m_combatAgent.PushSkillQue(this);
			}
		}
		m_ownerChar.actorCtrler.aniStateController.RunAni(aniID);
		RunTransform();
		RunSoundFx();
		
		CheckAndSkipAttack();
		
		return coolTime;
	}
	
	protected override void RunTransform() {
		ActorFSMState curState = ownerChar.fsmAgent.GetCurState();
		// While the owner is casting, the state's auto rotation is switched off before the forward
		// move is computed.
		if(curState.ID == ActorStateID.CASTING){
			(curState as CombatState).autoRotate = false;
		}
		
		float charRadius = ownerChar.actorCollider.GetRadius();
		
		int layerMask = SystemManager.Instance.navAgentMgr.GetLayerMask(ownerChar.Job);
		// The destination lies m_movementDistance along the current facing. It is tested with a
		// capsule cast of the character's radius against the navigation layer mask for the
		// character's job.
		Vector3 new_position = SystemUtil.IntersectForMove(ownerChar.transform.position, 
										ownerChar.transform.forward, 
										m_movementDistance, charRadius, Physics_CastType.CapsuleCast,
										true, layerMask);
		IPathAgent pthAgt = m_ownerChar.pathAgent;
		pthAgt.MoveToPoint(new_position);
	}
	
	protected override void ApplyHit (BaseCombatAgent target, int damage) {
		// A null target receives neither damage nor knockback.
		if (target) {
			base.ApplyHit (target, damage);
			ApplyKnockback(target, damage);
		}
	}
	
	public override void OnSkillEnd ()
	{
		base.OnSkillEnd ();
		IPathAgent pthAgt = ownerChar.pathAgent;
		// The path agent must be a NavPathAgent here, because character collision is switched off
		// through that cast.
		pthAgt.StopPath();
		(pthAgt as NavPathAgent).collideChar = false;
	}
	
	public override bool CancelSkill(bool skillPop = true)
	{
		// If the base refuses to cancel, the movement continues and false is returned.
		if (!base.CancelSkill(skillPop))
			return false;
		IPathAgent pthAgt = ownerChar.pathAgent;
		pthAgt.StopPath();
		return true;
	}
}
