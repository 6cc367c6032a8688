/*
 * Fires a one-shot trigger when a registered character's HP drops to a set percentage. Observe
 * ignores notifiers that are not registered and computes curHP / maxHP * 100. At or below
 * m_lifeConditionPercent it unregisters the notifier before calling FireTrigger.
 */
using UnityEngine;

public class LifeConditionObserver : Observer
{

    [SerializeField]
    private int m_lifeConditionPercent;

    public int lifeConditionPercent
    {
        set { m_lifeConditionPercent = value; }
    }

    public override void Observe(BaseNotifyer notifyer, object arg)
    {
        if (!Exist(notifyer))
        {
            return;
        }

        BaseCharInfo charInfo = (BaseCharInfo)notifyer;
        float hpRatio = charInfo.parameter.curHP / charInfo.parameter.maxHP * 100;

        // With a threshold of 30, a ratio of 25 or exactly 30 fires and 31 does not; unregistering
        // first makes each character fire at most once.
        if (hpRatio > m_lifeConditionPercent)
        {
            return;
        }

        UnRegist(notifyer);
        FireTrigger(charInfo);
    }

    protected virtual void FireTrigger(BaseCharInfo charInfo)
    { 
    }
}
