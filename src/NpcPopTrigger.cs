/*
 * Spawns NPCs when touched. Each configured NpcPopInfo becomes a load request on the NPC
 * generator. When m_bPopAndAttack is set, each spawned NPC targets the main PC and registers the
 * trigger's observer on load. The trigger hides its marker renderers at startup and destroys
 * itself one frame after queuing the spawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialized spawn entry giving the NPC type ID, the parameter ID and the transform whose position
/// and rotation place the spawn.
/// </summary>
[Serializable]
public class NpcPopInfo
{
	public int m_npcID;
	public int m_paramID;
	public Transform m_popTransform;
}
public class NpcPopTrigger : NpcAttackTrigger
{
	[SerializeField]
	private bool m_bPopAndAttack;

	[SerializeField]
	private Transform[] m_SinglePopList;

	[SerializeField]
	private Transform[] m_GroupPopList;

	[SerializeField]
	private NpcPopInfo[] m_singlePopInfomations;

	public override void Initialize()
	{
		base.Initialize();

		for (int i = 0; i < m_SinglePopList.Length; i++)
		{
			m_SinglePopList[i].renderer.enabled = false;
		}

		for (int i = 0; i < m_GroupPopList.Length; i++)
		{
			m_GroupPopList[i].renderer.enabled = false;
		}

		renderer.enabled = false;
	}

	protected override void Enter(Collider other)
	{
		// Replaces the attack-on-touch behavior with spawning.
		StartCoroutine("Load");
	}

	public void PushAttackList(GameObject obj)
	{
		NpcCombatAgent tCombat = obj.GetComponent<NpcCombatAgent>();
		m_ActionList.Add(tCombat);
	}

	public void LoadCompleteCB(GameObject obj, object boxingObj)
	{
		NpcCombatAgent tCombat = obj.GetComponent<NpcCombatAgent>();
		BaseCombatAgent targetAgent = SystemManager.Instance.characterSceneMain.mainPC.m_combatAgent;

		CombatData data = new CombatData(targetAgent, ObserverOption.NOT_PARAMETER_UPDATE);
		// Inserts the main PC's combat agent as a target with NOT_PARAMETER_UPDATE.
		tCombat.CheckInsertTarget(data);

		// The observer is optional, and the spawned NPC is linked to it only when one is assigned.
		if (observer != null)
		{
			tCombat.m_CharInfo.addObserver(observer);
		}
	}

	private IEnumerator Load()
	{
		AfterCreateCallBack callBack = null;

		if (m_bPopAndAttack)
		{
			// Without m_bPopAndAttack, the callback stays null and the NPCs spawn without an
			// assigned target.
			callBack = new AfterCreateCallBack(LoadCompleteCB);
		}

		NpcPopInfo[] popInfos = m_singlePopInfomations;

		//싱글 팝
		for (int i = 0; i < popInfos.Length; i++)
		{
			NpcPopInfo info = popInfos[i];

			NpcLoadParameter param = new NpcLoadParameter();

			param.NpcTypeID = info.m_npcID;
			param.pos = info.m_popTransform.position;
			param.rot = info.m_popTransform.rotation;
			param.paramID = info.m_paramID;
			param.cbFunc = callBack;

			// Each spawn runs as a coroutine on the generator's own component rather than on this
			// trigger.
			SystemManager.Instance.characterSceneMain.npcMgr.m_Generator.StartCoroutine("CreateNpc", param);
		}
		yield return new WaitForEndOfFrame();
		// Destroyed one frame after the requests are queued, so it cannot fire again.
		Destroy(gameObject);
	}
}
