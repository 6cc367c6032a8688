/*
 * Adds animation events to this object's default clip and routes each event by an integer key to a
 * registered callback, which is called with a null argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationEventAdapter : MonoBehaviour
{
    Dictionary<int, AnimEventAdaptInfo> m_dictEvent = new Dictionary<int, AnimEventAdaptInfo>();

    public void RegistEvent(int key, AnimEventAdaptInfo info, int frame)
    {
        AnimationEvent animEvent = new AnimationEvent();
        animEvent.functionName = "OnAdaptEvent";
        // Frames convert at 30 per second, so frame 45 fires at 1.5 seconds.
        animEvent.time = frame / 30f;
        animEvent.intParameter = key;

        try
        {
            animation.clip.AddEvent(animEvent);
        }
        catch
        {
            DebugUtil.Error("RegistEvent : " + name + " has some error with " + animation.clip.name);
        }

        // A duplicate key throws here, after the event has already been added to the clip.
        m_dictEvent.Add(key, info);
    }

    protected void OnAdaptEvent(int parameter)
    {
        if (!m_dictEvent.ContainsKey(parameter))
        {
            return;
        }

        m_dictEvent[parameter].cbFunc(null);
    }
}
