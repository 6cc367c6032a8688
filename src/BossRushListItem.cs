/*
 * Shows one boss rush dungeon in a list: name, recommended level, difficulty pips, remaining
 * entries, a countdown to the daily reset and a level lock. It raises Enter from its enter button
 * and opens the info panel from its info button. SetData stores the data and starts
 * UpdateResetTime once per second. UpdateUIState and LoadImage run from SetData and again from
 * OnEnable, but act only after SetData has run and while the object is active. Awake reads the
 * character level and the reference server time once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WcfRestServiceJalvizo.Common;

public class BossRushListItem : MonoBehaviour 
{
	//type ///////////////////////////
	public delegate void EnterCB(BossRushData data);
	
	// const /////////////
    private const int c_enterCountMax = 1;
	
	//event ///////////////////////
	public event EnterCB Enter;
	
	// component ///////////////////////////
	[SerializeField]	private SpriteText	m_dungeonName;
	[SerializeField]	private UIStateToggleBtn	m_rcmdLevel;
	[SerializeField]	private UIStateToggleBtn[]	m_difficulties;
	[SerializeField]	private SpriteText	m_dungeonCount;
	[SerializeField]	private SpriteText	m_limitTime;
	[SerializeField]	private UIStateToggleBtn	m_lock;
	[SerializeField] private GameObject m_upToDateGroup;
	[SerializeField] private GameObject m_updateSoonGroup;
	[SerializeField]	private PortraitLoader	m_bossRushImg;
	[SerializeField]	private UIButton	m_enterBtn;
	[SerializeField]	private UIButton	m_infoBtn;
	[SerializeField]	private Color		m_availableColor;
	[SerializeField]	private Color		m_lockedColor;
	
	// member //////////////////////////////
	private bool m_init;
	private bool m_imgLoaded;
	private BossRushInfoPanelController m_infoPanel;
	private BossRushData m_data;
	private int m_charLevel;
    /// <summary>
    /// The server time taken in Awake. Both the daily reset check and the countdown are measured
    /// from it.
    /// </summary>
    private int m_checkServerTime;
    private bool m_itemLocked;

    static string s_formatStr_limitTime;
	
	//procedure ///////////////////////////
	
	private void Awake()
	{
		m_enterBtn.scriptWithMethodToInvoke = this;
		m_enterBtn.methodToInvoke = "OnEnterBtn";
		
		m_infoBtn.scriptWithMethodToInvoke = this;
		m_infoBtn.methodToInvoke = "OnInfoBtn";
		
		m_charLevel = SystemManager.Instance.userInfo.user.Level;

        if (s_formatStr_limitTime == null)
        {
            ui_stringTbl strTable = DefaultDBAccessor.Instance.UIStringTable;
            s_formatStr_limitTime = strTable.GetPreloadedRow(4701).text;
        }

        m_checkServerTime = SystemManager.Instance.serverTime.CurrentServerTime;
	}
	
	public void SetData(BossRushData data)
	{
		m_data = data;

		m_dungeonName.Text = m_data.m_name;
        // Runs at once, then every second until the reset is detected.
        base.InvokeRepeating("UpdateResetTime", 0, 1);
        m_init = true;

		UpdateUIState();
		LoadImage();
	}

	private void UpdateResetTime()
	{
		int hour = 0;
		int min = 0;

        // Once the daily reset has passed, one entry is restored, the repeating timer stops and
        // the UI refreshes. The label then shows 0 hours and 0 minutes.
        if (WcfRestServiceJalvizo.Common.DailyTicket.NeedToResetTicketList(m_checkServerTime))
        {
            m_data.m_remainEnterCount = 1;
            base.CancelInvoke();
            UpdateUIState();
        }
        else
        {          
            //최초 등록시간 ex) 입장 1를 했을때 서버시간으로  DailyTicket에 저장(최초 시간이 기준이라 초는 보정하진 않는다)
            int _remainSec = WcfRestServiceJalvizo.Common.DailyTicket.getDtimeSecFromNowSec(m_checkServerTime) + DailyTicket.ONE_DAY_TIME_SECOND_UNIT;
            int _currentServerTime = SystemManager.Instance.serverTime.CurrentServerTime;
            int _remainSecNow = _remainSec - _currentServerTime;//남은 하루동안 시간 - 지금 현재시간==>현재 기준 하루에 시간(하루에 다시 수치가 셋팅되니까)
            _remainSecNow += 60;//1분 보정
            // Whole hours come first, then whole minutes of the remainder. If the units are 3,600
            // and 60 seconds, 5,430 seconds left becomes 5,490 after the added 60: that gives 1
            // hour, and the remaining 1,890 seconds give 31 minutes.
            hour = _remainSecNow / DailyTicket.ONE_HOUR_TIME_SECOND_UNIT;
            _remainSecNow %= DailyTicket.ONE_HOUR_TIME_SECOND_UNIT;
            min = _remainSecNow / DailyTicket.ONE_MINUTE_TIME_SECOND;

        }

        m_limitTime.Text = string.Format(s_formatStr_limitTime, hour, min);
	}
	
	public void SetInfoPanel(BossRushInfoPanelController panel)
	{
		m_infoPanel = panel;
	}
	
	private void UpdateUIState()
	{		
		// Skipped until SetData has run and while the object is inactive; OnEnable repeats it when
		// the object is activated.
		if(gameObject.activeInHierarchy && m_init)
		{
			SetDifficulty();
			
			// A dungeon marked unavailable shows the update-soon group and disables its info
			// button. An available dungeon below the required level shows the lock with that
			// level. Entering needs both checks passed and at least one remaining entry.
			bool charLevelNotInRange = m_charLevel < m_data.m_levelReq;
			bool itemLocked = !m_data.m_available;
            bool enterCountAvailable = m_data.m_remainEnterCount > 0;

			
			bool enterAvailable = !(charLevelNotInRange || itemLocked);
			bool lockVisible = !itemLocked && charLevelNotInRange;
            // The info panel receives only the level check, not availability.
            m_itemLocked = charLevelNotInRange;

			m_updateSoonGroup.SetActive(itemLocked);
			m_upToDateGroup.SetActive(!itemLocked);

			//enterable
			m_lock.controlIsEnabled = lockVisible;
				
            // The lock state and the difficulty pips are set again one frame later.
            StartCoroutine(UpdateUI_Late(lockVisible));		

            m_enterBtn.controlIsEnabled = enterAvailable && enterCountAvailable;
			m_infoBtn.controlIsEnabled = !itemLocked;
			
			m_bossRushImg.sprite.Color = enterAvailable ? Color.white : Color.black;
			
			m_dungeonName.Color = enterAvailable ? m_availableColor : m_lockedColor;
			m_dungeonCount.Text = string.Format("({0}/{1})", m_data.m_remainEnterCount, c_enterCountMax);
			
            m_lock.Text = lockVisible ? "Lv. " + m_data.m_levelReq : string.Empty;

            // Under the GameForge service, a recommended level of "0" shows a fixed string and
            // other values get a label prefix. Other services show the raw text.
            if (SystemManager.Instance.serviceMgr.currentService == ServiceType.GameForge)
            {
                   if ( m_data.m_rcmdLevelText == "0")
                    {
                     m_rcmdLevel.Text = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(10014).text;
                    }
                    else
                    {
                    m_rcmdLevel.Text = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(4703).text + " " + m_data.m_rcmdLevelText;
                    }
                
            }
            else
            {
                 m_rcmdLevel.Text = m_data.m_rcmdLevelText;
            }

            m_rcmdLevel.Color = enterAvailable ? m_availableColor : m_lockedColor;
		}
	}
	
	private IEnumerator UpdateUI_Late(bool lockValue)
	{
		yield return null;
		
		m_lock.controlIsEnabled = lockValue;
		
		SetDifficulty();
	}
		
	private void LoadImage()
	{
		// Loads the image once per item, from the path with the dungeon code appended.
		if(gameObject.activeInHierarchy && m_init && !m_imgLoaded)
		{
			string bossRushPilePath = "Textures/UI/IMG/BossRush/BossRushImg_";
			
			m_bossRushImg.LoadFromResources(bossRushPilePath + m_data.m_code);
			
			m_imgLoaded = true;
		}
	}
	
	/// <summary>
	/// Enables the first m_difficulty pips and disables the rest; difficulty 2 with 5 pips lights
	/// pips 0 and 1.
	/// </summary>
	private void SetDifficulty()
	{
		int	numDifficulty = m_difficulties.Length;
		int	currentDifficulty = m_data.m_difficulty;
		int i = 0;
		
		for(; i < currentDifficulty; ++i)
		{
			m_difficulties[i].controlIsEnabled = true;
		}
		
		for(; i < numDifficulty; ++i)
		{
			m_difficulties[i].controlIsEnabled = false;
		}
	}
	
	//callback ///////////////////////////
	private void OnEnable()
	{
		UpdateUIState();
		LoadImage();
	}
	
	private void OnInfoBtn()
	{
		if(m_infoPanel != null)
		{
			m_infoPanel.Popup(m_data, m_itemLocked);
		}
	}
	
	private void OnEnterBtn()
	{
		if(Enter != null)
		{
			Enter(m_data);
		}
	}
}
