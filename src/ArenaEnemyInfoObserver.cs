/*
 * Forwards combat notifications about one enemy player to the info panel. Damage re-selects that
 * enemy on the panel, death re-selects it and then hides the panel, and other notification types
 * are ignored. On a successful unregistration the component destroys itself.
 */
using UnityEngine;

public class ArenaEnemyInfoObserver : Observer
{
    public ArenaEnemyInfoController infoPanel;
    public EnemyPCInfo enemyPCInfo;

    public override void Observe(BaseNotifyer notifyer, object arg)
    {
        // The argument is cast without a check, so every notification sent to this observer must
        // carry a CombatNotifyInfo.
        CombatNotifyInfo cni = (CombatNotifyInfo)arg;

        switch(cni.notifyType)
        {
            case CombatNotifyType.OnDamage:
                infoPanel.SwitchTo(enemyPCInfo);
                break;

            case CombatNotifyType.OnDead:
                infoPanel.SwitchTo(enemyPCInfo);
                infoPanel.HideEnemyInfo();
                break;
        }
    }

    public override bool UnRegist(BaseNotifyer notifyer)
    {
        bool result = base.UnRegist(notifyer);
        if(result)
        {
            GameObject.Destroy(this);
        }
        return result;
    }
}
