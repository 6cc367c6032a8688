/*
 * A single buff icon with a whole-second countdown. Setup stores the info and time-over callback,
 * loads the icon sprite and starts Running. Running counts down showTime, starts blinking at
 * alertTime, blinks three times faster from injuryTime, and calls the callback with the icon ID
 * when time runs out. ResetTimer stops every coroutine, the blink included, and restarts from the
 * full time. GamePause toggles a flag that Running waits on between ticks, and the time spent
 * waiting is not counted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffIcon : MonoBehaviour
{
    public delegate void TimeOverCB(int iconID);

    enum State
    {
        Normal,
        Alert,
        Injury
    }

    [SerializeField]
    PortraitLoader m_sprite;

    [SerializeField]
    SpriteText m_timeText;
    
    BuffIconInfo m_iconInfo;
    TimeOverCB m_timeOverCB;

    State m_state;

    bool m_paused;
    float m_pauseStartTime;
    float m_pausedTime;
    float pausedTime
    {
        get
        {
            return m_pausedTime;
        }
    }

    const float c_blinkTimeFactor_alert = 1f;
    const float c_blinkTimeFactor_injury = 3f;

    /// <summary>
    /// Sets the speed of the blink phase: 1 gives one full fade cycle per second, and 3 gives
    /// three.
    /// </summary>
    float m_blinkTimeFactor = c_blinkTimeFactor_alert;

    public void Setup(BuffIconInfo iconInfo, TimeOverCB callback)
    {
        m_iconInfo = iconInfo;
        m_timeOverCB = callback;

        ResetTimer();
        m_sprite.LoadFromResources(m_iconInfo.path);
    }

    public void ResetTimer()
    {
        // Stopping all coroutines also ends any running Blink, so the sprite color is reset to
        // opaque white just after.
        StopAllCoroutines();

        m_state = BuffIcon.State.Normal;
        m_sprite.sprite.Color = Color.white;
        StartCoroutine(Running());
    }

    IEnumerator Running()
    {
        float timeleft = m_iconInfo.showTime;
        float curTime = Time.time;

        // The loop runs while timeleft is zero or more, so the callback fires only after the time
        // drops below zero.
        while(timeleft >= 0f)
        {
            // Rounding up shows 2.3 seconds left as 3.
            m_timeText.Text = Mathf.CeilToInt(timeleft).ToString();
            // Only one state step happens per tick, so if both thresholds are crossed at once,
            // Injury is entered on the following tick.
            switch(m_state)
            {
                case State.Normal:
                    if(timeleft <= m_iconInfo.alertTime)
                    {
                        m_state = State.Alert;
                        m_blinkTimeFactor = c_blinkTimeFactor_alert;
                        StartCoroutine(Blink());
                    }
                    break;

                case State.Alert:
                    if(timeleft <= m_iconInfo.injuryTime)
                    {
                        m_state = State.Injury;
                        m_blinkTimeFactor = c_blinkTimeFactor_injury;
                    }
                    break;
            }

            float checkTime = curTime;

            // Waits until the next whole second so the displayed number changes on whole-second
            // boundaries. For example, 7.4 seconds left waits 0.4, while an exact 7 waits a full
            // second.
            float waitTime = timeleft - Mathf.Floor(timeleft);
            if(waitTime <= 0f)
            {
                waitTime = 1f;
            }
            yield return new WaitForSeconds(waitTime);


            // Pause is checked only after each wait ends; the time then spent in the pause loop is
            // subtracted from the elapsed time.
            float pauseWaiting = 0f;
            if(m_paused)
            {
                float pauseWaitingStart = Time.time;
                while(m_paused)
                {
                    yield return new WaitForEndOfFrame();
                }
                pauseWaiting = Time.time - pauseWaitingStart;
            }

            curTime = Time.time;
            // For example, starting from 7.4 with a 0.4 wait and no pause leaves exactly 7.0.
            timeleft -= (curTime - checkTime - pauseWaiting);
        }

        if(m_timeOverCB != null)
        {
            m_timeOverCB(m_iconInfo.ID);
        }
    }

    IEnumerator Blink()
    {
        SimpleSprite sprite = m_sprite.sprite;

        float t = 0f;
        while(true)
        {
            // Alpha follows a cosine from 1 down to 0 and back, completing one cycle per unit of
            // t.
            float alpha = Mathf.Cos(t * 2 * Mathf.PI) * 0.5f + 0.5f;

            Color tempC = sprite.Color;
            tempC.a = alpha;

            sprite.Color = tempC;
            t += (Time.deltaTime * m_blinkTimeFactor);

            yield return null;
        }
    }

    /// <summary>
    /// Each call flips the paused state, so calls must alternate between pause and resume.
    /// m_pausedTime records the length of the latest pause.
    /// </summary>
    public void GamePause()
    {
        m_paused = !m_paused;

        if(m_paused)
        {
            m_pauseStartTime = Time.time;
        }
        else
        {
            m_pausedTime = Time.time - m_pauseStartTime;
        }
    }
}
