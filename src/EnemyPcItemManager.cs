/*
 * Readies an enemy PC's item manager without equipping items: it resets the arm to the base one,
 * caches the item table and marks ready.
 */
using UnityEngine;

public class EnemyPcItemManager : ItemManager
{ 
    public override void InitializeFromUserInfo(BaseCharInfo charInfo)
    {
        m_costumeChanger = charInfo.GetComponent<ActorCostumeChanger>();

        // 기본팔로 되돌리기. override해서 동작을 다르게 가져가도 좋다.
        costumeChanger.ChagneBaseArm();

        m_itemTbl = SystemManager.Instance.itemTbl;
        m_ready = true;
    }
}
