/*
 * Fires twice on each call: m_leftSide is flipped before each shot, so one bullet comes from each
 * side. When true, the flag selects spawnPoint and m_muzzleFlash; when false, m_spawnPoint2 and
 * m_muzzleFlash2.
 */
using UnityEngine;

public class PairPistol : Pistol
{    
	[SerializeField]
	protected Transform m_spawnPoint2;
	[SerializeField]
	protected MuzzleFlash m_muzzleFlash2;
	bool m_leftSide;

	

    public override void Fire(BaseCombatAgent caller)
    {
		m_leftSide = !m_leftSide;
		DoFire(caller);
		m_leftSide = !m_leftSide;
		DoFire(caller);
    }
	void DoFire (BaseCombatAgent caller)
	{
		// The bullet spawns exactly at the chosen point, without the forward-ray placement that
		// Pistol.Fire uses.
		GameObject go	= (GameObject)Instantiate(bulletPrefab, GetSpawnPosition(), caller.transform.rotation);
		BaseBullet shot = go.GetComponent<BaseBullet>();
		go.transform.parent = EffectManager.Instance.transform;
		shot.Shot(caller);
		MuzzleFlashFire();
	}

	protected override Vector3 GetSpawnPosition ()
	{
		if(m_leftSide)
			return spawnPoint.position;
		return m_spawnPoint2.position;
	}

	protected override void MuzzleFlashFire ()
	{
		if (m_leftSide)
		{
			m_muzzleFlash.Fire();
		}
		else
		{
			m_muzzleFlash2.Fire();
		}
	}
}
