/// <summary>
/// Ticket gauge that feeds the base recharging gauge with the global ticket recharge timer, the
/// user's ticket count and a constant maximum.
/// </summary>
public class HeroTicketGage : BaseRechargingStatGauge {

    protected override BaseServerSyncTimer Timer
    {
        get
        {
            return SystemManager.Instance.ticketRechargeTimer;
        }
    }

    protected override int curStat
    {
        get
        {
            return SystemManager.Instance.userInfo.ticket;
        }
    }

    protected override int maxStat
    {
        get
        {
            return 5;  // 5로 고정
        }
    }
}
