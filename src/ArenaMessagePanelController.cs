/*
 * Shows a one-line arena message panel. Each ShowMessage stops the previous show and dismiss
 * coroutines, dismisses the panel and sets the text. It then brings the panel back in after two
 * frames and dismisses it 3.6 seconds later, optionally playing a sound. PlayRivalKillSound plays
 * a random sound ID from 1 to 3.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaMessagePanelController : BasePanelController
{
    const int c_showDelayFrame = 2;

    const float c_forceDismissTime = 3.6f;

    public enum ArenaSignalType { EnemySpown = 4, TimeBonus = 5 }

    [SerializeField]
    UIStateToggleBtn m_message;

    public void ShowMessage(string message, int arenaSoundID = -1)
    {
        // Stopping every coroutine first keeps an earlier message's timer from dismissing the new
        // message early.
        StopAllCoroutines();
        m_mainPanel.Dismiss();
        m_message.Text = message;
        StartCoroutine(ShowMessage_Late());
        StartCoroutine(DismissMessageAfterDelay());
        // The default of -1 means no sound; any ID of 0 or more is played.
        if(arenaSoundID > -1)
        {
            UISoundManager.instance.PlayUIAdditionalSound(arenaSoundID);
        }
    }

    IEnumerator ShowMessage_Late()
    {
        int delay = 0;
        while(delay < c_showDelayFrame)
        {
            yield return null;
            ++delay;
        }
        m_mainPanel.BringIn();
    }

    IEnumerator DismissMessageAfterDelay()
    {
        yield return new WaitForSeconds(c_forceDismissTime);
        m_mainPanel.Dismiss();
    }

    public void PlayRivalKillSound()
    {
        int start = 1;
        int end = 3;
        
        // The int overload of Random.Range excludes its maximum, hence end + 1 to include 3.
        int soundID = UnityEngine.Random.Range(start, end + 1);
        UISoundManager.instance.PlayUIAdditionalSound(soundID);
    }

}
