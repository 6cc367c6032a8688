/*
 * Plays a three-stage effect: the start clip, then loop repeated until DoEnd is called, then end,
 * after which the parent object is destroyed. Each stage hands off through an animation event that
 * Start places at the very end of its clip.
 */
using UnityEngine;

public class DefenseBufAnimEventConnector : MonoBehaviour 
{
    bool m_endCall;
	
	void Start()
	{
        {
            AnimationEvent animEvent = new AnimationEvent();
            
            animEvent.functionName = "OnStartLast";
            animEvent.time = animation["start"].clip.length;
            // Events added to a shared clip reach every instance using it, so each carries this
            // instance's id and the handlers ignore events with another id.
            animEvent.intParameter = GetInstanceID();

            animation["start"].clip.AddEvent(animEvent);
        }

        {
            AnimationEvent animEvent = new AnimationEvent();
            
            animEvent.functionName = "OnLoopLast";
            animEvent.time = animation["loop"].clip.length;
            animEvent.intParameter = GetInstanceID();

            animation["loop"].clip.AddEvent(animEvent);
        }

        {
            AnimationEvent animEvent = new AnimationEvent();

            animEvent.functionName = "OnEndLast";
            animEvent.time = animation["end"].clip.length;
            animEvent.intParameter = GetInstanceID();

            animation["end"].clip.AddEvent(animEvent);
        }

        animation.Play("start");
    }

    void OnStartLast(int parameter)
    {
        if (parameter != GetInstanceID())
            return;

        animation.Play("loop");
    }

    void OnLoopLast(int parameter)
    {
        if (parameter != GetInstanceID())
            return;

        // After DoEnd the loop is no longer restarted.
        if (m_endCall)
            return;

		animation.Rewind();
		animation.Play("loop");
    }

    public void DoEnd()
    {
        // Only the first call plays end; later calls do nothing.
        if (m_endCall)
            return;

        m_endCall = true;

        animation.Play("end");
    }

    void OnEndLast(int parameter)
    {
        if (parameter != GetInstanceID())
            return;

		GameObject.Destroy(this.gameObject.transform.parent.gameObject);
    }
}
