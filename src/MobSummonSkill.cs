/*
 * Summons copies of a prefab over time when the skill's complex effect fires. Connect loads the
 * prefab; RunComlexEffect resets the counters and arms generation. UpdateSkill then spawns one
 * copy every m_GenerationInterval seconds, or all of them at once when the interval is 0, until
 * m_maxGenration copies exist. Subclasses hook the start, the stop and per-object setup through
 * the empty virtual methods.
 */
using UnityEngine;
using System;


public class MobSummonSkill : MobBaseSkill
{
	#region SerializeField Attribute
	[SerializeField]private int m_maxGenration = 4;

	[SerializeField]private float m_GenerationInterval = 0.5f;

	[SerializeField]protected string m_summonObjectPath;
	#endregion SerializeField Attribute

	#region Normal Attribute
	protected int m_curGeneration = 0;
	private float m_lastGenration = 0;
	protected GameObject m_summonObjectInstance;
	private bool m_generateStart = false;
	#endregion Normal Attribute
	
	public override void Connect (BaseCharInfo owner)
	{
		base.Connect(owner);

		LoadSummonObject();
	}

	public override void DisConnect()
	{
		base.DisConnect();
		m_summonObjectInstance = null;
	}

	protected virtual void LoadSummonObject()
	{
		// Without a path nothing is loaded and m_summonObjectInstance stays null.
		if(string.IsNullOrEmpty(m_summonObjectPath)) return;

		// 게임 오브젝트로 체크한다.
		string path = m_summonObjectPath;
		m_summonObjectInstance = (GameObject)FileSystemUtil.Load(path);

		// 만약 Null이고, 패키지 모드라면..
		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		// A normal file load is tried first; only when it returns null in package mode is the path
		// converted to a bundle path and loaded from the character bundle.
		if(null == m_summonObjectInstance && bundleLoadSystem.packageMode)
		{
			FileSystemUtil.MakeBundleGameObjPath(ref path);
			DebugUtil.Warning("Summmon path : " + path );
			m_summonObjectInstance = bundleLoadSystem.LoadResource<GameObject>(SCENE_BUNDLE_INFO_PHASE.CHARS, path );
		}
	}

	#region Connector Event
	public override void RunComlexEffect()
	{
		StartGeneration();
	}
	#endregion Connector Event

	#region Generate

	#region Summon Start
	protected virtual void StartGeneration()
	{
		m_lastGenration = 0;
		m_generateStart = true;
		m_curGeneration = 0;
		StartGenerationSubFunc();
	}

	protected virtual void StartGenerationSubFunc()
	{
	}
	#endregion Summon Start

	#region Summon Stop
	private void StopGeneration()
	{
		StopGenerationSubFunc();
		m_generateStart = false;
	}

	protected virtual void StopGenerationSubFunc()
	{
	}
	#endregion Summon Stop

	protected override void UpdateSkill()
	{
		#region Preoprity Check
		if(null == ownerChar) return;
		if(false == ownerChar.alive) return;
		if(false == m_generateStart) return;
		#endregion Preoprity Check

		float curTime = Time.time;
		// m_lastGenration starts at 0, so the first copy appears on the first update once
		// Time.time is at least the interval.
		if(curTime - m_lastGenration < m_GenerationInterval) return;
		m_lastGenration = curTime;

		// 만약 첫번째 소환이랑 종료 시점이 같다면... 
		if(0 != m_GenerationInterval)
		{
			// With interval 0.5 and max 4, each qualifying update spawns one copy, and the update
			// that brings the count to 4 falls through to StopGeneration.
			if(m_maxGenration > GenerateSummonObject()) return;
		}
		else
		{
			// With interval 0 the loop spawns copies until GenerateSummonObject reports the
			// maximum, e.g. four in one frame for max 4.
			while(m_maxGenration > GenerateSummonObject()){}
		}

		StopGeneration();
	}

	/// <summary>
	/// Places the copy at the skill's effect point and rotation, lets InitSummonObject configure
	/// it, and returns the running count that UpdateSkill compares with the maximum.
	/// </summary>
	protected virtual int GenerateSummonObject()
	{
		GameObject summonObj = (GameObject)Instantiate(m_summonObjectInstance);

		summonObj.transform.position = GetEffectPoint();
		summonObj.transform.rotation = GetEffectRotate();

		InitSummonObject(summonObj);

		m_curGeneration++;
		return m_curGeneration;
	}

	protected virtual void InitSummonObject(GameObject go)
	{
	}
	#endregion Generate
	
	public virtual void OnAllSummonDie()
	{
	}
}
