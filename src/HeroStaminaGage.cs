/// <summary>
/// Stamina gauge that supplies the base recharging gauge with the town scene's stamina recharge
/// timer and the user's current and maximum stamina. The current scene main must be a
/// TownSceneMain, or the cast throws.
/// </summary>
public class HeroStaminaGage : BaseRechargingStatGauge {

    protected override BaseServerSyncTimer Timer
    {
        get
        {
            return ((TownSceneMain)SystemManager.Instance.sceneMain).staminaRechargeTimer;
        }
    }

    protected override int curStat
    {
        get
        {
            return ((PcParameter)SystemManager.Instance.userInfo.user.parameter).stamina;
        }
    }

    protected override int maxStat
    {
        get
        {
            return ((PcParameter)SystemManager.Instance.userInfo.user.parameter).MaxStamina;
        }
    }
}
