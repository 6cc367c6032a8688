/// <summary>
/// Counts the watched characters still alive: each death lowers remainCount, and the last one
/// fires the trigger.
/// </summary>
public class AliveConditionObserver : Observer
{
	public int remainCount { get { return registCount; } }

	public override void Observe(BaseNotifyer notifyer, object arg)
	{
		CombatNotifyInfo info = arg as CombatNotifyInfo;
		if (info == null || info.notifyType != CombatNotifyType.OnDead)
			return;
		if (!Exist(notifyer))
			return;

		UnRegist(notifyer);

		BaseCharInfo charInfo = notifyer as BaseCharInfo;
		OnRemainDecreased(charInfo);
		if (remainCount == 0)
			FireTrigger(charInfo);
	}

	protected virtual void OnRemainDecreased(BaseCharInfo charInfo)
	{
	}

	protected virtual void FireTrigger(BaseCharInfo charInfo)
	{
	}
}
