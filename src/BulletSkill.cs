/*
 * Fires a projectile skill from the owner's weapon. Shot creates the bullet first and then calls
 * OnAffectStart, so the start hooks and later hit hooks can read the live bullet. The bullet
 * travels the attackable range minus the muzzle's horizontal offset from the owner, over a fixed
 * move time. A pre-selected target that already overlaps the bullet's bound near the muzzle is hit
 * at once. RunSkill can also pick and face a target before the base run, depending on whether the
 * owner can attack the user's character.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletSkill : RangedSkill
{
	[SerializeField]
    private GameObject m_bullet;
    /// <summary>
    /// Most recently fired bullet. The hit sound, bullet point and rotation, and subclasses' hit
    /// visuals all read it.
    /// </summary>
    protected SkillBullet m_liveBullet;
	
    [SerializeField]
    protected AudioClip m_shotSound;
	
	[SerializeField]
    protected float m_bulletMoveTime = 1;
	
	Transform m_spawnTransform;
	protected Transform spawnTransform
	{
		// Resolved once and cached: the pistol's spawn point for a ranged weapon, or the weapon's
		// parent transform otherwise.
		get
		{
			if(m_spawnTransform == null)
			{
				Weapon weapon = m_ownerChar.GetWeapon(0);
				if(weapon.rangetype == WeaponType.Ranged)
				{
					m_spawnTransform = (weapon as Pistol).spawnPoint;
				}
				else
				{
					m_spawnTransform = weapon.transform.parent;
				}
			}
			return m_spawnTransform;
		}
	}
	
	/////////////////////////////////////////////////////
	
	public GameObject bullet
	{
		get
		{
			return m_bullet;
		}
	}
	
	/////////////////////////////////////////////////////
    
	private void Fire(BaseCombatAgent caller, int attackType)
    {
        GameObject obj = bullet;
		// Falls back to the ranged weapon's bullet prefab. Any other weapon type has no bullet, so
		// nothing is fired.
		if(obj == null)
		{
			Weapon weapon = m_ownerChar.GetWeapon(0);
			switch(weapon.rangetype)
			{
				case WeaponType.Ranged:
					obj = (weapon as Pistol).bulletPrefab;
					break;
				default:
					Debug.Log("Fire: return");
					return;
			}
		}
		
        GameObject childObj = Instantiate(obj, spawnTransform.position, spawnTransform.rotation) as GameObject;
        m_liveBullet = childObj.GetComponent<SkillBullet>();
		
        // Parented under the effect manager rather than the owner, so the bullet does not move
        // with the shooter after firing.
        childObj.transform.parent = EffectManager.Instance.transform;
        m_liveBullet.Shot(caller, this, preTargetList);
        m_liveBullet.m_distance = attackableRange;
        
		Vector3 pos = spawnTransform.position;
        pos.y = 0;
        
		Vector3 charPos = m_ownerChar.transform.position;
        charPos.y = 0;
        
		float distance = Vector3.Distance(charPos, pos);
        // Range 6.2 with a muzzle 0.8 from the owner on the ground plane leaves 5.4 for the bullet
        // to travel.
        m_liveBullet.m_distance -= distance;
		
		if(preTargetList.Count > 0)
		{
			// Only the first element of the HashSet is checked, and HashSet enumeration order is
			// not defined.
			HashSet<BaseCombatAgent>.Enumerator itr = preTargetList.GetEnumerator();
			itr.MoveNext();
			
			BaseCombatAgent target = itr.Current;
			float length = 0;
			
			// Hits immediately when the target overlaps the bullet's bound and is closer to it
			// than the muzzle is to the owner, so a target that close is not flown past.
			if((m_liveBullet.GetBound() as BoundCheck).Intersect(target.m_CharInfo, out length) &&
			   distance > length)
			{
				m_liveBullet.DoHit(target);
			}
		}
        
		m_liveBullet.m_lifeTime = m_bulletMoveTime;
        // The move time stays fixed, so speed scales with distance. The 5.4 above over a time of 1
        // gives 5.4 per unit of time.
        m_liveBullet.m_speed = m_liveBullet.m_distance / m_liveBullet.m_lifeTime;
    }

    /////////////////////////////////////////////////////

    public override void Shot(BaseCombatAgent caller, int attackType)
    {
        Fire(caller, attackType);
        OnAffectStart();
    }

    /////////////////////////////////////////////////////
    
	protected override void OnAffectStartSoundEffect()
    {
        AudioSource au = null;
        // Prefers the skill's own shot sound. Otherwise the weapon plays its action sound, which
        // may return null, hence the check below.
        if ((bool)m_shotSound)
        {
            au = SoundManager.Instance.PlayAudioClip(m_shotSound, ownerChar.transform.position, 1f, 0f, m_soundFxRandomPitchRange);
        }
        else
        {
            Weapon weapon = ownerChar.GetWeapon(0);
            au = weapon.PlaySound(WeaponSoundType.Action, ownerChar.transform.position);
        }

        if (au != null)
        {
            au.transform.parent = ownerChar.transform;
        }
    }

    /////////////////////////////////////////////////////
    
	protected override void OnHitAffectSoundEffect(BaseCombatAgent target, int damage)
    {
		if((bool)m_soundFx)
        {
            AudioSource au = SoundManager.Instance.PlayAudioClip(m_soundFx, m_liveBullet.transform.position, 1f, 0f, m_soundFxRandomPitchRange);
            // Parented to the sound manager and placed at the bullet, so the hit sound stays where
            // the bullet was.
            au.transform.parent = SoundManager.Instance.transform;
            au.name = name + "'s Sound";
        }
    }

    /////////////////////////////////////////////////////
    
	protected override void RunSoundFx()
    {
    }

    /////////////////////////////////////////////////////
    
	public virtual string GetHitEffectPath()
    {
        return m_aniEffectPaths[0];
    }

    /////////////////////////////////////////////////////
    
	protected Vector3 GetBulletPoint()
    {
        return m_liveBullet.transform.position;
    }

    /////////////////////////////////////////////////////
    
	protected Quaternion GetBulletRotate()
    {
        return m_liveBullet.transform.rotation;
    }
	
    /////////////////////////////////////////////////////
	
	public override float RunSkill ()
	{
		if(m_skillBound != null &&
		   !ownerChar.CanAttackable(SystemManager.Instance.userInfo.user.charIdentity))
		{
			// 본인이 공격이 불가능한 경우 충돌 쳌 후 방향을 정한다.
			BaseCombatAgent target = SystemManager.Instance.characterSceneMain.npcMgr.GetIntersectListForAttackOne(ownerChar.charIdentity, m_skillBound as BoundCheck);

            if (target != null)
            {
                CombatData combatData = new CombatData(target, 1);
                ownerChar.m_combatAgent.CheckInsertTarget(combatData);
                ownerChar.Look(target.transform.position); // 애니메이션도 방향 조절.
            }
        }

		return base.RunSkill();
	}
}
