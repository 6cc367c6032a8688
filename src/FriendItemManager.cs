/*
 * Initializes a friend character's item manager. It resets the arm, then equips every item from
 * the friend record matching the owner's cIdx, falling back to the currently selected friend when
 * no record matches, and marks ready.
 */
using UnityEngine;

public class FriendItemManager : ItemManager
{
	public override void InitializeFromUserInfo(BaseCharInfo charInfo)
	{
		m_costumeChanger = charInfo.GetComponent<ActorCostumeChanger>();

		// 기본팔로 되돌리기. override해서 동작을 다르게 가져가도 좋다.
		costumeChanger.ChagneBaseArm();

		m_itemTbl = SystemManager.Instance.itemTbl;

		UserInfoSystem us = SystemManager.Instance.userInfo;
		Friend selectedFriend;
		if(!us.charInfoSystem.friendsManager.GetFriend(m_owner.cIdx, out selectedFriend))
			selectedFriend = us.charInfoSystem.friendsManager.GetSelectedFriend();

		ClientItemData itemData;
		int count = selectedFriend.m_equipItems.GetItemCount();
		for(int i=0; i < count; ++i)
		{
			itemData = selectedFriend.m_equipItems.GetItem(i);
			TryPushEquip(itemData.iid, itemData, false);      // 여기에서 아이템 장착
		}
        
		m_ready = true;
	}
}
