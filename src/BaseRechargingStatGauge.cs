/*
 * Displays a stat that refills over time on a UI widget: the current count as "x" plus the number,
 * a fill gauge, and either the time left or a MAX label. Subclasses supply the timer and the
 * current and maximum values by overriding Timer, curStat and maxStat. InitializeUI must run
 * first, because it caches the components and the timer that UpdateUI then reads on every slow
 * tick. The localized minute, second and MAX strings are static and shared by every gauge. They
 * are loaded once and reloaded whenever the language changes.
 */
using UnityEngine;

// 자동 충전되는 스탯과 충전 게이지, 남은 충전 시간, 최대 충전에 도달했는지 여부를 표시.
public class BaseRechargingStatGauge : StatUpdate {
    #region Protected Properties

    /// <summary>
    /// The base version logs an error and returns null, so a subclass has to override it.
    /// InitializeUI reads it only once into m_timer, and UpdateUI uses m_timer without a null
    /// check.
    /// </summary>
    protected virtual BaseServerSyncTimer Timer
    {
		get {
			DebugUtil.Error("Timer property must be set");
			return null;
		}
    }

    /// <summary>
    /// Defaults to 1 so that the base class can compute a gauge ratio. Subclasses return the live
    /// value.
    /// </summary>
    protected virtual int curStat
    {
		get {
			return 1;
		}
    }

    protected virtual int maxStat
    {
		get {
			return 1;
		}
    }

    #endregion

    private UIStateToggleBtn m_statCount;
    private UIProgressBar m_gauge;
    
	[SerializeField]
	SpriteText m_remainTimeText;

    private BaseServerSyncTimer m_timer;

    // 캐시 정보값들
    int m_oldStat = -1;
    
    /// <summary>
    /// Static, so the first gauge to initialize loads the strings and subscribes to language
    /// changes, and every later gauge skips both.
    /// </summary>
    private static bool s_init = false;
    private static string s_minText;
    private static string s_secText;
    private static string s_MAXText;

    /// <summary>
    /// s_minText and s_secText are used as string.Format templates that take one number, and
    /// s_MAXText is shown as it is.
    /// </summary>
    private static void LoadString()
    {
        ui_stringTbl stringTable = DefaultDBAccessor.Instance.UIStringTable;

        s_minText = stringTable.GetPreloadedRow((int)UIStringID.UI_STRID_ENERGY_GAUGE_MIN).text;
        s_MAXText = stringTable.GetPreloadedRow((int)UIStringID.UI_STRID_ENERGY_GAUGE_MAX).text;
        s_secText = stringTable.GetPreloadedRow((int)UIStringID.UI_STRID_ENERGY_GAUGE_SEC).text;
    }

    private static void StaticInit() {
        if (!s_init)
        {
            LoadString();

            // Subscribing only inside the s_init guard keeps one handler no matter how many gauges
            // exist, so the strings change when the language does.
            SystemManager.Instance.multiLanguage.LanguageChanged += LoadString;

            s_init = true;
        }
    }

	protected override void InitializeUI ()
	{
        base.InitializeUI();

        StaticInit();

		UpdateInterval = StatUpdateInterval.Slow;

		m_statCount = GetComponent<UIStateToggleBtn>();
		m_gauge = GetComponentInChildren<UIProgressBar>();
        // The Timer property is read only here, so a subclass must be able to return its timer by
        // the time InitializeUI runs.
        m_timer = Timer;

        // A text assigned in the inspector wins. Otherwise the gauge's own spriteText is used, and
        // an error is logged if neither exists.
        if (m_remainTimeText == null)
        {
            if (m_gauge != null)
                m_remainTimeText = m_gauge.spriteText;

            if (m_remainTimeText == null)
                DebugUtil.Error("m_remainTimeText is null and cannot find UIProgressBar component nor its spriteText object");
        }
	}

	protected override void UpdateUI ()
	{
        // null체크. 캐릭터 정보가 아직 전송되지 않은 경우나 기타 등등
        if (charInfo == null)
            return;

		// 스탯과 MAX 스탯
		int curStat = this.curStat;
		int maxStat = this.maxStat;
        
        // 변경되었으면 스탯 텍스트가 변경되고 progress bar 값 리프레시
        if (curStat != m_oldStat)
        {
            m_oldStat = curStat;

            m_statCount.Text = "x" + curStat;

            if (m_gauge != null)
            {
                // The float casts avoid integer division. For example, 3 of 5 gives 0.6, where int
                // division would give 0.
                float progress = (float)curStat / (float)maxStat;
                m_gauge.Value = progress;
            }
        }

        // 남은 시간 정보 계산
        if (m_timer.isRunning)
        {
            int timeLeft = m_timer.TimeLeft;
            string remainTime;
            

            // At least one minute left shows whole minutes only, because of integer division, so
            // the remaining seconds are dropped. Under a minute, seconds are shown.
            if (timeLeft >= Constants.SecondsPerMinute)
                remainTime = string.Format(s_minText, timeLeft / Constants.SecondsPerMinute);
            else
                remainTime = string.Format(s_secText, timeLeft);

            m_remainTimeText.Text = remainTime;
        }
        else
        {
            // A stopped timer is treated as fully recharged.
            m_remainTimeText.Text = s_MAXText;
        }
	}
}
