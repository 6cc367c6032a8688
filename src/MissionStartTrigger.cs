using UnityEngine;

public class MissionStartTrigger : BaseContectTrigger
{
	public override void FireTrigger()
	{
		base.FireTrigger();

		MissionSceneMain missionScene = SystemManager.Instance.missionSceneMain;

		//미션 시작의 첫 트리거는 초기화를 해준다.
		missionScene.m_RuleMgr.rule.MisssionStart();

		Destroy(gameObject);
	}
}
