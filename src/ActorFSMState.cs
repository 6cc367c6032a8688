using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public abstract class ActorFSMState : BaseMsgHandler
{
	/// <summary>
	/// Subclasses must set this in their constructor. The FSM finds states and rejects duplicates
	/// by this ID.
	/// </summary>
	protected ActorStateID stateID;
	public ActorStateID ID { get{ return stateID; } } 	// State의 ID를 public 으로 설정 - 외부에서 다른 상태, 조건 체크를 위해서
	
	// 하위 State에서 조건 처리를 하기 위해 virtual로 설정
	public abstract void Proc(); // State에서 동작할 코드
	public abstract void Action();	// State의 조건 체크 코드
	
	// 해당 State의 input transition (ActorState.NullState = State 자신)
	protected Dictionary<ActorTransition, ActorStateID> map = new Dictionary<ActorTransition, ActorStateID>();
	
	// State에 Transition 추가
	public void AddTransition(ActorTransition trans, ActorStateID id)
	{
		// Rejects NullTransition, NullStateID and a second mapping for the same transition.
		// Failures are only logged, and an existing mapping is kept.
		if(trans == ActorTransition.NullTransition)
		{
			DebugUtil.Error("ActorFSMState ERROR: NullTransition is not allowed for a real transition", false);
			return;
		}

		if (id == ActorStateID.NullStateID)
		{
			DebugUtil.Error("ActorFSMState ERROR: NullState is not allowed for a real ID", false);
			return;
		}

		if(map.ContainsKey(trans))
		{
			DebugUtil.Error("ActorFSMState ERROR: State " + stateID.ToString() + " already has transition " + trans.ToString()
				      + "Impossible to assign to another state", false);
			return;
		}
		
		map.Add(trans, id);
	}
	
	// State에서 Transition 제거
	public void DeleteTransition(ActorTransition trans)
	{
		// Check for NullTransition
		if (trans == ActorTransition.NullTransition)
		{
			DebugUtil.Error("ActorFSMState ERROR: NullTransition is not allowed", false);
			return;
		}

		// Check if the pair is inside the map before deleting
		if (map.ContainsKey(trans))
		{
			map.Remove(trans);
			return;
		}
		DebugUtil.Error("ActorFSMState ERROR: ActorTransition " + trans.ToString() + " passed to " + stateID.ToString()
			         + " was not on the state's transition list", false);
	}

	// 해당 Transition에 의해 어떤 State로 바꿀 것인가를 리턴 (ActorStateID.NullState 일 경우 State 자신)
	public ActorStateID GetOutputState(ActorTransition trans)
	{
		// An unmapped transition yields NullStateID, which PerformTransition treats as a refusal.
		if (map.ContainsKey(trans))
			return map[trans];
		// 없음. 어떤 상태인지 모름
		return ActorStateID.NullStateID;
	}
	
	// MoveState나 CombatState처럼 브릿지 역할을하는 곳에서 사용합니다.
	// 브릿지 역할을 하는 곳은 Transition값에 의해 연결되는 상태가 값에 의해 변할 수 있기 때문입니다.
	// 따라서 이들 State의 경우 DoBeforeLeaving과 DoBeforeEntering을 재정의 하여 연결되는 State가 바뀔 수 있도록 합니다.
	public virtual void DoBeforeEntering(ActorTransition trans)
	{
		// Nothing to do
	}
	
	// 브릿지 역할을 하는 곳에서 DoBeforeEntering참조
	public virtual void DoBeforeLeaving(ActorTransition trans)
	{
		// Nothing to do
	}
}
