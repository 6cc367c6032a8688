/*
 * Cylinder-area skill whose effect point follows a bone of the owner's animated model, looked up
 * one frame-end after connecting, with the height pinned to the owner's ground position.
 */
using UnityEngine;
using System.Collections;

public class NovaSkill : CylinderAreaSkill {

    public override void Connect(BaseCharInfo owner)
    {
        base.Connect(owner);

        StartCoroutine(Connect_late(owner));
    }

    protected Transform m_CenterTransform;

    IEnumerator Connect_late(BaseCharInfo owner)
    {
        // The bone search runs at the end of the current frame, not inside Connect.
        yield return new WaitForEndOfFrame();

        //캐릭터 위치정보
        Animation anim = owner.actorCtrler.aniStateController.aniHandler.aniHandle;        
        m_CenterTransform = anim.transform.Find(Find_char_bone_names.Bone_String[2]);    // 중심을 머리 위치로 설정        
    }

    public override Vector3 GetEffectPoint()
    {
        Vector3 point = m_CenterTransform.position;

        point.y = m_ownerChar.m_SelfTransform.position.y;
        return point;
    }
}
