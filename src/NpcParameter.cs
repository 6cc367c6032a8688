/*
 * Holds NPC combat stats loaded from a parameter table. InitParam loads the shared table if
 * needed, then fetches the row chosen by the owning NpcInfo's paramIndex. It copies level, attack,
 * defence, HP, MP, speed, XP and drop values before the base init runs. Added values are set from
 * outside and are laid on top of the table values in the getters. If the row lookup throws, the
 * error is logged and both the field copy and the base init are skipped.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NpcParameter : BaseActorParameter
{
	[SerializeField]
	float	m_AddedAttackPoint;
	
	[SerializeField]
	float	m_AttackPointMin;
	[SerializeField]
	float	m_AttackPointMax;
	
	[SerializeField]
	float	m_DefencePoint;
	[SerializeField]
	float	m_AddedDefencePoint;
	
	[SerializeField]
	float	m_maxHP;
	[SerializeField]
	float	m_AddedHP;
	[SerializeField]
	float	m_maxMP;
	[SerializeField]
	float	m_AddedMP;
	[SerializeField]
	float	m_attackSpeed = 1.0f;
	[SerializeField]
	int		m_xp;
	[SerializeField]
	int		m_Poket_index = -1;
	[SerializeField]
	int		m_PoketDropRate;
	[SerializeField]
	int		m_coinDroprate;
	[SerializeField]
	int		m_coinCount;
	
	public float AddedAttackPoint
	{
		get { return m_AddedAttackPoint;		}
		set { m_AddedAttackPoint = value;	}
	}	
	
	public override float AttackPointMin
	{
		// The buff rate scales only the table value, and the flat bonus is added afterwards. For
		// example, min 10 with rate 1.5 and added 2 gives 10*1.5+2 = 17.
		get { return m_AttackPointMin * m_buffAddedParam.m_attackPointRate + m_AddedAttackPoint;	}	
	}
	public override float AttackPointMax
	{
		get { return m_AttackPointMax * m_buffAddedParam.m_attackPointRate + m_AddedAttackPoint;	}
	}
	
	public float AddedDefencePoint
	{
		get 
		{ 
			return m_AddedDefencePoint;
		}
		set
		{
			m_AddedDefencePoint = value;
		}
	}
	
	public override float DP
	{
		// Defence, HP and MP add their flat bonus to the table value without any buff rate.
		get { return m_DefencePoint + m_AddedDefencePoint;	}
	}
	
	public float AddedHP
	{
		get { return m_AddedHP;		}
		set { m_AddedHP = value;	}
	}	
	
	public override float maxHP
	{
		get { return m_maxHP + m_AddedHP;				}
	}
	
	public float AddedMP
	{
		get { return m_AddedMP;		}
		set { m_AddedMP = value;	}
	}	
	
	public override float maxMP
	{
		get { return m_maxMP + m_AddedMP;				}
	}
	
	public override float attackSpeed
	{
		get { return m_attackSpeed;						}
	}
	
	public int xp
	{
		get { return m_xp;								}
	}
	
	public int Poket_index
	{
		get { return m_Poket_index;						}
	}
	
	public int PoketDropRate
	{
		get { return m_PoketDropRate;					}
	}
	
	public int coinDroprate
	{
		get { return m_coinDroprate;					}
	}

	public int coinCount
	{
		get { return m_coinCount;						}
	}
	
	protected override void InitParam()
	{
		NpcManager nMgr = SystemManager.Instance.characterSceneMain.npcMgr;
		NpcParameterListXmlLoader loader = nMgr.m_parameterLoader;
		
		// The shared loader is loaded here only while its state is NONE.
		if (loader.loadState == XML_LOAD_STATE.NONE)
		{
			loader.Load();
		}
		
		// The cast requires the owner to be an NpcInfo.
		NpcInfo info = (NpcInfo)m_ownChar;
		
		int paramIndex = info.paramIndex;
		MonsterParamData param = new MonsterParamData();
		
		try
		{
			loader.GetParam(paramIndex, out param);
		}
		catch (Exception e)
		{
			DebugUtil.Error(m_ownChar.name + "'s param ID = " + paramIndex.ToString(), false);
			DebugUtil.Error("error = " + e.ToString(), false);
			// Returning here means base.InitParam does not run for this NPC.
			return;
		}
		
		// Level is written back to the owning info and is not stored in this parameter.
		info.Level			=	param.m_lv;
		m_AttackPointMin 	= 	param.m_attackmin;
		m_AttackPointMax 	= 	param.m_attackmax;
		m_DefencePoint	 	= 	param.m_deffense;
		m_maxHP		 		= 	param.m_maxhp;
		m_maxMP		 		= 	param.m_maxmp;
		m_attackSpeed		=	param.m_aspeed;
		m_xp		 		= 	param.m_xp;
		m_Poket_index		= 	param.m_Poket_index;
		m_PoketDropRate		=	param.m_PoketDropRate;
		m_coinDroprate		=	param.m_coinDroprate;
		m_coinCount			=	param.m_coinCount;
		
		base.InitParam();
	}
}
