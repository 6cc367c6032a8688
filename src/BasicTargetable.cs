using UnityEngine;

// "공격당할 수 있는 대상" 류의 캐릭터들은 필연적으로 상속해야 하는 기본적인 클래스
public class BasicTargetable : BaseNotifyer
{
	public BaseCharInfo m_CharInfo;
		
	/// <summary>
	/// The argument is ignored. The info is always taken from the BaseCharInfo on this same
	/// GameObject.
	/// </summary>
	public virtual void Init(BaseCharInfo charInfo)
	{
		m_CharInfo = GetComponent<BaseCharInfo>();
	}
}
