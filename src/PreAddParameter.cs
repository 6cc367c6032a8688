/*
 * Holds per-object bonus values. Apply writes them into an NpcParameter's Added properties, and
 * the component then removes itself from its object.
 */
using UnityEngine;

public class PreAddParameter : MonoBehaviour {
	
	[SerializeField]
	float	m_AddedAttackPoint;
	
	[SerializeField]
	float	m_AddedDefencePoint;
	
	[SerializeField]
	int		m_AddedHP;
	[SerializeField]
	int		m_AddedMP;
	
	public void Apply (NpcParameter param)
	{
		param.AddedAttackPoint = m_AddedAttackPoint;
		param.AddedDefencePoint = m_AddedDefencePoint;
		param.AddedHP = m_AddedHP;
		param.AddedMP = m_AddedMP;
		
		GameObject.Destroy (this);
	}
	
}
