/*
 * Deals one burst of skill damage timed to an animation. Start registers a callback on frame
 * m_exlosionFrame of m_controlAni, loads the damage-zone prefab as a child and plays the
 * animation. When that frame is reached, OnExposion collects the targets inside the zone's
 * BoundCheck and runs the owning skill's melee hit on each one. Update destroys the object once
 * the animation has stopped playing. ownSkill must be set before the event fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explosion : MonoBehaviour {
	[SerializeField]
	private float	m_range			= 1.0f ;
	[SerializeField]
	private Animation m_controlAni;
	[SerializeField]
	private int		m_exlosionFrame;
	[SerializeField]
	protected string	m_damageZonePath;
    protected GameObject m_damageZoneInstance;

	protected BoundCheck m_affectBound;

	private BaseSkill m_ownSkill;

    public BaseSkill ownSkill { set { m_ownSkill = value; } }

	/// <summary>
	/// A set, so each combat agent is hit at most once per explosion.
	/// </summary>
	HashSet<BaseCombatAgent> targetList_explosion = new HashSet<BaseCombatAgent>();


	void Start() {
		RegistExplosionEvent();

		AttactchDamageZone();

        m_controlAni.Play ();	
	}

	void Update() {
		if (m_controlAni) {
			if (!m_controlAni.isPlaying) {
				Destroy(gameObject);
			}
		}
	}

	private void RegistExplosionEvent() {
		// The adapter is added to the animation's own GameObject, and the event is keyed by this
		// component's instance ID.
		AnimationEventAdapter animAdapter = m_controlAni.gameObject.AddComponent<AnimationEventAdapter>();
		AnimEventAdaptInfo info;
		info.cbFunc = OnExposion;
		info.param = null;
		animAdapter.RegistEvent(GetInstanceID(), info, m_exlosionFrame);
	}

	protected void AttactchDamageZone() {
		if (string.IsNullOrEmpty(m_damageZonePath)) {
			return;
		}

		GameObject go = null;
		string path = m_damageZonePath;
		
		BundleLoadSystem bls = SystemManager.Instance.bundleLoadSystem;
		if (bls.packageMode) {
			FileSystemUtil.MakeBundleGameObjPath(ref path);
			go = bls.LoadResource<GameObject>(SCENE_BUNDLE_INFO_PHASE.CHARS, path);
		} else {
			go = (GameObject)FileSystemUtil.Load(path);
		}

        // Same placement as DamageArea: the copy takes this object's layer, position and rotation
        // and becomes its child.
        m_damageZoneInstance = (GameObject)GameObject.Instantiate(go);
        m_damageZoneInstance.layer = gameObject.layer;
        m_damageZoneInstance.name = gameObject.name + "'s " + m_damageZoneInstance.name;
        m_damageZoneInstance.transform.position = transform.position;
        m_damageZoneInstance.transform.rotation = transform.rotation;
        m_damageZoneInstance.transform.parent = transform;

        m_affectBound = m_damageZoneInstance.GetComponent<BoundCheck>();
        m_affectBound.m_range = m_range;
        m_affectBound.AdjustVolume();
        go = null;
	}

	public void OnExposion(object param) {
		// The set is cleared first so targets from an earlier call are not hit again.
		targetList_explosion.Clear();
		
		CombatManager.GetTargetListUserFriendly(m_ownSkill.ownerChar.m_combatAgent, ref targetList_explosion, m_affectBound);
		
		Weapon weapon = m_ownSkill.ownerChar.GetWeapon((int)Weapon_Slot.SKILL_SLOT);
		// A single dropEffect flag is passed by reference to every hit, so one hit can change it
		// for the hits that follow.
		bool dropEffect = false;
		foreach (BaseCombatAgent target in targetList_explosion) {
			m_ownSkill.ownerChar.m_combatAgent.OnMeleeSkillOne(target, weapon, m_ownSkill, ref dropEffect);
		}
	}
}
