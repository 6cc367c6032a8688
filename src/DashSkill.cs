/*
 * Dashes the owner forward a fixed distance. The owner moves along its path to a point ahead, with
 * a temporary speed boost that lasts as long as the skill animation. The path stops when the skill
 * ends or is cancelled. Targets are collected through the skill bound.
 */
using UnityEngine;
using System.Collections.Generic;

public class DashSkill : BaseSkill
{
	[SerializeField]
	float m_dashRange = 5.0f;
	
	protected override void RunTransform()
    {
		ActorFSMState state = m_ownerChar.fsmAgent.GetCurState();
		// Turns off automatic rotation during combat so that facing a target does not bend the
		// dash.
		if (state.ID == ActorStateID.COMBAT)
		{
			(state as CombatState).autoRotate = false;
		}
		
		Vector3 dashPos =  GetDashPos();
		
        IPathAgent pathAgent = m_ownerChar.pathAgent;
        pathAgent.MoveToPoint(dashPos);

        float dashTime = m_ownerChar.actorCtrler.aniStateController.GetAniLength(aniID);
        // Five times the default speed, held for the length of the skill animation.
        pathAgent.SetTempSpeed(pathAgent.GetDefaultSpeed() * 5.0f, dashTime);
    }
	
	public override void RunAniEffect()
	{
		Vector3 pos = GetEffectPoint();
        Quaternion rotate = GetEffectRotate();
        AniEffect.Generate(pos, rotate, m_aniEffectPaths[0]);// 사용자가 대쉬할 때의 scale을 반영하기 위해 useScale을 false로 한다.
	}
	
	public override void RunComlexEffect()
	{
		Vector3 pos = GetEffectPoint();
        Quaternion rotate = GetEffectRotate();
        ComplexEffect.Generate(pos, rotate, m_aniEffectPaths[0]);// 사용자가 대쉬할 때의 scale을 반영하기 위해 useScale을 false로 한다.
	}
	
	Vector3 GetDashPos()
	{
		Vector3 dashPos = Vector3.zero;
		
		float distanceMove = m_dashRange;


        // A straight point m_dashRange ahead of the current facing. It is not checked against
        // obstacles here and is handed to the path agent as is.
        dashPos = new Ray(m_ownerChar.transform.position, m_ownerChar.transform.forward).GetPoint(distanceMove);
		
		return dashPos;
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
        if ( base.CancelSkill(skillPop) == false ) 
        {
            return false;
        }
        // Stops movement only if the base class accepted the cancel.
        IPathAgent pathAgent = ownerChar.pathAgent;
        pathAgent.StopPath();
        return true;
    }

	public override void GetTarget (BaseCombatAgent skillOwner, HashSet<BaseCombatAgent> targetList)
	{
		CombatManager.GetAttackableListForAttack(skillOwner.m_CharInfo, m_skillBound, targetList);
	}
}
