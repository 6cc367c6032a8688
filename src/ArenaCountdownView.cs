/*
 * Formats a seconds countdown as minutes and two-digit seconds on a toggle button's text. Once the
 * value drops below a serialized threshold, each new value turns the text red and plays a sound
 * with a shrink-in scale animation. ShowTimeLeft acts only when the value changes, so repeated
 * calls with the same number neither redraw the text nor restart the effect. The text color
 * captured in Awake is put back when the value rises to the threshold or above.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaCountdownView : MonoBehaviour
{
    static readonly Color c_injuryTimeColor = Color.red;

    [SerializeField]
    UIStateToggleBtn m_timeLeft;
    [SerializeField]
    int m_injurySecond;

    int m_curTime;

    bool m_injurySecState;
    Color m_origTextColor;

    const float c_injuryScaleStart = 2f;
    const float c_injuryScaleEnd = 1f;
    const float c_injuryScaleTime = 0.3f;
    const float c_injuryScalePower = 2f;

    void Awake()
    {
        m_origTextColor = m_timeLeft.spriteText.Color;
    }

    public void ShowTimeLeft(int seconds)
    {
        if(m_curTime != seconds)
        {
            // For example, 125 seconds gives min 2 and sec 5, shown as "2:05".
            int min = seconds / 60;
            int sec = seconds % 60;
            m_timeLeft.Text = string.Format("{0}:{1:00}", min, sec);

            // The test is strictly below, so at exactly m_injurySecond the normal color is kept. A
            // new effect coroutine starts for every changed value under the threshold.
            if(seconds < m_injurySecond)
            {
                StartCoroutine(InuryTimeEffect());
            }
            else
            {
                // The flag records that the red color was applied, so the original color is
                // restored only once when leaving the injury range.
                if(m_injurySecState)
                {
                    m_timeLeft.spriteText.Color = m_origTextColor;
                    m_injurySecState = false;
                }
            }

            m_curTime = seconds;
        }
    }

    IEnumerator InuryTimeEffect()
    {
        m_injurySecState = true;

        UISoundManager.instance.PlayUIAdditionalSound(6);

        m_timeLeft.spriteText.Color = c_injuryTimeColor;

        Transform targetTF = m_timeLeft.transform;
        float animStart = Time.time;
        float dist;
        while((dist = Time.time - animStart) <= c_injuryScaleTime)
        {
            // Squaring the progress makes the scale ease in. At 0.15 s of 0.3 s the lerp factor is
            // 0.25, giving scale 2 - 0.25 = 1.75.
            float scaleLerp = UnityEngine.Mathf.Pow(dist / c_injuryScaleTime, c_injuryScalePower);
            float curScale = UnityEngine.Mathf.Lerp(c_injuryScaleStart, c_injuryScaleEnd, scaleLerp);
            targetTF.localScale = Vector3.one * curScale;
            yield return null;
        }
    }

}
