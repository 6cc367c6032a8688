/*
 * Carries one combat event to CombatObserver. For OnPositiveHP the damage field holds the amount
 * of HP restored, and by default a hit flashes and plays its damage animation at full volume.
 */
using UnityEngine;

public class CombatNotifyInfo
{

    public CombatNotifyType notifyType;
    public BaseCombatAgent caller;
    public int damage;
    public bool isCritical;
    public bool useDamagedFlash = true;
    public bool playDamageAni = true;
    public AudioClip sound;
    public float sndVolume= 1.0f;
    public float sndDelay;
    public float sndRandomPitchRange = 0.1f;
    public Vector3 point = Vector3.zero;

    public EffectType effectType;
    public int        effectID;

}
