/*
 * Runs the in-game quick slot bar for consumable items. InitList places an icon for each item
 * equipped in the quickslot style, and the three click handlers use the item in their slot. A use
 * updates the local count and cooldowns at once, then notifies the server. A failed reply whose
 * error popup returns true removes the icon in the last used slot. A flag that a coroutine clears
 * at end of frame lets only one use through per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 인게임에서 유저가 사용할 소모성 아이템의 아이콘 매니저
/// </summary>
public class MissionItemIconManager : ItemIconManager 
{
	[SerializeField]SkillIconManager m_skillIconMgr;

	//아이템을 두번 눌러서 사용불가능한 루틴이 있어서 방지 코드 추가
	bool m_itemUsedAtThisFrame = false;
	/// <summary>
	/// Only the most recent use is kept, so an error reply acts on whichever slot was used last.
	/// </summary>
	private int m_lastUsedSlotIndex;

	/// <summary>
	/// Inventory order of the first quick slot. Iorder minus this gives the slot index, so Iorder 6
	/// is slot 0 and Iorder 8 is slot 2.
	/// </summary>
	private int m_eqipStart = 6;
	protected override void Initialize()
	{
		base.Initialize();
		InitList();
	}

	public void InitList()
	{
		List<ClientItemData>  itemList = new List<ClientItemData>();
		itemMgr.GetEquipListBySlotType(cItemEquipStyle.ItemEquipStyle.quickslot,ref itemList);
		ItemTableXmlLoader tbl = SystemManager.Instance.itemTbl;
		string iconPath;
		UIIcon icon = null;
		ItemIcon item_icon = null;
		bool show = gameObject.activeInHierarchy;

		foreach (ClientItemData data in itemList) 
		{
			iconPath = tbl.GetItem((uint)data.code).m_iconDataPath;
			iconPath = FileSystemUtil.itemIconPath + iconPath;

			AttachIconObj(data.Iorder - m_eqipStart, LoadIcon(iconPath));

			icon = GetIcon(data.Iorder - m_eqipStart);
			item_icon = (ItemIcon)icon;

			item_icon.item_gu_id = data.iid;
			item_icon.item_code = data.code;

			// A stack of one shows no count.
			if (data.nps > 1)
			{
				item_icon.Text = data.nps.ToString();
			}

			// Icons stay invisible and unclickable while their slot's parent is inactive or player
			// control is disabled.
			show = item_icon.transform.parent.gameObject.activeInHierarchy;
			if (!SystemManager.Instance.PcControlEnable)
			{
				show = false;
			}

			Renderer[] renderers = item_icon.GetComponentsInChildren<Renderer >();
			foreach (Renderer ren in renderers) 
			{
				ren.enabled = show;
			}

			Collider[] colliders = item_icon.GetComponentsInChildren<Collider >();
			foreach(Collider coll in colliders)
			{
				coll.enabled = show;
			}
		}
	}
	private void RemoveItemIcon(int index)
	{
		UIIconSlot slot = GetSlot(index);
		if (slot != null)
		{
			ItemIcon item_icon = GetSlot(index).DetachIcon() as ItemIcon;
			if (item_icon != null)
			{
				Object.Destroy(item_icon.gameObject);
			}
		}
	}

	public override void OnIconClick_1()
	{
		//쿨타임중이면 선입력 받지 않는다
		if (GetSlot(0).coolRunning)
		{
			return;
		}
		OnIconAction(0);
	}
	public override void OnIconClick_2()
	{
		//쿨타임중이면 선입력 받지 않는다
		if (GetSlot(1).coolRunning)
		{
			return;
		}
		OnIconAction(1);
	}
	public override void OnIconClick_3()
	{
		//쿨타임중이면 선입력 받지 않는다
		if (GetSlot(2).coolRunning)
		{
			return;
		}
		OnIconAction(2);
	}

	void OnIconAction(int index)
	{
		if (initInputBlock)
		{return;}

		if(m_itemUsedAtThisFrame)
		{return;}

		// The flag is set before the empty-slot check, so even a click on an empty slot blocks
		// further uses until the end of the frame.
		m_itemUsedAtThisFrame = true;
		StartCoroutine(IconActionDelay());

		if (GetIcon(index) == null) 
		{return;}

		int slot_count = SlotCount;
		int rootCode = ((ItemIcon)GetIcon(index)).item_code;

		BaseCharInfo le_char = SystemManager.Instance.userInfo.user;
		if (!le_char.alive)
		{return;}

		ItemIcon icon = (ItemIcon)GetIcon(index);
		if (icon == null)
		{ return; }

		if (SystemManager.Instance.pause)
		{return;}

		// 수량을 차감하고 결과 값을 받는다.
		int nps_result = itemMgr.TryItemUse(icon.item_gu_id);
		do
		{
			// 수량이 0이다. 삭제한다.
			if (nps_result <= 0)
			{
				// Object.Destroy takes effect at the end of the frame, so the icon's fields can
				// still be read below after its removal.
				RemoveItemIcon(index);
				break;
			}

			// 수량이 1이다. 수량 표시는 제거한다.
			if (nps_result == 1)
			{
				icon.Text = string.Empty;
				break;
			}
			
			// 수량을 표시한다.
			icon.Text = nps_result.ToString();
		}while(false);

		/// 슬롯을 돌면서 쿨타임 공유
		for(int i=0; i<slot_count; ++i)
		{
			// Every slot holding the same item code starts the used item's cooldown. A slot
			// emptied above is skipped because its icon is already detached.
			ItemIcon item_icon = (ItemIcon)GetIcon(i);
			if(item_icon!=null && item_icon.item_code == rootCode)
			{
				//남은 쿨타임 갱신
				GetSlot(i).RunCool(icon.coolTime);
			}
		}

		m_lastUsedSlotIndex = index;
		// 서버측에도 사용 통보
		RequestItemUse(icon.item_gu_id);
	}
 

	/// <summary>
	/// 아이템 사용 요청(사용 통보)
	/// </summary>
	/// <param name="item_gu_id">사용하는 아이템의 고유ID</param>
	void RequestItemUse(int item_gu_id)
	{
		PacketDef requestPacketDef;
		// If no InvenAction packet definition is available, no request is sent and
		// OnReceiveItemUse never runs.
		if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenAction, out requestPacketDef))
		{
			ItemSR itemPacket = (ItemSR)requestPacketDef;
			ReqInvenActionData data;
			data.invenIdx = item_gu_id;
			data.reqType = InvenActionType.use;
			data.seq = 0;

			itemPacket.RequestItemAction(OnReceiveItemUse, data);
		}
	}

	IEnumerator IconActionDelay()
	{
		yield return new WaitForEndOfFrame();
		m_itemUsedAtThisFrame = false;
	}

	/// <summary>
	/// 인벤 아이템 사용 통보 응답.
	/// </summary>
	/// <param name="recvData">수신 데이터</param>
	/// <param name="resultCode">수신 결과 코드</param>
	void OnReceiveItemUse(object recvData, int resultCode)
	{
		// A result code of 0 needs no action, because the local use has already been applied.
		if (resultCode != 0)
		{
			MessageController msg = GlobalUIManager.instance.MessageBox;
			
			if (msg.PopupGlobalError(resultCode))
			{
				DebugUtil.Warning(string.Format("Item use error with slotnum = {0}, resultCode : {1}", m_lastUsedSlotIndex, resultCode));	

				RemoveItemIcon(m_lastUsedSlotIndex);
			}
		}
	}
}
