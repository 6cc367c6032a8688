using UnityEngine;


public class DefenseBufEffect : MonoBehaviour
{
	[SerializeField]
	private	DefenseBufAnimEventConnector	m_eventConnector;		// 애니메이션 이벤트를 별도의 객체에 위임하기 위해	



	/// <summary>
	/// Called by an animation event and handed on to the connector.
	/// </summary>
	public void DoEnd()
	{
		m_eventConnector.DoEnd();
	}
}
