/*
 * An NpcInfo backed by a RangedNpcParameter. AddParameter creates it and applies any
 * PreAddParameter bonuses before Init runs. Initialize sets up weapon 0 after the base init.
 */
using UnityEngine;

public class RangedNpcInfo :NpcInfo
{
	[SerializeField]
	RangedNpcParameter	m_paramRanged;			
	
	public override BaseActorParameter parameter {	get { return m_paramRanged;	}	
	}
	
	public override NpcParameter paramNpc {	get { return m_paramRanged;	}
	}
	
	public override void AddParameter()
	{
		m_paramRanged = new RangedNpcParameter();
		
		PreAddParameter preAdd = GetComponent<PreAddParameter>();
		if (preAdd)
		{
			preAdd.Apply(m_paramRanged);
		}
		
		parameter.Init(this);
	}

	public override void Initialize()
	{
		base.Initialize();
		
		GetWeapon(0).InitWeapon(this);
	}
}
