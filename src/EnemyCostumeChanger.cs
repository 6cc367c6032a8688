/*
 * Works like its base, but after the base handling the loaded weapon is also attached to an
 * EnemyPCInfo on the same object, which is found and cached on first use.
 */
using UnityEngine;

public class EnemyCostumeChanger : ActorCostumeChanger
{
	EnemyPCInfo				m_enemyPc_info;
	
	protected	virtual		EnemyPCInfo		enemyPc_info
	{
		get
		{
			if (m_enemyPc_info == null)
			{
				m_enemyPc_info = GetComponent <EnemyPCInfo>();
			}
			return m_enemyPc_info;
		}
	}

	protected override void ProcessLoadArmCB(GameObject ReturnObj, int level)
	{
		Weapon pcWeapon = ReturnObj.GetComponent<Weapon>();
		
		base.ProcessLoadArmCB(ReturnObj, level);
		
		if (enemyPc_info)
		{			
			enemyPc_info.AttachWeapon(pcWeapon);
		}
	}
}
