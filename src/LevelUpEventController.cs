/*
 * Level-up effect that, on Start, moves to the player character, plays an optional sound, disables
 * player control for the LEVEL_UP_START animation's length and runs that animation. Update watches
 * the animation state, and once it leaves LEVEL_UP_START, stops and schedules this object's
 * destruction.
 */
using UnityEngine;

public class LevelUpEventController : MonoBehaviour
{
    private bool m_isPlay;
    private Transform m_targetTrans;
    private PcInfo m_pcInfo;

    [SerializeField] private AudioClip m_levelUpSoundEffect = null;

    public void Init(PcInfo pcInfo)
    {
        m_pcInfo = pcInfo;
        m_targetTrans = m_pcInfo.transform;
    }

    private void Start()
    {
        // Init must run before Start, normally right after instantiation. Otherwise the null
        // target makes Play return early, m_isPlay stays false and Update never stops or destroys
        // the object.
        Play();
    }

    private void Update()
    {
        if (m_isPlay == false)
            return;

        if (m_pcInfo.actorCtrler.aniStateController.curstate != CHAR_ANI_INDEX.LEVEL_UP_START)
        {
            StopByEnd();
            return;
        }
    }

    private void Play()
    {
        if (m_isPlay == true)
            return;

        if(m_targetTrans == null)
            return;

        transform.position = m_targetTrans.position;

        if(m_levelUpSoundEffect != null)
            SoundManager.Instance.PlayAudioClip(m_levelUpSoundEffect, Vector3.zero);

        m_isPlay = true;
        float aniLength = m_pcInfo.actorCtrler.aniStateController.GetAniLength(CHAR_ANI_INDEX.LEVEL_UP_START);
        SystemManager.Instance.DoPcControlDisable(aniLength);
        m_pcInfo.actorCtrler.aniStateController.RunAni(CHAR_ANI_INDEX.LEVEL_UP_START);
    }

    private void StopByEnd()
    {
        m_isPlay = false;
        // The object stays alive 7 more seconds before destruction.
        Destroy(gameObject, 7);
    }

}
