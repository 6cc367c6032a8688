/*
 * Dead state for a boss mob. Once the dead animation has stopped playing, it calls
 * ChangeBaseModel(0) a single time and records the real time of death; after that, each Action
 * call only runs the disappear check.
 */
using System;
using UnityEngine;

public class BossMobDeadState : DeadState
{
    bool			m_modelChagged		= false;

	public BossMobDeadState( ActorFSMAgent ownerAgent ) : base( ownerAgent ){}

	// A respawned boss that dies again swaps its model again.
	public override void DoBeforeEntering( ActorTransition trans )
	{
		base.DoBeforeEntering( trans );
		m_modelChagged		= false;
	}

	/// <summary>
	/// 状態処理を実行する
	/// </summary>
	public override void Action ()
	{
		if( ! m_modelChagged )
		{
			//アニメーション終了かつModel上がっている場合Model消す
            if( m_ownerAgent.ownerChar.actorCtrler.aniStateController.IsDead() && 
				! m_ownerAgent.ownerChar.actorCtrler.aniStateController.aniHandler.isPlaying  )
			{
				//とりあえずmodelUpを消す処理に変更
				m_ownerAgent.ownerChar.ChangeBaseModel( 0 );	
				// The death time is stamped here, after the model swap, not on entry; the
				// disappear branch runs only after this point.
				m_deadTime			= Time.realtimeSinceStartup;
				m_modelChagged		= true;
			}
		}
		else
		{
			CheckDisappear();//退場処理
		}
	}
}
