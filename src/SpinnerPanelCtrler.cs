/*
 * Shows a blocking spinner during network waits and a timeout panel from which the player can
 * reconnect. StartSpinner brings the spinner in and can start a ten-second coroutine that raises
 * the timeout panel; StopSpinner dismisses both and cancels that coroutine. The reconnect button
 * checks maintenance status first, then resends the stored packet or falls back to reLogin, which
 * resets user state, raises Timeout once and returns to login.
 */
using UnityEngine;
using System;
using System.Collections;

[ExecuteInEditMode]
public class SpinnerPanelCtrler : MonoBehaviour {
	
    [SerializeField]
	private bool 		    m_hideInEditor = true;
    [SerializeField]
    private UIPanel         m_spinnerPanel;
    [SerializeField]
    private UIStateToggleBtn    m_blocker;
    [SerializeField]
    private UIPanel         m_timeoutMsgPanel;
    [SerializeField]
    private SpriteText      m_reconnectStatus;

    private bool            m_hidden;
	
	private bool            m_spinnerActive = false;
	
	private PacketDef m_packDef = null;
	
	private int             m_reconnectCount = 0;
	/// <summary>
	/// 0 clears the status label and -1 shows row 8015; any other value appends the number to row
	/// 8014's text, so 3 yields that text followed by "3".
	/// </summary>
	public int              ReconnectCount
	{
		get { return m_reconnectCount;}
		set
		{
			string text;
			switch(value)
			{
			case 0:
				text = string.Empty;
				break;
			case -1:
				text = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(8015).text;
				break;
			default :
				text = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(8014).text + value;
				break;
			}
			m_reconnectStatus.Text = text;
			m_reconnectCount = value;
		}
	}

    /******************************************
     **
     ** Events
     **
     ******************************************/
    public EventHandler     Timeout;

    /******************************************
     **
     ** Accessors
     **
     ******************************************/

    public bool Activated
    {
        get { return m_spinnerActive; }
    }


    /******************************************
     **
     ** MonoBehaviours
     **
     ******************************************/

    private void Start()
    {
        // In editor, it does nothing for the prefab
        if (Application.isPlaying)
        {
            if (!m_spinnerActive)
            {
                m_spinnerPanel.StartTransition(UIPanelManager.SHOW_MODE.INSTANTLY_NOT_PLING);
            }

			if (m_hideInEditor)
			{
				m_spinnerPanel.transform.localScale = new Vector3(1f, 1f, 1f);
			}
        }
    }

    /******************************************
     **
     ** Public methods
     **
     ******************************************/

    public void PrepareForScene()
    {
        m_spinnerActive = false;
        SystemUtil.StopSpinner();
        // Subscribes so that leaving the scene cancels the timeout coroutine and drops Timeout
        // handlers.
        SceneController.Instance.CurrentSceneLeft += OnSceneLeave;

        if (UIManager.instance != null)
        {
            m_spinnerPanel.StartTransition(UIPanelManager.SHOW_MODE.INSTANTLY_NOT_PLING);
        }
    }
	
	public void SetupForLoadingScene()
	{
		m_spinnerActive = true;
		SystemUtil.StartSpinner();
		// Marks the spinner active but deactivates the panel's game object instead of bringing it
		// in.
		m_spinnerPanel.gameObject.SetActive(false);
	}
    
    public void StartSpinner(bool useTimeout = true)
    {
        // Spinner coroutine is taken care of by UIPanelBase
        m_spinnerPanel.BringIn();

        SystemUtil.StartSpinner();
		m_spinnerActive	= true;
        if (useTimeout)
        {
            // Started by name so that StopAllCoroutines in StopSpinner or OnSceneLeave can cancel
            // the pending timeout.
            StartCoroutine("CheckTimeoutAndShowMessage");
        }
    }

    public void StopSpinner()
    {
        // The panels are dismissed only while active, but the global spinner and the coroutines
        // are stopped on every call.
        if (m_spinnerActive)
        {
            m_spinnerPanel.Dismiss();
            m_timeoutMsgPanel.Dismiss();	
		}

        SystemUtil.StopSpinner();
        m_spinnerActive	= false;
		StopAllCoroutines();
    }

    public void SetReconnectPacket(PacketDef packet)
    {
        m_packDef = packet;
    }

    public void ClearReconnectPacket()
    {
        m_packDef = null;
    }


    /******************************************
     **
     ** Private Methods
     **
     ******************************************/

    private IEnumerator CheckTimeoutAndShowMessage()
    {
        yield return new WaitForSeconds(10);
		m_timeoutMsgPanel.BringIn();

	}

    private void OnReconnectBtn()
    {
        m_timeoutMsgPanel.Dismiss();

        SystemManager.Instance.networkSRMgr.CheckMaintenanceMode(OnReceiveServiceStat);
    }

    private void OnReceiveServiceStat(NetworkSRManager.ServiceStatus stat)
    {
        if (stat != NetworkSRManager.ServiceStatus.UnderMaintenance)
        {
            // With a stored packet, the counter resets, a fresh timeout starts and the packet is
            // resent; without one, reLogin rebuilds the session.
            if (m_packDef != null)
            {
                ReconnectCount = 0;
                StartCoroutine("CheckTimeoutAndShowMessage");
                m_packDef.reSendPacket();
            }
            else
            {
                reLogin();
            }
        }
        else
        {
            DebugUtil.Log("Under maintenance!");

            // The spinner stops, and the popup's OK callback stops the app.
            StopSpinner();
            ui_stringTbl stringTable = DefaultDBAccessor.Instance.UIStringTable;
			string text = stringTable.GetPreloadedRow(8025).text;
            GlobalUIManager.instance.MessageBox.Popup(string.Empty, text, MSG_BTN_STYLE.OK, SystemUtil.QuitOrStopApp);
        }
    }

    private void reLogin()
    {
        if (m_spinnerActive)
        {
            m_spinnerActive = false;
            ReconnectCount=0;
            m_timeoutMsgPanel.Dismiss();
            if (SceneController.Instance.cursceneid == SCENE_ID.LogoAndLogin)
            {
                m_spinnerPanel.Dismiss();
                SystemUtil.StopSpinner();
            }
        }

        GlobalUIManager.instance.CloseAllPanels();

        SystemManager systemManager = SystemManager.Instance;
        systemManager.DoTriggerScenematic(null);
        systemManager.userInfo.ClearEquipDataAll();
        systemManager.userInfo.ClearCharData();
        systemManager.tutorialManager.Reset();
        systemManager.networkSRMgr.StopAllPacketRequests();

        // Handlers run once and are then dropped, so subscribers must register again after
        // returning to login.
        if (Timeout != null)
        {
            Timeout(this, EventArgs.Empty);
        }
        Timeout = null;
        m_packDef = null;
        if (SystemManager.Instance.bundleLoadSystem.packageMode == true)
        {
            SystemManager.Instance.bundleLoadSystem.MoveToLogin();
        }

        SceneController.Instance.GotoScene(SCENE_ID.LogoAndLogin);
    }

    private void OnSceneLeave(object sender,EventArgs args)
    {
        // Cancels any pending timeout, releases cached resources and drops Timeout handlers so
        // they do not outlive the scene.
        StopAllCoroutines();

        SystemManager.Instance.resourceCashSys.ReleaseAllResource();

        Timeout = null;
    }
}
