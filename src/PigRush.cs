/*
 * A dash that leaves a growing poison area along the owner's path. Connect loads the area prefab
 * and registers skill callbacks at the move start and end frames. Instead of path movement,
 * CheckStartMove attaches a step walk at the dash speed and spawns the area facing the dash
 * direction, sized to the dash and timed to grow over the move window. The first callback starts
 * the area's effect, the callback that reaches m_hitCount removes the step walk, and hits also
 * stun.
 */
using UnityEngine;
using System;

public class PigRush : MobDashSkill
{
	#region SerializeField Attribute
	[SerializeField]private float		m_stunTime = 3f;
	[SerializeField]private float		m_damageLifeTime = 3f;
	[SerializeField]protected string	m_summonObjectPath;
	#endregion SerializeField Attribute

	#region Normal Attribute
	protected GameObject m_summonObjectInstance;
	private PigPosionArea m_posionArea = null;
	#endregion Normal Attribute
	
	public override void Connect(BaseCharInfo owner)
	{
		base.Connect(owner);

		LoadSummonObject();

		int skillID = GetInstanceID();
		AnimationEventConnector connector = owner.GetComponentInChildren ( typeof(AnimationEventConnector) ) as AnimationEventConnector;
		connector.RegistSkillCB(skillID, this, this.aniID, m_moveStartFrame);
		connector.RegistSkillCB(skillID, this, this.aniID, m_moveEndFrame);
	}

	public override void DisConnect()
	{
		base.DisConnect();
		m_summonObjectInstance = null;
	}

	private void LoadSummonObject()
	{
		if(string.IsNullOrEmpty(m_summonObjectPath)) return;

		// 게임 오브젝트로 체크한다.
		string path = m_summonObjectPath;

		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		// Unlike MobSummonSkill, package mode loads only from the bundle and other modes only from
		// the file path.
		if(bundleLoadSystem.packageMode)
		{
			FileSystemUtil.MakeBundleGameObjPath(ref path);
			m_summonObjectInstance = bundleLoadSystem.LoadResource<GameObject>(SCENE_BUNDLE_INFO_PHASE.CHARS, path );
		}
		else
			m_summonObjectInstance = (GameObject)FileSystemUtil.Load(m_summonObjectPath);
	}

	public override Vector3 GetEffectPoint ()
	{
		Vector3 destPos = m_ownerChar.m_SelfTransform.position;

		return destPos;
	}

	#region Connector Event
	/// <summary>
	/// Left empty without calling the base, so the complex-effect event does nothing for this
	/// skill.
	/// </summary>
	public override void RunComlexEffect()
	{
	}

	protected override void ApplyHit(BaseCombatAgent target, int damage)
	{
		// Unity's bool conversion is false for both null and destroyed agents, so neither gets
		// damage or stun.
		if(false == target) return;

		base.ApplyHit(target, damage);
		ApplyStun(target, m_stunTime);
	}

	protected override void CheckStartMove()
	{
		// 이동 속도 계산.
		float moveFrameTime = moveFrameCount / 30f;
		m_moveSpeed = m_movementDistance / moveFrameTime;

		AttachOwnerStepWalk(m_moveSpeed);

		GenrateSummonObject();
	}

	public override void OnSkillCB()
	{
		// m_posionArea is assigned only in InitSummonObject, so CheckStartMove must have spawned
		// the area before the first callback.
		if(0 == m_curHitCount)
		{
			m_posionArea.AffectStart();
		}

		m_curHitCount++;
		if(m_curHitCount >= m_hitCount)
		{
			// Resetting lets the next run's first callback start the area again.
			m_curHitCount = 0;

			OwnerStepWalk stepWalk = ownerChar.GetComponent<OwnerStepWalk>();
			if(null == stepWalk) return;
			Destroy(stepWalk);
		}
	}
	#endregion Connector Event

	protected void GenrateSummonObject()
	{
		Vector3 startPos = ownerChar.transform.position;
		// Spawned at the owner's position and turned toward the point m_movementDistance ahead,
		// i.e. along the dash.
		Vector3 dest = startPos + ownerChar.transform.forward.normalized * m_movementDistance;
		GameObject summonObj = (GameObject)GameObject.Instantiate ( m_summonObjectInstance );

		summonObj.transform.position = startPos;
		summonObj.transform.LookAt(dest);

		InitSummonObject(summonObj);
	}
	
	protected void InitSummonObject(GameObject go)
	{
		m_posionArea = go.GetComponent<PigPosionArea> ();

		m_posionArea.m_damageZone.ownSkill = this;

		m_posionArea.targetSize = m_movementDistance;

		// Grows over the move window and shrinks over 1 s; e.g. a 15-frame window gives 0.5 s
		// growth and a lifetime of 3 + 0.5 + 1 = 4.5 s with the default m_damageLifeTime.
		float fadeInTime = moveFrameCount / 30f;
		float fadeOutTime = 1.0f;

		m_posionArea.targetGrowUpTime = fadeInTime;
		m_posionArea.targetGrowDownTime = fadeOutTime;
		m_posionArea.lifeTime = m_damageLifeTime + fadeInTime + fadeOutTime;
	}
}
