using UnityEngine;
using System.Collections.Generic;

// A bomb thrown by a BombSkill: flies in an arc to its point, then shows the skill's explosion, hits what its thrower may attack within its range, and hides.
public class Bomb : MonoBehaviour
{
	[SerializeField]
	private float m_flyTime = 0.5f;
	[SerializeField]
	private float m_lobHeight = 2.0f;

	private BombSkill m_ownerSkill;

	private float m_range;
	private Char_Identity m_ownerIdentity;
	private bool m_flying = false;
	private float m_flyStart;
	private Vector3 m_from;
	private Vector3 m_to;

	public BombSkill ownerSkill
	{
		get { return m_ownerSkill; }
		set { m_ownerSkill = value; }
	}

	public void Initialize(float range, Char_Identity ownerIdentity)
	{
		m_range = range;
		m_ownerIdentity = ownerIdentity;
		m_flying = false;
	}

	public void StartFly(Vector3 dest)
	{
		m_from = transform.position;
		m_to = dest;
		m_flyStart = Time.time;
		m_flying = true;
	}

	void Update()
	{
		if (m_flying == false)
			return;

		float t = (m_flyTime > 0.0f) ? (Time.time - m_flyStart) / m_flyTime : 1.0f;
		if (t >= 1.0f)
		{
			transform.position = m_to;
			m_flying = false;
			Explode();
			return;
		}
		transform.position = Vector3.Lerp(m_from, m_to, t) + Vector3.up * (4.0f * m_lobHeight * t * (1.0f - t));
	}

	void Explode()
	{
		if (m_ownerSkill != null)
		{
			AniEffect.Generate(transform.position, Quaternion.identity, m_ownerSkill.GetExplodeEffectPath());
			HashSet<BaseCombatAgent> targets = new HashSet<BaseCombatAgent>();
			SystemManager.Instance.characterSceneMain.npcMgr.ScanInRange(transform.position, m_range, targets);
			BaseCharInfo thrower = m_ownerSkill.ownerChar;
			bool vib = false;
			foreach (BaseCombatAgent target in targets)	// each one hit as by the skill itself: its damage, number and hit effects
				if (target.m_CharInfo.CanAttackable(m_ownerIdentity))
					thrower.m_combatAgent.OnMeleeSkillOne(target, thrower.GetWeapon(0), m_ownerSkill, ref vib);
		}
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = false;
	}
}
