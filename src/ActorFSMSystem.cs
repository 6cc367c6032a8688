using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ActorFSMSystem
{
	/// <summary>
	/// States are found by a linear scan on ID. Each ID appears at most once because AddState
	/// rejects duplicates.
	/// </summary>
	private List<ActorFSMState> states;

	// 현재 State의 ID, FSM에 Transition을 관리할 때 사용
	[SerializeField] private ActorStateID currentActorStateID;
	public ActorStateID CurrentActorStateID{ get { return currentActorStateID; } }
	
	// 현재 State의 인스턴스, 이 FSM을 갖고 있는 Agent에서 상황별 처리를 하기 위해
	private ActorFSMState currentState; 	
	public ActorFSMState CurrentState{ get { return currentState; } }

	public ActorFSMSystem()
	{
		states = new List<ActorFSMState>();
	}
	
	// ActorFSMState 추가
	public virtual void AddState(ActorFSMState s)
	{
		if(s == null)
		{
			DebugUtil.Error("ActorFSMSystem ERROR: Null reference is not allowed", false);
		}
		
		// 처음 State가 추가될 때 FSM의 상태를 바로 맞춰줌
		if(states.Count == 0)
		{
			// The first state becomes current directly, without DoBeforeEntering being called.
			states.Add(s);
			currentState = s;
			currentActorStateID = s.ID;
			return;
		}
		
		// 이미 추가돼 있는 State인지 체크
		foreach(ActorFSMState state in states)
		{
			if(state.ID == s.ID)
			{
				DebugUtil.Error("ActorFSMSystem ERROR: Impossible to add state " + s.ID.ToString() +
					" because state has already been added", false);
				return;
			}
		}
		
		states.Add(s);
	}
	
	// State 제거
	// 사실 여기서 NullState도 추가해야 되겠지만 이전에 파라미터 체크를 했기 때문에 한 쪽에서만 체크 하자.
	// 처음 아이디 설정부분에서 체크
	public void DeleteState(ActorStateID id)
	{
		// Check for NullState before deleting
		if (id == ActorStateID.NullStateID)
		{
			DebugUtil.Error("ActorFSMSystem ERROR: NullState is not allowed for a real state", false);
			return;
		}
		
		// Search the List and delete the state if it's inside it
		foreach(ActorFSMState state in states)
		{
			if(state.ID == id)
			{
				// Returning right after Remove keeps the foreach from continuing over a modified
				// list.
				states.Remove(state);
				return;
			}
		}
		DebugUtil.Error("ActorFSMSystem ERROR: Impossible to delete state " + id.ToString() +
			". It was not on the list of states", false);
	}
	
	// Transition에 의해 다음 State 결정
	public bool PerformTransition(ActorTransition trans)
	{
		// Check for NullTransition before changing the current state
		if(trans == ActorTransition.NullTransition)
		{
			DebugUtil.Error("ActorFSMSystem ERROR: NullTransition is not allowed for a real transition", false);
			return false;
		}
		
		// Check if the currentState has the transition passed as argument
		ActorStateID id = currentState.GetOutputState(trans);
		if(id == ActorStateID.NullStateID)
		{
			DebugUtil.Error("ActorFSMSystem ERROR: State " + currentActorStateID.ToString() + " does not have a target state " + 
				" for transition " + trans.ToString(), false);
			return false;
		}

		// Update the currentStateID and currentState		
		foreach(ActorFSMState state in states)
		{
			if(state.ID == id)
			{
				currentActorStateID = id;
				// Do the post processing of the state before setting the new one
				currentState.DoBeforeLeaving(trans);
				
				currentState = state;
				// 브릿지 State에서 State를 결정하기 위해 Entering과 Leaving을 override 해서 사용
				currentState.DoBeforeEntering(trans);
				
				return true;
			}
		}
		
		return false;
	}
	
	// Excute Actor State
	public bool PerformActorState(ActorStateID id)
	{
		if(id == ActorStateID.NullStateID)
		{
			DebugUtil.Error("ActorFSMSystem:PerformActorState ERROR: id " + id.ToString(), false);
			return false;
		}

		// Update the currentStateID and currentState		
		foreach (ActorFSMState state in states)
		{
			if (state.ID == id)
			{
				currentActorStateID = id;
				currentState = state;

				return true;
			}
		}

		return false;
	}
	
	public ActorFSMState GetState(ActorStateID id)
	{
		for (int i = 0; i < states.Count; ++i )
		{
			if (states[i].ID == id)
				return states[i];
		}
		// Null when no state has this ID.
		return null;
	}
}
