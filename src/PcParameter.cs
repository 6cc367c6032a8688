/*
 * Combines player stats from base values, passive skill rates and equipment bonuses. Each Base
 * getter multiplies the base stat by the passive rate for that stat, and each total adds the
 * matching equipment bonus from the item manager. Max HP and max MP are derived from these with
 * fixed factors. Init takes the item manager from the owner's reactor, so the equipment-based
 * getters depend on Init having run.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PcParameter : BaseActorParameter 
{
	[SerializeField]
	int		m_stamina = 100;
	[SerializeField]
	int		m_MaxStamina = 100;
	
	[SerializeField]
	float	m_fWeight = 100;
	
	DESInteger		m_exp;
	DESInteger		m_minXP;
	DESInteger		m_maxXP;
	
	ItemManager		m_itemManager;
	
	public int exp
	{
		get { return (int)m_exp;			}
		set	{ m_exp.value = value;		}
	}	

	public int minXP
	{
		get { return (int)m_minXP;			}
		set { m_minXP.value = value;		}
	}	

	public int maxXP
	{
		get { return (int)m_maxXP;			}
		set	{ m_maxXP.value = value;		}
	}	
	
	public int stamina
	{
		get { return m_stamina;				}
		set	{ m_stamina = value;			}
	}	
	
	public int MaxStamina
	{
		get { return m_MaxStamina;			}
		set { m_MaxStamina = value;			}
	}
	
	public float weight
	{
		get { return m_fWeight;		}
	}
	
	public ItemManager itemManager
	{
		get {	return m_itemManager;	}
	}
	
	public virtual EquipAddedParam	equipAdded
	{	
		get
		{
			return itemManager.equipAdded;
		}
	}
	
	public override float AP
	{
		get { return AttackPointBase + equipAdded.m_attackPoint;}
	}
	
	public float AttackPointBase
	{
		// For example, a base AP of 20 with a passive rate of 1.1 gives 22, and AP then adds the
		// equipment attack to that.
		get { return base.AP * m_passiveSkilManager.GetRatePerLevel(PassivSkillCodeIndex.AttackPoint_Up);}
	}

	public override float DP
	{
		get { return DefencePointBase + equipAdded.m_defencePoint; }
	}

	public float DefencePointBase
	{
		get { return base.DP * m_passiveSkilManager.GetRatePerLevel(PassivSkillCodeIndex.DefencePoint_Up);	}
	}

	public override float HP
	{
		get { return HP_Base + equipAdded.m_health;			}
	}
	
	public override float HP_Base
	{
		get { return base.HP * m_passiveSkilManager.GetRatePerLevel(PassivSkillCodeIndex.HP_UP);	}
	}
	
	public override float MP
	{
		get { return MP_Base + equipAdded.m_mana;			}
	}	
	
	public override float MP_Base
	{
		get { return base.MP * m_passiveSkilManager.GetRatePerLevel(PassivSkillCodeIndex.MP_UP);	}
	}
	
	public override float maxHP_Base
	{
		get 
		{
			// For example, HP_Base 10 and equipment health 2 give (10+2)*7+54 = 138. maxHP then
			// adds the equipment max HP, truncated toward zero by the int cast.
			return (HP_Base + equipAdded.m_health) * 7.0f + 54.0f;
		}
	}

	public override float maxHP
	{
		get 
		{
			return maxHP_Base + (int)equipAdded.m_MaxHP;
		}
	}

	public override float maxMP_Base
	{
		get 
		{
			// MP follows the same pattern with factor 3 and no offset, so MP_Base 10 and mana 0
			// give 30.
			return (MP_Base + equipAdded.m_mana) * 3.0f;
		}
	}
	
	public override float maxMP
	{
		get
		{
			return maxMP_Base + (int)equipAdded.m_MaxMP;
		}
	}
	
	public override float attackRange
	{
		get { return base.attackRange + equipAdded.m_attackRange;			}
	}
	
	public override float attackSpeed
	{
		get { return base.attackSpeed + equipAdded.m_attackSpeed;			}
	}

	public override void Init(BaseCharInfo ownChar)
	{
		// Max XP is set to 1000 on every Init, before the item manager is taken from the owner's
		// reactor.
		m_maxXP.value = 1000;

		m_itemManager = ownChar.reactor.itemMgr;
		
		base.Init (ownChar);
	}
}
