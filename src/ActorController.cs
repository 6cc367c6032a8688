/*
 * Drives a character's per-frame animation and attack feedback on top of BaseActorController.
 * Activate switches the animation component, the skinned renderer and this component together, and
 * Init always leaves the actor active. Each frame the chain manager is updated before the state
 * controller, and then the attack swing sound is played. The nextProcState flag is cleared last,
 * so anything that reacts to it sees it for one frame only.
 */
using UnityEngine;
using System;

/// <summary>
/// 캐릭터의 움직임을 총괄하여 조정하는 Cmpnt
/// Pc의 Floating그림자도 담당한다.
/// </summary>
public class ActorController : BaseActorController
{	
	[SerializeField]
	protected BaseCharInfo m_charInfo = null;
	
	public bool			m_active = true;

	/// <summary>
	/// Searches the children on every access and caches nothing, unlike charRenderer.
	/// </summary>
	public SimpleShadow	simpleShadow
	{
		get
		{
			return GetComponentInChildren<SimpleShadow>();
		}
	}

	public void Activate(bool active = true)
	{
		// Returns at once when the state is already the requested one, so repeated calls do
		// nothing.
		if (m_active != active)
		{
			m_active = active;

			//  주의: Floating 그림자를 끄지는 않는다.
			aniStateController.aniHandler.aniHandle.enabled = active;
			
			if (charRenderer)
			{
				charRenderer.enabled = active;
			}
			
			// Disabling the component stops Update, and with it UpdateControll, until the actor is
			// activated again.
			enabled = active;
		}
	}
	
	public override void Init (ActorFSMAgent fsmAgent)
	{
		base.Init (fsmAgent);
		
		Activate(true);
	}
	
	public virtual void AniChainManagerInit(ActorFSMAgent fsmAgent)
	{
		aniChainManager.Init(m_aniStateController, fsmAgent);
	}
	
	#region Inherited Method from BaseActorController
	protected override void UpdateControll()
	{
		if (m_aniStateController.aniHandler == null)
		{
			return;
		}
		
		aniChainManager.UpdateChain(true);
		
		m_aniStateController.UpdateState();
		
		UpdateAttackSwing();
		
		m_aniStateController.nextProcState = false;;
	}
	#endregion

	/// <summary>
	/// Plays the weapon-0 action sound once, on the frame a listed attack or skill state is
	/// entered. It does nothing without char info.
	/// </summary>
	protected virtual void UpdateAttackSwing()
	{
		if (m_aniStateController.nextProcState == false)
		{
			return;
		}

		if (m_charInfo == null)
		{
			return;
		}
		
		switch (m_aniStateController.curstate)
		{
		case CHAR_ANI_INDEX.ATTACK_00:
		case CHAR_ANI_INDEX.ATTACK_01:
		case CHAR_ANI_INDEX.ATTACK_02:
		case CHAR_ANI_INDEX.ATTACK_03:
		case CHAR_ANI_INDEX.JA_SKILL_HARDBATTER:
		case CHAR_ANI_INDEX.JA_SKILL_POWERSWING:
		case CHAR_ANI_INDEX.JA_SKILL_RUSHDOWN:
		case CHAR_ANI_INDEX.RA_SKILL_THUNDERATTACK:
		case CHAR_ANI_INDEX.RA_SKILL_SKYPIERCE:
		case CHAR_ANI_INDEX.RA_SKILL_PAINSHOT:
			m_charInfo.GetWeapon(0).PlaySound(WeaponSoundType.Action, m_charInfo.transform.position);
			break;
		}
	}
	
	/// <summary>
	/// Stops the clip and updates the chain with false before the state update, so the state can
	/// change with the play check bypassed.
	/// </summary>
	public void PlayDieAniImmediate()
	{
		m_aniHandler.StopAnimation();//즉시멈추고
		aniChainManager.UpdateChain(false);

		m_aniStateController.passPlaingCheck = true;//플레이채크장치 오프
		
		m_aniStateController.UpdateState();//체인업데이트
	}
}
