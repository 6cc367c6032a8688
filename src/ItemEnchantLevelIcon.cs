using UnityEngine;

/// <summary>
/// 아이템 아이콘에 붙는 강화레벨 아이콘
/// </summary>
public class ItemEnchantLevelIcon : MonoBehaviour
{
	[SerializeField]UIStateToggleBtn m_enchantLevel;
	bool m_init = false;
	
	public int EnchantLevel
	{
		set
		{
			// Level 0 disables the badge and clears its text instead of showing "0".
			if(value==0)
			{
				m_enchantLevel.controlIsEnabled = false;
				m_enchantLevel.Text = string.Empty;
			}
			else
			{
				m_enchantLevel.controlIsEnabled = true;
				m_enchantLevel.Text = value.ToString();
			}
			// Marks that a value was set, so Start does not overwrite it.
			m_init=true;
		}
	}
	
	/// <summary>
	/// Defaults the badge to hidden only if no level was set before Start ran.
	/// </summary>
	void Start()
	{
		//아이템 아이콘 관련 세팅보다 먼저 초기화가 동작해서
		//Enchantlevel에 Set이 먼저 동작하는 것을 방지하기 위해 
		//Start에서 초기화 안된 경우 초기화 해줌
		if(!m_init)
		{
			EnchantLevel = 0;	
		}
	}
}
