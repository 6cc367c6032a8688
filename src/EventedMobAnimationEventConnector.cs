/*
 * Adds configured per-frame events to chosen animations, on top of the base connector's
 * registration. Each configured frame becomes an event on its clip. When one fires, the handler
 * works out which configured frame was passed from the clip's current time and notifies observers
 * with that frame's action type. It then makes the character attack with its first weapon.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventedMobAnimationEventConnector : AnimationEventConnector
{
    [SerializeField]
    AttackAniEventInfo[] m_eventedAniEvents;

    public override void RegistAllAni(Dictionary<CHAR_ANI_INDEX, AnimationState> dict)
    {
        base.RegistAllAni(dict);
        RegistEventedAniEvent();
    }

    protected virtual void RegistEventedAniEvent()
    {
        foreach (AttackAniEventInfo ai in m_eventedAniEvents)
        {
            AnimationEvent[] aevt = new AnimationEvent[ai.m_aniEnventInfo.Length];
            ai.m_aniFrameTimes = new float[ai.m_aniEnventInfo.Length];
            for (int j = 0; j < ai.m_aniEnventInfo.Length; j++)
            {
                aevt[j] = new AnimationEvent();
                aevt[j].functionName = "OnEventedAniEvent";
                // Frames convert at 30 per second, so frame 15 becomes 0.5 s; the times are kept
                // in m_aniFrameTimes for GetEventedFrameIndex.
                aevt[j].time = (float)ai.m_aniEnventInfo[j].nFrame / 30f;
                ai.m_aniFrameTimes[j] = aevt[j].time;
                aevt[j].intParameter = GetInstanceID();
                // A failing lookup, such as a name with no clip, is logged and skipped so the
                // other events still register.
                try
                {
                    animation[Default_ani_names.GetAniStringFromID(ai.m_registAniID)].clip.AddEvent(aevt[j]);
                }
                catch
                {
                    DebugUtil.Error("" + name + " has some error");
                }
            }
        }
    }

    void OnEventedAniEvent(int eventParameter)
    {
        if (eventParameter != GetInstanceID())
        {
            return;
        }
        // Only the first configured entry is consulted, whichever clip fired the event.
        AttackAniEventInfo aeinfos = m_eventedAniEvents[0];

        int nFrameIndex = GetEventedFrameIndex(0);
        if (nFrameIndex < 0 || nFrameIndex >= aeinfos.m_aniEnventInfo.Length)
            return;
        AniEventInfo evt = new AniEventInfo();
        evt.Type = AniEventType.Action;
        evt.nActionType = aeinfos.m_aniEnventInfo[nFrameIndex].nActionType;
        notifyObservers(evt);
        charInfo.m_combatAgent.DoAttack(charInfo.GetWeapon(0));

    }



    /// <summary>
    /// Picks the configured frame at or before the clip's current time, assuming the times ascend.
    /// With times {0.5, 1.0, 1.5}, time 0.3 gives -1, 1.2 gives 1 and 1.7 gives 2.
    /// </summary>
    int GetEventedFrameIndex(int AniEventsIndex)
    {
        AttackAniEventInfo aeinfos = m_eventedAniEvents[AniEventsIndex];
        float aniTime = animation[Default_ani_names.GetAniStringFromID(aeinfos.m_registAniID)].time;
        if (aniTime < aeinfos.m_aniFrameTimes[0])
            return -1;
        if (aniTime > aeinfos.m_aniFrameTimes[aeinfos.m_aniFrameTimes.Length - 1])
            return aeinfos.m_aniFrameTimes.Length - 1;
        for (int i = 1; i < aeinfos.m_aniFrameTimes.Length; i++)
        {
            if (aniTime < aeinfos.m_aniFrameTimes[i] && aniTime >= aeinfos.m_aniFrameTimes[i - 1])
                return i - 1;
        }
        return -1;
    }

} // end of class
