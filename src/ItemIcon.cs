/*
 * Icon component that carries item references for display: item data, its iid, an item code and
 * shop data, plus a cooldown. Setting item_gu_id also replaces item_data with the player's item of
 * that iid from the item manager.
 */
using UnityEngine;

public class ItemIcon : GameIcon
{
	[SerializeField]
	private ClientItemData m_itemData = null;
	public ClientItemData item_data
	{
		get
		{
			return m_itemData;
		}
		set
		{
			m_itemData = value;
		}
	}
	
	[SerializeField]
	private int m_iid = 0;
	public int item_gu_id
	{
		get
		{
			return m_iid;
		}
		set
		{
			m_iid = value;
			m_itemData = SystemManager.Instance.userInfo.user.reactor.itemMgr.GetItemFromGUID(m_iid);
		}
	}

	[SerializeField]
	private int m_icode = 0;
	public int item_code
	{
		get
		{
			return m_icode;
		}
		set
		{
			m_icode = value;
		}
	}
	
	[SerializeField]
	private ShopItemData m_shopData = null;
	public ShopItemData shopData
	{
		get
		{
			return m_shopData;
		}
		set
		{
			m_shopData = value;
		}
	}

    [SerializeField]
    protected float m_coolTime = 1.0f;
    public virtual float coolTime
    {
        get
        {
            return m_coolTime;
        }
    }
}
