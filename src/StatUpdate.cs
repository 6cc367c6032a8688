/*
 * Base class for stat displays. Start sets the interval option to Moderate and calls the
 * subclass's InitializeUI. It then schedules UpdateUI in one of three ways: every frame by
 * coroutine, once, or repeatedly with InvokeRepeating at 0.1, 0.3, 1 or 5 seconds. charInfo picks
 * the logged-in user on first read or, if there is none, the character scene's main PC.
 */
using UnityEngine;
using System.Collections;

public class StatUpdate : MonoBehaviour
{
    private const float c_intervalFast = 0.1f;
    private const float c_intervalModerate = 0.3f;
    private const float c_intervalSlow = 1f;
    private const float c_intervalNotNoticeable = 5f;

    protected PcInfo m_Char = null;

    /// <summary>
    /// The character is cached once found; if both sources give null, the next read tries again.
    /// </summary>
    protected PcInfo charInfo
    {
        get
        {
            if (m_Char == null)
            {
                if (SystemManager.Instance.userInfo.user != null)
                    m_Char = SystemManager.Instance.userInfo.user;
                    else
                m_Char = (PcInfo)SystemManager.Instance.characterSceneMain.mainPC;
            }
            return m_Char;
        }
    }//init character info

    private bool m_init = false;

    private float m_updateIntervalInSec;

    private StatUpdateInterval m_updateIntervalOption;

    protected StatUpdateInterval UpdateInterval
    {
        get { return m_updateIntervalOption; }
        set
        {
            // A value set before Start is overwritten by the Moderate default, and after Start it
            // is rejected with an error. So only InitializeUI can change the interval.
            if (m_init)
                DebugUtil.Error("StatUpdate : You can change update interval only in Initialization time.");
            else
                m_updateIntervalOption = value;
        }
    }

    // Use this for initialization
    private void Start()
    {
        //default is Moderate
        m_updateIntervalOption = StatUpdateInterval.Moderate;

        InitializeUI();

        SetUpdateRoutine();

        m_init = true;
    }

    private void SetUpdateRoutine()
    {
        if (m_updateIntervalOption == StatUpdateInterval.EveryFrame)
        {
            StartCoroutine(Update_EveryFrame());
        }
        else if (m_updateIntervalOption == StatUpdateInterval.OneShot)
        {
            UpdateUI();
        }
        else
        {
            switch (m_updateIntervalOption)
            {
                case StatUpdateInterval.Fast:
                    m_updateIntervalInSec = c_intervalFast;
                    break;
                case StatUpdateInterval.Moderate:
                    m_updateIntervalInSec = c_intervalModerate;
                    break;
                case StatUpdateInterval.Slow:
                    m_updateIntervalInSec = c_intervalSlow;
                    break;
                case StatUpdateInterval.NotNoticeable:
                    m_updateIntervalInSec = c_intervalNotNoticeable;
                    break;
            }
            // InvokeRepeating finds UpdateUI by name, so the subclass override runs, and the first
            // call happens immediately.
            InvokeRepeating("UpdateUI", 0.0f, m_updateIntervalInSec);
        }
    }

    /// <summary>
    /// The first UpdateUI runs inside Start, and later calls run at each end of frame until the
    /// coroutine stops.
    /// </summary>
    private IEnumerator Update_EveryFrame()
    {
        while (true)
        {
            UpdateUI();
            yield return new WaitForEndOfFrame();
        }
    }

    protected virtual void InitializeUI() { }

    protected virtual void UpdateUI() { }
}
