/*
 * Exploration-mission goal area. Only actors that the mission rule manager accepts can enter it,
 * and reaching it starts the mission success procedure and deactivates the area.
 */
using UnityEngine;

//탐색미션에서 지정지역에 도달했을때 이벤트처리를 하는 트리거
[AddComponentMenu("Scripts/Animus/Mission/Rule/Exploration/MissionArriveTrigger")]
//임무 트리거
public class MissionArriveTrigger : BaseContectTrigger
{
	private void Start()
	{
		renderer.enabled = false;
		// Makes the collider a trigger immediately instead of waiting for the ready check in
		// UpdateTrigger.
		collider.isTrigger = true;
	}

	public override void Initialize()
	{
		m_eTriggerType = ENUM_TRIGGER_TYPE.Mission;
		base.Initialize();
	}

	protected override bool IsValidGameObject(GameObject obj)
	{
		MissionRuleManager rule = SystemManager.Instance.sceneMain.GetComponent<MissionRuleManager>();

		return rule.IsMissionTriggerActor(obj);
	}

	public override void FireTrigger()
	{
		base.FireTrigger();

		SystemManager.Instance.missionSceneMain.m_RuleMgr.StartMissionSuccessProc();
		gameObject.SetActive(false);
	}
}
