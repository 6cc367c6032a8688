using UnityEngine;
using System.Collections.Generic;

//pc runtime load 될 때 collback 처리 정보.. string 만 가지고 송신하면 SendMessage 로 작동하고 PcTextureLoadCB_Info 로 넘어오면
//동적 call back 으로 해결
public class PcResourceCBInfo
{
	/// <summary>
	/// Chooses how PumpMessage reaches callers: SendMsg uses m_scriptQue and m_loadCompleatCBName,
	/// Delegate uses m_cbQue.
	/// </summary>
	public enum MsgPumpingType
	{
		SendMsg = 0,
		Delegate,
	};
	
	public MsgPumpingType	m_pumpingType;
	
	//SendMessage 를 이용할 큐
	public Queue<MonoBehaviour> m_scriptQue = new Queue<MonoBehaviour>();
	//login 이 사라질 수도 있으니까 script 의 이름 사용
	public string m_loadCompleatCBName;
	
	//delegate 를 이용할 큐
	public Queue<PcTextureLoadCB_Info> m_cbQue = new Queue<PcTextureLoadCB_Info>();
	
	/// <summary>
	/// Delivers obj to every waiting caller and empties the queue for the active type only; the
	/// other queue is left as it is.
	/// </summary>
	public void PumpMessage(Object obj)
	{
		if ( m_pumpingType == MsgPumpingType.SendMsg )
		{	//이전방식과 동일
			while(m_scriptQue.Count != 0)
			{
				MonoBehaviour script = m_scriptQue.Dequeue();
				//UGUI가 삭제될 수 잇으니까 exception 처리를 한다.
				if( script != null )
				{
					// Destroyed callers are skipped because a destroyed MonoBehaviour compares
					// equal to null.
					script.SendMessage(m_loadCompleatCBName, obj);
				}
			}
		}
		else if (m_pumpingType == MsgPumpingType.Delegate)
		{	//texture 가 콜백에서 바로 컨트롤될 수 있도록...
			while( m_cbQue.Count != 0 )
			{
				PcTextureLoadCB_Info info = m_cbQue.Dequeue();
				
				info.m_cb(obj, info.m_loadval);
			}
		}
	}
}
