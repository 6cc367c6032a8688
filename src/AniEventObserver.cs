/*
 * Turns animation events from a notifier into character reactions. Observe reads the AniEventInfo
 * argument and switches on its type, and only a footstep does any work: it tells a step-walked
 * actor controller, then plays the footstep sound at 1.0. The sound manager and character info
 * come from this object in Start.
 */
using UnityEngine;

public class AniEventObserver : Observer
{
    public CharSoundManager m_Sound;
    public BaseCharInfo m_CharInfo;
    void Start()
    {
        m_Sound = GetComponent<CharSoundManager>();
        m_CharInfo = GetComponent<BaseCharInfo>();
    }

    public override void Observe(BaseNotifyer notifyer, object arg)
    {
        AniEventInfo info = (AniEventInfo)arg;

        switch (info.Type)
        {
            case AniEventType.Attack:
                OnAttack(info.nActionType);
                break;
            case AniEventType.Skill:
                OnSkill(info.nActionType);
                break;
            case AniEventType.FootStep:
                OnFootStep();
                break;

            default:
                break;

        }
    }

    private void OnAttack(int actionType)
    {
    }

    private void OnSkill(int actionType)
    {
    }

    private void OnFootStep()
    {
        // A controller of another type casts to null and is skipped, but the sound still plays.
        StepWalkedActorController actorCtrler = m_CharInfo.actorCtrler as StepWalkedActorController;
        if(actorCtrler)
        {
            actorCtrler.OnFootStep();
        }
        m_Sound.PlaySound(EnumCharSoundType.FootStep, 1.0f);
    }
}
