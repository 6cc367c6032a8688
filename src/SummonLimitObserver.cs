/*
 * Calls OnAllSummonDie on the serialized m_summonSkill when the trigger fires.
 */
using UnityEngine;

public class SummonLimitObserver : AliveConditionObserver
{
    [SerializeField]
    private MobSummonSkill m_summonSkill;

    protected override void FireTrigger(BaseCharInfo charInfo)
    {
        m_summonSkill.OnAllSummonDie();
    }
}
