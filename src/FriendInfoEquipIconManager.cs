/*
 * Shows a friend's equipped items in seven slots that are mapped from ten equipment positions:
 * positions 0 to 5 keep their index and 9 becomes slot 6. SetItemArray has to run before any
 * click, because ProcessClick reads the array it builds. A click first raises EquipIconClicked if
 * it has subscribers, then pops up the item tooltip.
 */
using UnityEngine;

public delegate void FriendEquipClickCB(ClientItemData data);

public class FriendInfoEquipIconManager : TownItemIconManager
{
    public override int slot_count { get { return 10; } }

    public event FriendEquipClickCB EquipIconClicked = null;

    private ClientItemData[] m_itemData = null;

    // 슬롯과 장비칸에 따른 인덱스 변환 작업
    static int ConvertEquipIndexForFriendInfo(int oldIndex)
    {
        if (oldIndex == 9)
        {
            return 6;
        }
        else if (oldIndex < 6)
        {
            return oldIndex;
        }

        return -1;
    }

    public override UIIconSlot GetSlot(int index)
    {
        int newIndex = ConvertEquipIndexForFriendInfo(index);

        // Positions that have no slot return null without reaching the base lookup.
        if (newIndex != -1)
        {
            return base.GetSlot(newIndex);
        }

        return null;
    }

    public void SetItemArray(ItemContainer equips)
    {
        // A new array is built on every call, so items from an earlier friend do not carry over.
        m_itemData = new ClientItemData[7];

        for (int i = 0; i < 10; ++i)
        {
            ClientItemData data = equips.GetItem(i);

            if (data != null)
            {
                // Each item is placed by its own Iorder, not by the container index i.
                int convIndex = ConvertEquipIndexForFriendInfo(data.Iorder);
                if (convIndex != -1)
                {
                    m_itemData[convIndex] = data;
                }
            }
        }
    }

    protected override void ProcessClick(int oldIndex)
    {
        int newIndex = ConvertEquipIndexForFriendInfo(oldIndex);

        if (EquipIconClicked != null)
        {
            EquipIconClicked(m_itemData[newIndex]);
        }

        GlobalUIManager.instance.ItemToolTipPanel.Popup(m_itemData[newIndex]);
    }

    protected override void ProcessNullClick(int oldIndex)
    {
        // do nothing
    }

    public virtual void OnInvenIconClick_1() { OnItemIconClick(1, 1); }
    public virtual void OnInvenIconClick_2() { OnItemIconClick(1, 2); }
    public virtual void OnInvenIconClick_3() { OnItemIconClick(1, 3); }
    public virtual void OnInvenIconClick_4() { OnItemIconClick(1, 4); }
    public virtual void OnInvenIconClick_5() { OnItemIconClick(1, 5); }

    public virtual void OnInvenIconClick_6() { OnItemIconClick(1, 6); }
    public virtual void OnInvenIconClick_10() { OnItemIconClick(1, 10); }

}
