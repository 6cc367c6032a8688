/*
 * Combat state for mobs. Each Action faces the target when no skill animation runs and the skill
 * queue is empty. It then runs the combat update and, if that returns false and no skill animation
 * is running, the animation update. Move and action messages leave combat at once, and an arrive
 * message carrying a new target switches to it and skips toward the next attack.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MobCombatState : NpcCombatState
{
	//フィールド
	[SerializeField]
	private AnimationStateController		m_aniStateController;		//アニメーション状態管理クラス

	private AnimationStateController aniStateController
	{
		get
		{
			// Cached on first use, once the owner character exists.
			if( m_aniStateController == null && m_ownerAgent.ownerChar )
			{
				m_aniStateController = m_ownerAgent.ownerChar.actorCtrler.aniStateController;
			}
			
			return m_aniStateController;
		}
	}
	
	//メソッド
    protected override void HandleMove(BaseGameMsg msg)
    {
		DoTransition( ActorTransition.OnMove, msg );//他の敵を切る
    }

	protected override void HandleAction(BaseGameMsg msg)
	{
		DoTransition( ActorTransition.OnAction, msg );//他の敵を切る
	}

	protected override void HandleArrive( BaseGameMsg msg )
	{
		// Any exception in the target switch is caught and only logged as a warning.
		try
		{
			// ターゲットロスト状態で届いた場合は更新するが,到着で切り替える事はしない
			if( msg.m_target != null &&
			    m_target != msg.m_target )
			{
				m_target = msg.m_target;
				m_combatAgent.CheckInsertTarget( new CombatData( (m_target).GetComponent<BaseCombatAgent>() , 1 ) );
				if( m_combatAgent.targetCount == 0 )
					DebugUtil.Log(" HandleArrive: TargetAgent can't find");


				//Cooltime問題 MsgのCoolTimeを入れたらいける。
				AnimationStateController asc	= m_ownerAgent.ownerChar.actorCtrler.aniStateController;
				float remainTime		= asc.GetAniRemainTime( asc.curstate );
				// Skip2NextAttack is given the time left in the current animation state.
				Skip2NextAttack(remainTime);
			}
			
		}
		catch
		{
			DebugUtil.Warning(" MobCombatState: HandleArrive  catch condition");
		}
	}

	//コンストラクタ
	public MobCombatState( ActorFSMAgent ownerAgent) : base( ownerAgent ) 
	{
	}

	/// <summary>
	/// 状態処理を実行する
	/// </summary>
	public override void Action ()
	{
		if( ! aniStateController.IsSkillAniRunning() && m_combatAgent.GetSkillQueCount() == 0 )
			RotateToTarget();

		if( ! UpdateCombat() && ! aniStateController.IsSkillAniRunning() )
		{
			AniUpdate();
		}
	}
}
