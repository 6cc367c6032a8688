/*
 * A weapon attached to a character. InitWeapon records the owner, creates swing-effect objects
 * under the owner, and builds a BoundCheck damage zone whose range grows with the owner's attack
 * range and radius. The targeting methods query NpcManager or CombatManager with that zone, and
 * the sound, effect and attach-point getters index serialized arrays by enum or integer. OnDestroy
 * removes the zone and the effect objects, and in package mode enabling the weapon looks its
 * shader up again by name. Fire and GetTargetpoint are virtual and do nothing here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Weapon : ItemBase {
	// job에 관계 없이 default로 쓸 wapon effect, null이면, job default전용 effect 붙임
	[SerializeField] string m_damageZonePath;	
	
	[SerializeField] string[] m_effectPaths;
	GameObject[] m_effectInstances;
	WeaponSwoodEffect[] m_weaponSwoodEffects;
	/// <summary>
	/// Created by AttactchDamageZone under the owner rather than the weapon, so OnDestroy destroys
	/// it explicitly.
	/// </summary>
	protected BoundCheck m_damageBound;
	
	[SerializeField] WeaponType m_WeaponType;
	/// <summary>
	/// Extra reach added to the owner's attack range when the damage zone is sized.
	/// </summary>
	[SerializeField] float m_addonRagne;
	
	[SerializeField] AudioClip[] m_SoundClips;
	float m_soundVolume = 0.5f;
	[SerializeField] protected float m_soundRandomPitchRange = 0.2f;
	
	[SerializeField] Transform[] m_EffectAtttach;
	
	[SerializeField] Material m_trailMat;
	
	[SerializeField] int m_AttackDamageEffectID = 1;

	BaseCharInfo m_owner;
	protected BaseCombatAgent m_lookTarget;
	
	[SerializeField] protected MeshRenderer m_modelRenderer;
	
	public BoundCheck damageBound
	{
		get
		{
			return m_damageBound;
		}
	}
	public virtual WeaponType rangetype
	{
		get
		{
			return m_WeaponType;
		}
	}
	public float addonRagne
    {
        get { return m_addonRagne; }
    }
	public float soundVolume
    {
        get { return m_soundVolume; }
    }
	public int AttackDamageEffectID
	{
		get
		{
			return m_AttackDamageEffectID;
		}
	}
	protected BaseCharInfo owner
	{
		get
		{
			return m_owner;
		}
	}
	
	public BaseCombatAgent lookTarget
	{
		get
		{
			return m_lookTarget;
		}
	}
		
	void OnEnable()
	{
		ProcessEnable();
	}
	
	protected virtual void ProcessEnable()
	{
		if(SystemManager.Instance.bundleLoadSystem.packageMode == false)
			return;

		// 혹시 Renderer를 검색하지 못했을 경우
		if(m_modelRenderer == null)
		{
			m_modelRenderer = GetComponentInChildren<MeshRenderer>();
			if(m_modelRenderer == null)
				return;
		}

		// Reading .material gives this renderer its own material copy, and its shader is replaced
		// by the one Shader.Find returns for the same name.
		m_modelRenderer.material.shader = Shader.Find(m_modelRenderer.material.shader.name);
	}
	
	void OnDestroy()
	{
		// Uses Unity's object truth test, so an already-destroyed zone counts as absent.
		if(m_damageBound)
		{
			Destroy(m_damageBound.gameObject);
			m_damageBound = null;
		}
			
		if(m_effectInstances != null)
		{
			for(int i = 0; i < m_effectInstances.Length; i++)
			{
				if(m_effectInstances[i])
				{
					Destroy(m_effectInstances[i]);
					m_effectInstances[i] = null;
				}
			}
		}
	}

	public AudioSource PlaySound(WeaponSoundType type, Vector3 soundPosition)
	{
		// The enum value is the array index. A missing array, an index past the end or an empty
		// slot gives null instead of throwing.
		if(m_SoundClips == null || (int)type >= m_SoundClips.Length || m_SoundClips[(int)type] == null)
			return null;
		
		return SoundManager.Instance.PlayAudioClip(m_SoundClips[(int)type], transform.position, 0.5f, 0f, m_soundRandomPitchRange);
	}
	public AudioClip GetSoundClip(bool isCritical)
	{
		if(isCritical)
			return GetSoundClip(WeaponSoundType.Critical);
		else
			return GetSoundClip(WeaponSoundType.Hit);
	}
	AudioClip GetSoundClip(WeaponSoundType type) 
	{
		if(m_SoundClips == null || (int)type >= m_SoundClips.Length || m_SoundClips[(int)type] == null)
			return null;
			
		return m_SoundClips[(int)type];
	}
	
	public virtual void Fire(BaseCombatAgent caller)
	{		
		return;
	}
	
	public virtual void Fire(BaseCombatAgent caller, BulletSkill skillRange ,List<BaseCombatAgent> targetList)
	{
		// The skill range and target list are ignored, and the call falls back to the one-argument
		// Fire.
		Fire(caller);
		return;
	}
	
	// 원거리무기의 경우 vec3의 세계위치값을 반환, 근접의 경우, vec3.zero
	public virtual Vector3 GetTargetpoint()
	{
		return Vector3.zero;
	}
	
	// 이펙트가 붙는 구간 attach Point
	public virtual Vector3 GetEffectAttachPosition(int i)
	{
		// An index at or past the end logs and returns Vector3.zero instead of throwing.
		if(i >= m_EffectAtttach.Length)
		{
			DebugUtil.Log("Weapon:GetEffectAttach i = " + i);
			return Vector3.zero;
		}
		return m_EffectAtttach[i].position;
	}
	
		// 이펙트가 붙는 구간 attach Point
	public virtual Transform GetEffectAttachTransform(int i)
	{
		if(i >= m_EffectAtttach.Length)
		{
			DebugUtil.Log("Weapon:GetEffectAttach i = " + i);
			return null;
		}
		return m_EffectAtttach[i];
	}
	
	public virtual void InitWeapon(BaseCharInfo owner)
	{
		// The owner is stored first. Both attach steps then place their objects at the owner's
		// position and rotation and parent them to the owner.
		m_owner = owner;
		AttachWeaponEffect(owner);
		AttactchDamageZone(owner);
	}
	
	/// <summary>
	/// CHIPMUNK owners get no swing effects; AttachWeaponEffect and PlayEffect both check this.
	/// </summary>
	bool CheckValidEffectJob(PC_JOB job)
	{
		switch(job)
		{
		case PC_JOB.CHIPMUNK:
			return false;
		}
		return true;
	}
	string[] GetDefaultWeaponEffect(PC_JOB job)
	{
		switch(job)
		{
		case PC_JOB.CAT:
			return JobConstant.defaultWeaponEffect_cat;
		case PC_JOB.BEAR:
			return JobConstant.defaultWeaponEffect_bear;
		default:
			return null;
		}
	}
	
	// initweapon할때 정해진 job에 따라서 이펙트 붙이기.
	protected virtual void AttachWeaponEffect(BaseCharInfo owner)
	{
		if(CheckValidEffectJob(owner.Job) == false)
			return;
		
		// Effects are built only once per weapon. A later InitWeapon keeps the first set, even if
		// the owner is different.
		if(m_effectInstances != null)
			return;
			
		string prefix = "EffectPrefab/";
		string path;
		
		string[] weaponEffectPath = m_effectPaths;
		// An empty or null m_effectPaths falls back to the job defaults; a job without defaults
		// gets no effects.
		if(weaponEffectPath == null || weaponEffectPath.Length == 0)
			weaponEffectPath = GetDefaultWeaponEffect(owner.Job);
		if(weaponEffectPath == null)
			return;
		
		// Both arrays have one slot per path. A skipped path leaves null at that index in both.
		m_effectInstances = new GameObject[weaponEffectPath.Length];
		m_weaponSwoodEffects = new WeaponSwoodEffect[weaponEffectPath.Length];
		for(int i=0; i<weaponEffectPath.Length; i++)
		{
			if(string.IsNullOrEmpty(weaponEffectPath[i]))
			{
				DebugUtil.Log("AttachWeaponEffect path error index = " + i);
				continue;
			}
				
			path = prefix + weaponEffectPath[i];
			
			m_effectInstances[i] = 
				(GameObject)Instantiate(FileSystemUtil.Load(path));

			// 무기용 휘두르기 이펙트 붙임
			ComplexEffect effect = m_effectInstances[i].GetComponent<ComplexEffect>();
			// DestroyImmediate removes the prefab's ComplexEffect at once, before
			// WeaponSwoodEffect is added to the same object.
			DestroyImmediate(effect);
			
			m_weaponSwoodEffects[i] = m_effectInstances[i].AddComponent<WeaponSwoodEffect>();
			m_weaponSwoodEffects[i].Init();
					
			m_effectInstances[i].transform.position = owner.transform.position;
			m_effectInstances[i].transform.rotation = owner.transform.rotation;
			m_effectInstances[i].transform.parent = owner.transform;
		}
	}
	public void PlayEffect(BaseCharInfo owner, int i)
	{
		if(CheckValidEffectJob(owner.Job) == false)
			return;
		
		if(m_weaponSwoodEffects == null)
			return;
		
		// The index is used as given, so it must match a slot filled by AttachWeaponEffect.
		m_weaponSwoodEffects[i].PlayEffect();
	}

	// 장착하는 무기의 boundcheck이펙트 붙이기
	protected virtual void AttactchDamageZone(BaseCharInfo owner)
	{
		// Without a path, no zone is made and m_damageBound stays null.
		if(string.IsNullOrEmpty(m_damageZonePath))
		{
			DebugUtil.Log("no damagezone");
			return;
		}

		string path = "Data/Common/Prefabs/Char/Skill/Bound/" + m_damageZonePath;

		UnityEngine.Object boundPref = null;
		boundPref = FileSystemUtil.Load(path);

		GameObject bound = (GameObject)Instantiate(boundPref);
		bound.name = this.name + "'s " + bound.name; // 이름 달기.. 디버깅용
		bound.transform.position = owner.transform.position;
		bound.transform.rotation = owner.transform.rotation;
		bound.transform.parent = owner.transform;
		// 무기 boundcheck의 경우, range를 별도로 설정할 필요가 있다. 기본 chara에서 설정하는 
		// range는 근거리 대비, 원거리 이펙트가 뒤에 붙는 형태.
		m_damageBound = bound.GetComponent<BoundCheck>();
		
		float radius = owner.actorCollider.GetRadius();
		// The range covers the attack range, the addon and the owner's diameter. For example,
		// attackRange 2, addonRagne 0.5 and radius 0.4 give 2 + 0.5 + 0.8 = 3.3.
		m_damageBound.m_range = owner.parameter.attackRange + addonRagne + radius * 2;
		
		// The volume is adjusted after m_range is set, so the new range takes effect.
		m_damageBound.AdjustVolume();
	}

	public virtual void GetTarget(BaseCombatAgent ownerAgent, HashSet<BaseCombatAgent> targetList)
	{
		SystemManager.Instance.characterSceneMain.npcMgr.GetIntersectListForAttack(ownerAgent.m_CharInfo.charIdentity, m_damageBound, targetList); // 논리적 함수
	}
	
	public virtual void GetTargetOne(Char_Identity callerIdentity, HashSet<BaseCombatAgent> targetList)
	{
		BaseCombatAgent target = null;
		// 공격자가 반려곰네일경우 우호측 표적을 가져옴.
		if( callerIdentity == Char_Identity.OWN_PC)
		{
			// An OWN_PC caller gets a target from CombatManager's friendly query; every other
			// identity goes to NpcManager.
			target = CombatManager.GetIntersectUserFriendlyOne(callerIdentity, m_damageBound);
		}
		else
		{
			target = SystemManager.Instance.characterSceneMain.npcMgr.GetIntersectListForAttackOne(callerIdentity, m_damageBound);
		}
		if(target)
			targetList.Add(target);
		
		// Overwritten on every call, so it becomes null when nothing intersects.
		m_lookTarget = target;
	}
}
