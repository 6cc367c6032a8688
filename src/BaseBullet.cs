/*
 * Moves a fired projectile forward each frame, decides when it lands, then applies one damage roll
 * to its target and optional splash damage before destroying itself. Shot must run first: it
 * copies the caller's attack stats, picks a target and sets m_fired, and until then Update does
 * nothing. Each frame a sphere cast ahead of the movement may end flight at a collider. Otherwise
 * DoHit is triggered by lifetime, a dead target or bounds overlap, or, for hunters only, by the
 * distance travelled. Both paths through DoHit destroy the game object, and one of them first
 * calls OnHit, which damages the target and may call Explode.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseBullet : MonoBehaviour
{
    /// <summary>
    /// Travel speed in world units per second; BulletUpdate moves speed × deltaTime per frame, e.g.
    /// 10 × 0.02 = 0.2 units.
    /// </summary>
    public float m_speed = 10f;
    /// <summary>
    /// Seconds after m_spawnTime at which BulletUpdate forces DoHit, whether or not anything was
    /// reached.
    /// </summary>
    public float m_lifeTime = .5f;
    /// <summary>
    /// Shot overwrites this with the caller's attack range, CheckHoleInside subtracts the spawn
    /// offset, and IsPassed resets it to the flat start-to-target distance for hunters.
    /// </summary>
    public float m_distance = 10000f;

    // 총기류에서 사용하는 파라메터
    private Vector3 m_startPoint = Vector3.zero;			// 시작 지점
    private Vector3 m_targetPoint = Vector3.zero; 			// 목표 지점
    /// <summary>
    /// Flat distance from the start point to the target's look position, or to m_targetPoint
    /// without a target; hunters end flight once the distance travelled exceeds it.
    /// </summary>
    private float m_startDistance = 0;

    /// <summary>
    /// Lifetime is measured from this time, set in BulletInit, not from Shot.
    /// </summary>
    protected float m_spawnTime;
    protected float m_curUpdateTime;

    protected BaseCombatAgent m_caller = null;
    [SerializeField]
    protected BaseCombatAgent m_target;
    protected int m_attackType;
    [SerializeField]
    bool m_needExplode = false;
    [SerializeField]
    float m_splashScope = .6f;
    [SerializeField]
    bool m_useDamagedFlash = true;

	/// <summary>
	/// Targets for skill damage; SkillBullet.Shot swaps in the set passed by its caller.
	/// </summary>
	protected HashSet<BaseCombatAgent> m_targetList = new HashSet<BaseCombatAgent>();

    public HashSet<BaseCombatAgent> targetList
    {
        get { return m_targetList; }
    }

    public bool useDamagedFlash
    {
        get { return m_useDamagedFlash; }
    }

	protected float m_attackPointMin;
	protected float m_attackPointMax;
    protected float m_criticalChanceRate;
    protected float m_criticalDamageDiameter;
    /// <summary>
    /// Owner identity captured in Shot; DoHit and Explode test it with CanAttackable on the local
    /// user to decide how the hit applies.
    /// </summary>
    Char_Identity m_ownerIdentity;

    private RaycastHit m_movingHit = new RaycastHit();
    protected Vector3 m_lastPos = Vector3.zero;
    protected Vector3 m_movingDelta = Vector3.zero;

    // impact effect
    protected Vector3 m_hitPoint = Vector3.zero;

    /// <summary>
    /// Lets OnHit apply damage without an intersection; set by OnMovingHit, CheckHoleInside and
    /// SkillBullet.DoHit when the hit is already confirmed.
    /// </summary>
    protected bool m_immediateHit = false;	// set true to emmediate hit

    bool m_fired = false;
    /// <summary>
    /// Set by a sphere-cast hit or CheckHoleInside, and recomputed from collider bounds by
    /// CheckIntersect whenever a target exists.
    /// </summary>
    bool m_intersected = false;  // true if bullet intersected with m_target

    void Start()
    {
        BulletInit();
    }

    protected virtual void BulletInit()
    {
        // Start runs once before the object's first Update, so lifetime counts from then.
        m_spawnTime = Time.time;
        // find animation compornent and set loop wrap mode
        Animation _ani = GetComponentInChildren<Animation>();
        if(_ani != null) _ani.wrapMode = WrapMode.Loop;
    }

    void Update()
    {
        BulletUpdate();
    }

    protected virtual void BulletUpdate()
    {
        // Unfired bullets stay still until Shot sets m_fired.
        if (m_fired == false) return;
        m_movingDelta = transform.forward * m_speed * Time.deltaTime;
        // A sphere-cast hit has already moved the bullet to the contact point and handled it, so
        // this frame neither moves on nor checks lifetime.
        if (!UpdateDelta(m_movingDelta)) return;
        m_lastPos = transform.position;
        transform.position += m_movingDelta;
        m_curUpdateTime = Time.time;
        // Example: spawned at 3.0s with a 0.5s lifetime, the bullet hits at the first frame after
        // 3.5s even if nothing was reached.
        if (m_curUpdateTime > m_spawnTime + m_lifeTime || IsPassed())
        {
            DoHit();
        }
    }

    protected bool UpdateDelta(Vector3 delta)
    {
        // Casts the bullet's own sphere along the whole frame step, so contacts along the step are
        // found and not only at its end; this requires the collider to be a SphereCollider.
        if (Physics.SphereCast(transform.position, ((SphereCollider)this.collider).radius,
            delta, out m_movingHit, delta.magnitude, GetLayerMaskForAttack()))
        {
            m_intersected = true;
            // The bullet snaps to the contact point so effects and later checks start there.
            transform.position = m_movingHit.point;
            OnMovingHit(m_movingHit.collider);
            return false;
        }
        return true;
    }

    private int GetLayerMaskForAttack()
    {
        // Bullets from a User identity cast against pcFriendly_layerMask, all others against
        // Npc_layerMask.
        if (m_caller.m_CharInfo.charIdentity == Char_Identity.User)
            return SystemManager.Instance.navAgentMgr.pcFriendly_layerMask;
        else 
            return SystemManager.Instance.navAgentMgr.Npc_layerMask;
    }

    public void Shot(BaseCombatAgent caller)
    {
        m_caller = caller;
        // Attack stats are copied at fire time, so later changes to the caller do not change this
        // bullet's damage.
        m_ownerIdentity = m_caller.m_CharInfo.charIdentity;
        m_attackPointMin = m_caller.m_CharInfo.parameter.AttackPointMin;
        m_attackPointMax = m_caller.m_CharInfo.parameter.AttackPointMax;
        m_criticalChanceRate = m_caller.GetCriticalChanceRate();
        m_criticalDamageDiameter = m_caller.GetCriticalDamageDiameter();
        m_distance = m_caller.m_CharInfo.parameter.attackRange;

        // The caller's facing scaled by range becomes the target point, and SetTargetPoint copies
        // the caller's rotation, which sets the flight direction; its distance calculation runs
        // before m_target is assigned below.
        SetTargetPoint(m_caller.transform.forward.normalized * m_distance);
        m_lastPos = transform.position;
        m_target = caller.target;
        // The target chosen by GetLookTarget replaces caller.target; SkillBullet picks it from the
        // skill bound instead.
        m_target = GetLookTarget();
        m_fired = true;
        
	
        // A target already nearer than the bullet's spawn point is hit at once, which also
        // destroys the bullet.
        if(CheckHoleInside(m_target) == true)
            return;
    }

    protected virtual BaseCombatAgent GetLookTarget()
    {
        // The filled set is not read here; the result is the weapon's lookTarget after
        // GetTargetOne runs.
        HashSet<BaseCombatAgent> _targetSet = new HashSet<BaseCombatAgent>();
        m_caller.m_CharInfo.GetWeapon(0).GetTargetOne(m_caller.m_CharInfo.charIdentity, _targetSet);
        return m_caller.m_CharInfo.GetWeapon(0).lookTarget;
    }

    // target 방향으로 목표 지점 세팅
	private void SetTargetPoint( Vector3 targetPt )
	{
		// 목표 지점 설정
        // bullet을 캐릭터를 기준으로 생성한다. 따라서 목표 target의 방향을 설정하여 준다.
		m_targetPoint = targetPt;
		m_startPoint = transform.position;
		// Heights are flattened to the spawn height so only horizontal distance counts.
		m_targetPoint.y = m_startPoint.y;
		transform.rotation = m_caller.transform.rotation;

        CalcStartDistance();
	}

    private void CalcStartDistance()
    {
        // With a target, distance is measured to its look position as seen from the caller, at the
        // start height; otherwise to m_targetPoint.
        if(m_target)
        {
            Vector3 _targetPos = 
            m_target.m_CharInfo.actorCollider.GetLookPos(m_caller.transform);
            _targetPos.y = m_startPoint.y;
            m_startDistance = Vector3.Distance(m_startPoint, _targetPos); 
        }
        else
            m_startDistance = Vector3.Distance( m_startPoint, m_targetPoint);
    }

    // 이동거리가 길어졌는지 체크.
	protected bool IsPassed()
	{
        // target이 null이 아니고 (target이 있고) 죽었으면 return true
        if (m_target && !m_target.m_CharInfo.alive)	
        {
            return true;
        }   
 
        // Touching the target ends flight whatever the caller's job.
        if (CheckIntersect())
        {
            return true;
        }

        // Only hunters also end flight by distance travelled; other bullets rely on lifetime,
        // sphere casts and intersection.
        if(m_caller.m_CharInfo.Job != PC_JOB.HUNTER)
        {
            return false;
        }
		
		// 어태커가 총을 쏘고 움직이면, 이동거리를 계산하여 없애준다
		float _dist = Vector3.Distance(m_startPoint, transform.position);
		
		// m_distance becomes the flat start-to-target distance, e.g. a target 6 along x and 8
		// along z from the start gives 10, so the bullet stops after 10 units even if its range
		// was longer.
		if (m_target)
		{
			Vector3 _startXZ = m_startPoint;
			_startXZ.y = 0;
			Vector3 _targetXZ = m_target.transform.position;
			_targetXZ.y = 0;
			m_distance = Vector3.Distance(_startXZ, _targetXZ);
		}
		
		if (_dist > m_distance) 	
			return true; 
		
		// 어태커가 총을 쏘고 달리면, 이동거리를 계산하여 늘려준다. ex) 어태커는 100미터를 달리며 저격총 발사, 저격총은 10미터도 안 달림
		CalcStartDistance();
        // Start distance is recomputed from the target's current look position, so a moving target
        // changes this limit every frame.
        if (m_startDistance < _dist) 	
			return true; 
		
		return false;
		
	}

    /// <summary>
    /// Subtracts the bullet's flat spawn offset from the remaining range, then hits at once if the
    /// target is inside GetBound and nearer than that offset. Example: offset 1.5 and target
    /// distance 1.0 give an immediate DoHit; target distance 2.0 returns false and normal flight
    /// continues.
    /// </summary>
    public bool CheckHoleInside(BaseCombatAgent firstTarget)
    {
        if (firstTarget == null)
            return false;
        Vector3 endPoint = transform.position;
        endPoint.y = 0f;
        Vector3 startPoint = m_caller.transform.position;
        startPoint.y = 0f;
        float bulletDist = Vector3.Distance(startPoint, endPoint);
        m_distance -= bulletDist;
        float targetDist = 0f;
        if (GetBound().Intersect(firstTarget.m_CharInfo, out targetDist))
        {
            m_intersected = true;
            if (bulletDist > targetDist)
            {
                m_immediateHit = true;
                DoHit();
                return true;
            }
        }
        return false;
    }

    public virtual BoundCheck GetBound()
    {
        return m_caller.m_CharInfo.GetWeapon(0).damageBound;
    }
    
    /// <summary>
    /// 타겟과 교차했는지 여부 확인
    /// </summary>
    /// <returns></returns>
    protected virtual bool CheckIntersect()
    {
        // Without a target, the flag from the sphere cast or hole check decides.
        if (m_target == null)
            return m_intersected;

        Collider m_tmpCollider = m_target.m_CharInfo.actorCollider.GetIntersectCollider();

        // Overlap of world-space bounding boxes, not exact collider shapes, counts as contact.
        m_intersected = this.collider.bounds.Intersects(m_tmpCollider.bounds);
        return m_intersected;
    }

    protected virtual void OnHit()
	{
        // target이 없으면... 
        if (m_target == null || m_target.m_CharInfo.alive == false)
            return;

        // Ending flight by lifetime or distance without contact deals no damage.
        if (m_immediateHit == false && m_intersected == false)
        {
            return;
        }

        // When CheckAttackOccured returns false only a miss marker spawns at the bullet; its
        // colour index is 0 for a user-controlled player, 2 for an uncontrolled player or a
        // friendly NPC, and 1 otherwise.
        if (CombatManager.CheckAttackOccured(m_caller, m_target) == false) 
		{
			BaseCharInfo owner = m_caller.m_CharInfo;

			int effectType = 0;

            if (owner.IsPlayer())
			{
				if ( !owner.isContolledByUser )
				{
					effectType = 2;
				}
				else
					effectType = 0;
			}
            // npc, enemy 캐릭터인 경우는 npc는 빨간색, enemy는 파란색 폰트 effect
            else if (((NpcInfo)owner).isFriendly())
				effectType = 2;
			else
				effectType = 1;
            Vector3 _pos = transform.position;
            
            EffectManager.Instance.CreateDamageEffect(_pos, "M", effectType);
            return;
		}

        // vib effect
        PcInfo _user = SystemManager.Instance.userInfo.user;
        // The camera shakes only when the shooter is the living local user.
        if (_user.alive && _user == m_caller.m_CharInfo)
        {
            SystemManager.Instance.characterSceneMain.CamVib.DoVib();
        }
		
		CombatNotifyInfo cni = new CombatNotifyInfo();

        float _dmg = CombatManager.CalcDamage(m_attackPointMin, m_attackPointMax, m_target.m_CharInfo.parameter.DefencePoint);
        cni.isCritical = CombatManager.CalcCritical(ref _dmg, m_criticalChanceRate, m_criticalDamageDiameter);
        // Damage under 1 after the critical roll ends the hit with no notification and no splash.
        if (_dmg < 1) return;
        cni.notifyType = CombatNotifyType.OnDamage;
		cni.effectType = EffectType.Complex;
        cni.caller = m_caller;
        // Damage is truncated, e.g. 12.7 becomes 12; Explode still receives the untruncated 12.7.
        cni.damage = (int)_dmg;
		Weapon _WeaponInfo = m_caller.m_CharInfo.GetWeapon(0);
        cni.sound = _WeaponInfo.GetSoundClip(cni.isCritical);
        cni.sndVolume = _WeaponInfo.soundVolume;
        cni.useDamagedFlash = m_caller.useDamagedFlash;
		
		if(_WeaponInfo)
			cni.effectID = _WeaponInfo.AttackDamageEffectID;
		else
			cni.effectID = 0;
		
        cni.point = transform.position;
        m_target.OnDamage(cni);

        // A target killed by this hit is removed from the caller's targets.
        if(m_target != null && !m_target.m_CharInfo.alive)
        {
            m_caller.DeleteTarget(m_target);
        }
		
		// explode
		if (m_needExplode)
		{
			Explode(_dmg, cni.isCritical);
		}
	}
	
	/// <summary>
	/// 탄알 충돌시 호출, 탄알 destroy, 탄알이 매칭된 클라이에서만 호출
	/// </summary>
	public virtual void DoHit()
	{
        // Hits from owners the local user may not attack are dropped when the target is a Player,
        // and the bullet is still destroyed.
        if (m_target && !SystemManager.Instance.userInfo.user.CanAttackable(m_ownerIdentity)
            && m_target.m_CharInfo.charIdentity == Char_Identity.Player)
        {
            Destroy(gameObject);
            return;
        }
		
        OnHit();

 		Destroy(gameObject);
    }

    protected virtual void Explode(float damage, bool isCritical)
    {
        // Example: 20 damage with the default scope of 0.6 deals 12 to each splash target.
        damage *= m_splashScope;
        targetList_explode.Clear();
        // Targets within the collider radius come from the rule targets when the user can attack
        // the owner, otherwise from the NPC manager's intersection test.
        if (SystemManager.Instance.userInfo.user.CanAttackable(m_ownerIdentity))
        {
            ScanTargetList(transform.position, ((SphereCollider)this.collider).radius,
            ref targetList_explode);
        }
        else
        {
            SystemManager.Instance.characterSceneMain.npcMgr.IntersectInRange(
            this.m_caller.m_CharInfo, this.collider, targetList_explode);
        }
        Weapon _WeaponInfo = m_caller.m_CharInfo.GetWeapon(0);
        if (targetList_explode.Count == 0) return;
        foreach (BaseCombatAgent npc in targetList_explode)
        {
            // The main target is skipped because OnHit already damaged it.
            if (npc == m_target) continue;
            if (!npc.m_CharInfo.alive) continue;
            CombatNotifyInfo _cni = new CombatNotifyInfo();
            _cni.isCritical = isCritical;
            _cni.notifyType = CombatNotifyType.OnDamage;
            _cni.caller = m_caller;
            _cni.damage = (int)damage;
            _cni.sound = _WeaponInfo.GetSoundClip(_cni.isCritical);
            _cni.sndVolume = _WeaponInfo.soundVolume;
            _cni.useDamagedFlash = m_caller.useDamagedFlash;
            _cni.effectType = EffectType.Complex;

            if (_WeaponInfo)
                _cni.effectID = _WeaponInfo.AttackDamageEffectID;
            else
                _cni.effectID = 0;

            _cni.point = npc.transform.position;
            // The hit point is raised one unit above the target's origin.
            _cni.point.y++;
            npc.OnDamage(_cni);

            if (npc != null && !npc.m_CharInfo.alive)
            {
                m_caller.DeleteTarget(npc);
            }
        }
    }

    // 기존에 collider를 체크하다가 impact가 오는 경우 target을 변경한다 -> 문제 있었음.
    // 타겟은 변경하지 않되, 타겟 변경에 의한 이펙트 지점을 변경하고, 타겟과 intersect에 의한 hit 여부를 체크하도록 한다.
    private void OnMovingHit(Collider other)
    {
        // Contacts with non-characters, dead characters or characters the caller cannot attack
        // cause no hit, and the bullet stays at the contact point.
        BaseCharInfo _otherChar = other.GetComponent<BaseCharInfo>();
        if (_otherChar == null)
        {
            return;
        }
        if (_otherChar.alive == false)
        {
            return;
        }
        if (m_caller.CanAttack(_otherChar.m_combatAgent) == false)
        {
            return;
        }

        // A valid contact replaces the target and hits at once, skipping the intersection
        // requirement in OnHit.
        m_target = _otherChar.m_combatAgent;
        m_immediateHit = true;
        DoHit();
    }

    /// <summary>
    /// Reused sets, cleared at the start of each use.
    /// </summary>
    HashSet<BaseCombatAgent> targetList_explode = new HashSet<BaseCombatAgent>();
    HashSet<BaseCombatAgent> scanList_target = new HashSet<BaseCombatAgent>();

    private void ScanTargetList(Vector3 pos, float range
        , ref HashSet<BaseCombatAgent> targetList)
    {
        targetList.Clear();
        scanList_target.Clear();

        // Candidates come from the mission rule manager's targets for the caller.
        SystemManager.Instance.missionSceneMain.m_RuleMgr.GetRuleTargets(m_caller, ref scanList_target);

        foreach (BaseCombatAgent Agent in scanList_target)
        {
            ScanTargetSingle(Agent, pos, range, ref targetList);
        }
    }

    private void ScanTargetSingle(BaseCombatAgent targetCombatAgent, Vector3 pos, float range
        , ref HashSet<BaseCombatAgent> targetList)
    {
        if (targetCombatAgent.m_CharInfo.alive == false) return;

        float _dist = Vector3.Distance(targetCombatAgent.transform.position, pos);
        // Strict 3D distance check: an agent exactly at range is left out.
        if (_dist < range)
            targetList.Add(targetCombatAgent);
    }
}
