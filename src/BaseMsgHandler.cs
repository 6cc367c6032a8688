/*
 * A FIFO message queue that each FSM state inherits and drains in its HandleMsg implementation.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseMsgHandler
{
	protected Queue<BaseGameMsg> m_msgQue = new Queue<BaseGameMsg>();

	protected int QueCount{get { return m_msgQue.Count; }}

	public void Push(BaseGameMsg msg)
	{
		m_msgQue.Enqueue(msg);
	}

	// 같은 메시지가 있다면 해당 내용(target)을 갱신하고 없다면 추가한다. (바로 처리가 되야하는 메시지)
	public void PushCoverWrite(BaseGameMsg msg)
	{
		// Only the first queued message of the same type is updated: target and position are
		// replaced and m_Amount grows by one, while the other fields keep their old values.
		foreach(BaseGameMsg q in m_msgQue)
		{
			if(q.type == msg.type)
			{
				int amount = q.m_Amount + 1;

				q.m_target = msg.m_target;
				q.m_movePos = msg.m_movePos;
				q.m_Amount = amount;
				return;
			}
		}

		m_msgQue.Enqueue(msg);
	}

	public void Clear()
	{
		m_msgQue.Clear();
	}

	protected BaseGameMsg Pop()
	{
		// Dequeue throws on an empty queue, so check QueCount first.
		return m_msgQue.Dequeue();
	}

	public abstract void HandleMsg();
}
