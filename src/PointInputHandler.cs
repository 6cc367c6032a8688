/*
 * Base handler that queues input messages from PointDeviceController and handles them in FIFO
 * order when ProcessMessage is called; subclasses override HandleMessage. SimpleInputHandler opens
 * LoginPanel on any down message.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PointInputHandler : MonoBehaviour 
{
	// 데이터 전송.
    [SerializeField]
    private Queue<PointInputMessage> m_msgQue = new Queue<PointInputMessage>();
    void Start()
    {
        Init();
    }
	
    protected virtual void Init()
    {
    }
	
	/// 입력 처리 메시지 enqueue.
    public void PushQue(PointInputMessage msg)
    {
        m_msgQue.Enqueue(msg);
    }
	
	/// 입력된 메시지 처리.
    public void ProcessMessage()
    {
        // Loops until empty, so a message pushed during HandleMessage is handled in the same call.
        while (m_msgQue.Count != 0)
        {
            PointInputMessage msg = m_msgQue.Dequeue();
            HandleMessage(msg);
        }
    }
	
    protected virtual void HandleMessage(PointInputMessage inputMsg)
    {
    }
}




public class SimpleInputHandler : PointInputHandler
{
    protected override void HandleMessage(PointInputMessage inputMsg)
    {
        switch (inputMsg.m_state)
        {
            // Other states, including doubleInput, are ignored.
            case PointInputType.down:
                {
                    UIPanelManager.instance.BringIn("LoginPanel");
                }
                break;
        }
    }
}
