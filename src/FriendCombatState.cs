/*
 * Combat state for friendly NPCs. Each Action drops a dead target, then runs the combat update
 * while player control is on. When the character is idling and needs a new target, it searches the
 * attack range. A target in range but not attackable is sent as OnArrive with a target-lost
 * message; one in range is inserted into the combat agent's targets; one out of range triggers an
 * action-move toward it. When nothing is found, the target-lost handling runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フレンド処理
/// オートアタック
/// ターゲットアクティブ
/// 範囲内の敵を攻撃
/// 追随は、follower○○StateにてFollowerFSMAgentを用いて行われている事に注意
/// </summary>
public class FriendCombatState : NpcCombatState
{

	/// <summary>
	/// Objects skipped by the area search; seeded with the owner so the friend cannot pick itself.
	/// </summary>
	protected HashSet<GameObject> m_exceptionList = new HashSet<GameObject>();


	public FriendCombatState( ActorFSMAgent ownerAgent) : base( ownerAgent )
	{
		m_exceptionList.Add( m_ownerAgent.gameObject );
	}

	/// <summary>
	/// 状態処理を実行する
	/// 戦闘時処理を行う
	/// </summary>
	public override void Action ()
	{
		// ターゲットが存在し死んでいる場合、ターゲットを死亡中の敵をリセットさせる。
		if( m_ownerAgent.ownerChar.m_combatAgent.target != null &&
		   !m_ownerAgent.ownerChar.m_combatAgent.target.m_CharInfo.alive )
		{
			// This runs before the control check, so dead targets are cleared even while player
			// control is disabled.
			ProcTargetLost();  
			return;
		}

		if ( !SystemManager.Instance.PcControlEnable ){
			return;
		}
		//State更新
		if( ! UpdateCombat() )
		{
			AniUpdate();
		}

		//アイドル中でなければ抜ける
		if(! m_combatAgent.m_CharInfo.actorCtrler.aniStateController.IsIdling())
		{
			return;
		}
		
		//ターゲットを見つける
		if( m_combatAgent.needNewTarget && checkAutoAttack() )
		{
			RunTimeLoadable target = FindTarget();
			if( target )
			{
				//とりあえず距離取得できないので直接キャスト
				if( m_ownerAgent.ownerChar.IsinTargetRange( target ) )
				{
					BaseCharInfo charInfo = (BaseCharInfo)target;
					if( ! charInfo.CanAttackable( m_ownerAgent.ownerChar.charIdentity ) )
					{
						BaseGameMsg msg = new BaseGameMsg( GameMsgType.MSG_TARGET_LOST );
						msg.m_target = target;
						DoTransition( ActorTransition.OnArrive, msg );
						return;
					}

					// m_target keeps the first target found; later finds only add to the combat
					// agent's list.
					if( m_target == null )
						m_target = target;
					BaseCombatAgent agent	= charInfo.m_combatAgent;
					CombatData cdata = new CombatData( agent , 1 );
					m_combatAgent.CheckInsertTarget( cdata );
				}
				else
				{
					BaseGameMsg msg = new BaseGameMsg( GameMsgType.MSG_MOVE );
					msg.m_target = target;
					DoTransition( ActorTransition.OnAction, msg );
				}
				return;
			}

			//ターゲットを見つけられない場合はTarget Lost状態にする	
			ProcTargetLost();
		}
	}

	protected override void AniUpdate()
	{
		// Turns toward the target only when no animation is playing and no skill animation runs.
		if( ! m_combatAgent.m_CharInfo.actorCtrler.aniStateController.aniHandler.isPlaying && autoRotate && ! m_combatAgent.m_CharInfo.actorCtrler.aniStateController.IsSkillAniRunning() )
			RotateToTarget();
	}

	/// <summary>
	/// オートアタックの判定
	/// </summary>
	protected bool checkAutoAttack()
	{
		//前段としてオートアタックが許可されているか
		if( ! m_ownerAgent.autoAttack )
			return false;

		//シーンが取得できない場合は不許可
		if( ! SystemManager.Instance.sceneMain )
			return false;

		//メインシーンでなければ不許可
		if( SystemManager.Instance.sceneMain.sceneid != SCENE_ID.Mission )
			return false;

		return true;
	}

	/// <summary>
	/// 攻撃対象を見つけるメソッド
	/// </summary>
	protected RunTimeLoadable FindTarget()
	{
		NpcManager npcMgr = ((CharacterSceneMain)SystemManager.Instance.sceneMain).npcMgr;
		BaseCharInfo target = npcMgr.GetIntersectListForAttackRange( m_ownerAgent.ownerChar, m_ownerAgent.findRange, m_exceptionList );
		if( target == null )
			return null;

		return target;
	}

    /// <summary>
    /// ターゲットをロストした事を受け取る
    /// </summary>
    /// <param name="msg"></param>
    protected override void HandleOnTargetLost(BaseGameMsg msg)
    {
		// While not idling, the message is passed to Push and the switch to idle through OnDamaged
		// is skipped for now.
		if ( !m_ownerAgent.ownerChar.actorCtrler.aniStateController.IsIdling () )
		{
			Push( msg );
			return;
		}
		DoTransition(ActorTransition.OnDamaged, msg);
    }
}
