/*
 * Dashes a monster straight forward a fixed distance during a frame window of its animation and
 * affects targets found inside its skill bound. RunSkill queues the skill again once per animation
 * event, plays the animation and clears the move flag through RunTransform. When the affect visual
 * effect starts, CheckStartMove sends the path agent to a point ahead at a speed derived from the
 * frame window, once per run. Ending or cancelling the skill stops the path agent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class MobDashSkill : MobBaseSkill
{
	#region SerializeField Attribute
	[SerializeField]protected float m_movementDistance = 4; // 이동 거리
	[SerializeField]protected int m_moveStartFrame; // 이동 시작 프레임.
	[SerializeField]protected int m_moveEndFrame; // 이동 종료 프레임.
	[SerializeField]protected int m_hitCount = 1; // 대미지 타격 횟수.
	#endregion SerializeField Attribute

	#region Normal Attribute
	protected int m_curHitCount = 0; // 현재 대미지 횟수.
	protected float m_moveSpeed = 1;

	private bool m_onMoving = false;
	#endregion Normal Attribute

	#region Proerpty
	/// <summary>
	/// Length of the move window in animation frames, e.g. start 10 and end 25 give 15.
	/// </summary>
	protected float moveFrameCount
	{
		get
		{
			return m_moveEndFrame - m_moveStartFrame;
		}
	}
	#endregion Property
	
	public override float RunSkill()
	{
		m_running = true;

		m_ownerChar.m_combatAgent.ClearSkillQue();

		// 습득한 이벤트 횟수
		int skillEventCount = m_aniEventConnector.GetSkillAniEventCount(aniID);

		// 습득한 이벤트 횟수가 1이상이면...
		if(0 < skillEventCount)
		{
			// Capped at 100 pushes; with the postfix decrement below, a count of 3 pushes exactly
			// three times.
			if(100 < skillEventCount)
				skillEventCount = 100; // 최대 100번만 밀어 넣을 수 있다.

			// 추가할 횟수가 1이상이면.. 반복한다.
			while(0 < skillEventCount--)
			{
				m_ownerChar.m_combatAgent.PushSkillQue(this); // 다시 추가.
			}
		}

		ownerChar.actorCtrler.aniStateController.RunAni(aniID);

		RunTransform();
		CheckAndSkipAttack();
		
		return coolTime;
	}

	protected override void RunTransform()
	{
		base.RunTransform();
		m_onMoving = false;
	}

	public override void GetAffectTarget(BaseCombatAgent skillOwner, ref HashSet<BaseCombatAgent> targetList)
	{
		CombatManager.GetTargetListUserFriendly(skillOwner, ref targetList, m_skillBound);
	}

	protected override Vector3 OnAffectStartVisualEffect()
	{
		CheckStartMove();

		return base.OnAffectStartVisualEffect();
	}

	#region Event
	protected override void OnHitAffectSoundEffect(BaseCombatAgent target, int damage)
	{
		// Every hit plays the skill's sound, whatever the target or damage.
		RunSoundFx();
	}
	#endregion

	protected virtual void CheckStartMove()
	{
		// Guard so the dash starts only once until RunTransform clears the flag on the next run.
		if(m_onMoving) return;

		// Turning off auto-rotation in the attack state keeps the owner facing the dash direction
		// while it moves.
		ActorFSMState state = ownerChar.GetComponent<ActorFSMAgent>().GetCurState();

		if(ActorStateID.ATTACK == state.ID)
		{
			((CombatState)state).autoRotate = false;
		}

		Ray ray = new Ray(m_ownerChar.transform.position, m_ownerChar.transform.forward);

		Vector3 movePos = ray.GetPoint(m_movementDistance);

		IPathAgent pathAgent = ownerChar.GetComponent<IPathAgent>();
		pathAgent.MoveToPoint(movePos, 0);

		// Frames are converted at 30 per second: a 15-frame window lasts 0.5 s, so a 4-unit dash
		// sets the speed to 8 units per second for that time.
		float moveFrameTime = moveFrameCount / 30f;
		m_moveSpeed = m_movementDistance / moveFrameTime;
		pathAgent.SetTempSpeed(m_moveSpeed, moveFrameTime);

		m_onMoving = true;
	}

	public override void OnSkillEnd()
	{
		base.OnSkillEnd();

		IPathAgent pathAgent = ownerChar.pathAgent;
		pathAgent.StopPath();
		((NavPathAgent)pathAgent).collideChar = false;
	}

	public override bool CancelSkill(bool skillPop = true)
	{
		// The path agent is stopped only when the base cancel succeeds.
		if(false == base.CancelSkill(skillPop)) return false;

		IPathAgent pathAgent = ownerChar.pathAgent;
		pathAgent.StopPath();

		return true;
	}
}
