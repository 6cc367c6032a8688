/*
 * Shows the stamina count as "x" plus the number, along with a recharge countdown. The countdown
 * gives rounded-up minutes from 60 seconds up, seconds below that, and a max text while the timer
 * is not running. The localized strings are static and shared by every instance; they are loaded
 * once and reloaded whenever the language changes.
 */
using UnityEngine;

public class HeroStaminaTime : StatUpdate {
	[SerializeField] private SpriteText  m_rechargeTime;

	private UIStateToggleBtn m_stamina;
    private static string s_minText;
    private static string s_secText;
    private static string s_MAXText;

    private int m_oldStamina = -1;
    private StaminaRechargeSyncTimer stamTimer;
    private static bool s_init = false;

    private static void LoadString()
    {
        ui_stringTbl uiStringTable = DefaultDBAccessor.Instance.UIStringTable;
        s_minText = uiStringTable.GetPreloadedRow(3305).text;
        s_MAXText = uiStringTable.GetPreloadedRow(3306).text;
        s_secText = uiStringTable.GetPreloadedRow(3307).text;
    }

	private static void StaticInit()
	{
        // This flag keeps LoadString from being subscribed to LanguageChanged more than once
        // across instances.
        if (!s_init)
        {
            LoadString();
            SystemManager.Instance.multiLanguage.LanguageChanged += LoadString;
            s_init = true;
        }
    }

	protected override void InitializeUI () 
    {
		base.InitializeUI ();
		StaticInit ();
        UpdateInterval = StatUpdateInterval.Slow;
		m_stamina = GetComponent<UIStateToggleBtn> ();
		// Cached once, so the scene main must already be a TownSceneMain here.
		stamTimer = ((TownSceneMain)SystemManager.Instance.sceneMain).staminaRechargeTimer;
	}

	protected override void UpdateUI () 
    {
		if( null == charInfo )
			return;

		PcParameter pcParam = ( PcParameter )charInfo.parameter;

		if( pcParam.stamina != m_oldStamina ) 
        {
			m_stamina.Text = "x" + pcParam.stamina;
            m_oldStamina = pcParam.stamina;
		}

		if (m_rechargeTime.Text != null) {
			if (stamTimer.isRunning) {
				int timeLeft = stamTimer.TimeLeft;
				string timeText;
                if (timeLeft >= 60)
                {
                    // Rounds up: 61 seconds gives 60 / 60 + 1 = 2 minutes, and 60 seconds gives 59
                    // / 60 + 1 = 1.
                    timeText = string.Format(s_minText, (timeLeft - 1) / 60 + 1);
                }
                else
                {
                    timeText = string.Format(s_secText, timeLeft);
                }
				m_rechargeTime.Text = timeText;
			} else {
				m_rechargeTime.Text = s_MAXText;
			}
		}
	}
}
