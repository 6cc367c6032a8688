/*
 * Advances the tutorial one state on every decrease of the remaining count and leaves the final
 * trigger empty.
 */
using UnityEngine;

public class TutorialAliveObserver : AliveConditionObserver
{
    protected override void OnRemainDecreased(BaseCharInfo charInfo)
    {
        SystemManager.Instance.tutorialManager.NextState();


    }

    protected override void FireTrigger(BaseCharInfo charInfo)
    {
        //만약 gm command로 튜토리얼 주체인 몬스터가 죽임을 당했을 때 다음 튜토리얼로 진행이 되는 버그 방지를 위해 DoNothing으로 사용.
    }
}
