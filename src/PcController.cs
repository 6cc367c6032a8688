/*
 * Runs the per-frame pipeline for player characters. It updates the chain and then the state.
 * After that, on a state-entry frame, it plays the weapon effect, the swing sound and the
 * last-attack shout. The flag is cleared last. LookUpdate is called with false here, so it never
 * turns the character. Only callers that pass true, as UserController does, aim at a target.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// User와 셀러의 PC컨트롤 공통 로직
/// </summary>
public class PcController : StepWalkedActorController
{	
	/// <summary>
	/// Reused for each target query, and cleared before every query.
	/// </summary>
	private HashSet<BaseCombatAgent> targetList_look = new HashSet<BaseCombatAgent>();
	
	protected override void UpdateControll()
	{
		if (m_aniStateController.aniHandler == null)
		{
			return;
		}

		aniChainManager.UpdateChain(true);

		m_aniStateController.UpdateState();
		
		UpdateWeaponEffect();
		UpdateAttackSwing();
		
		LookUpdate(false);

		PlayAniSound();
		
		m_aniStateController.nextProcState = false;;
	}

	protected void PlayAniSound()
	{
		if (m_aniStateController.nextProcState == false)
		{
			return;
		}
		
		switch (m_aniStateController.curstate)
		{
		case CHAR_ANI_INDEX.ATTACK_03:
		case CHAR_ANI_INDEX.RA_SKILL_PAINSHOT:
			// A PC controlled by the user is cast to PcInfo, so such characters must be PcInfo.
			if (m_charInfo.isContolledByUser == false)//셀러는 셀러측 텎비뷰에서 해줘야 한다.
			{
				return;
			}
			
			((PcInfo)m_charInfo).PlayLastAttackShout();
			break;
		default:
			break;
		}
	}

	protected void UpdateWeaponEffect()
	{
		if (m_aniStateController.nextProcState == false)
		{
			return;
		}
		
		// Attack states 00 to 03 map to weapon effect indices 0 to 3.
		switch (m_aniStateController.curstate)
		{
		case CHAR_ANI_INDEX.ATTACK_00:
			m_charInfo.GetWeapon(0).PlayEffect(m_charInfo,0);
			break;
		case CHAR_ANI_INDEX.ATTACK_01:
			m_charInfo.GetWeapon(0).PlayEffect(m_charInfo,1);
			break;
		case CHAR_ANI_INDEX.ATTACK_02:
			m_charInfo.GetWeapon(0).PlayEffect(m_charInfo,2);
			break;
		case CHAR_ANI_INDEX.ATTACK_03:
			m_charInfo.GetWeapon(0).PlayEffect(m_charInfo,3);
			break;
		}
	}

	/// <summary>
	/// Faces the first target the weapon reports. Because a HashSet has no defined order, with
	/// several targets any one of them may be chosen.
	/// </summary>
	protected void LookUpdate(bool isInput)
	{
		if (m_charInfo && m_charInfo.alive && isInput)
		{
			targetList_look.Clear();
			
			m_charInfo.GetWeapon(0).GetTargetOne(m_charInfo.charIdentity, targetList_look);
			
			if (targetList_look.Count != 0)
			{
				HashSet<BaseCombatAgent>.Enumerator enumerator = targetList_look.GetEnumerator();
				enumerator.MoveNext();
				BaseCombatAgent agent = enumerator.Current;
				
				m_charInfo.Look(agent.m_CharInfo.actorCollider.GetLookPos(m_charInfo.transform));
            }
		}
	}
	
	private void UpdateAttackMove()
	{
		if (m_aniStateController.IsAttacking() == true)
		{
			Vector3 character_dir = m_thisTransform.forward.normalized;
			character_dir.y = 0;
			CharStepMove(character_dir, true);
		}
	}
	
	/// <summary>
	/// Moves through m_charInfo.Move rather than the capsule move in StepWalkedActorController.
	/// </summary>
	protected override void CharMove (Vector3 delta)
	{
		// 이동값이 0.4m/s보다 작다면, 캐릭터 미끄러짐 방지를 위해 값을 없앤다.
		if (aniStateController.IsAttacking() == true && delta.magnitude < 0.0065f * Time.timeScale)
		{
			delta = Vector3.zero;
		}
		
		m_charInfo.Move(delta, true);
	}
}
