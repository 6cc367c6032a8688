/*
 * Extends the town item icon grid for the shop by tracking a selection indicator. A click on a
 * filled slot moves the indicator to that slot, offset in Z, and asks DynamicUISystem to load UI 8
 * with that item's shop data. A click on an empty slot resets the indicator. Sixteen click
 * handlers map a 4×4 grid: each passes the two digits of its name to OnItemIconClick.
 */
using UnityEngine;

public class ShopItemIconManager : TownItemIconManager {
	
	#region editor field
	[SerializeField] ItemShopController m_shopCtrler;
    [SerializeField] private UIStateToggleBtn m_selectIndicator;
    /// <summary>
    /// Added to the clicked slot's Z position when placing the indicator.
    /// </summary>
    [SerializeField] private float m_selectIndicatorZOffset = 1f;

    #endregion

    #region public properties
    public ItemShopController shopCtrler
	{
		get { return m_shopCtrler; }
		set { m_shopCtrler = value; }
	}

    /// <summary>
    /// Moves the indicator to layer 31. ProcessClick sets layer 11 when a slot is selected.
    /// </summary>
    public void ResetSelection()
    {
        m_selectIndicator.gameObject.layer = 31;
    }
    #endregion

    #region methods of DynamicUIContainer
    protected override void ProcessClick(int oldIndex)
    {
        UIIconSlot oldSlot = GetSlot(oldIndex);
        Vector3 oldSlotPos = oldSlot.transform.position;
        ItemIcon oldItemIcon = (ItemIcon)oldSlot.icon;

        DynamicUISystem uiSys = UIPanelManager.instance.GetComponent<DynamicUISystem>();

        m_selectIndicator.gameObject.layer = 11;
        m_selectIndicator.transform.position = new Vector3(oldSlotPos.x, oldSlotPos.y, oldSlotPos.z + m_selectIndicatorZOffset);
        // Passes the slot index and IconHandleMode.None along with the icon's shop data.
        uiSys.DoLoadUI(8, this, oldItemIcon.shopData, oldIndex, (int)IconHandleMode.None);
    }

    protected override void ProcessNullClick(int oldIndex)
    {
        ResetSelection();
    }
    #endregion

    #region item click
    public virtual void OnInvenIconClick_11() { OnItemIconClick(1, 1); }

	public virtual void OnInvenIconClick_12() { OnItemIconClick(1, 2); }

	public virtual void OnInvenIconClick_13() { OnItemIconClick(1, 3); }

	public virtual void OnInvenIconClick_14() { OnItemIconClick(1, 4); }

	
	public virtual void OnInvenIconClick_21() { OnItemIconClick(2, 1); }

	public virtual void OnInvenIconClick_22() { OnItemIconClick(2, 2); }

	public virtual void OnInvenIconClick_23() { OnItemIconClick(2, 3); }

	public virtual void OnInvenIconClick_24() { OnItemIconClick(2, 4); }

	
	public virtual void OnInvenIconClick_31() { OnItemIconClick(3, 1); }

	public virtual void OnInvenIconClick_32() { OnItemIconClick(3, 2); }

	public virtual void OnInvenIconClick_33() { OnItemIconClick(3, 3); }

	public virtual void OnInvenIconClick_34() { OnItemIconClick(3, 4); }

	
	public virtual void OnInvenIconClick_41() { OnItemIconClick(4, 1); }

	public virtual void OnInvenIconClick_42() { OnItemIconClick(4, 2); }

	public virtual void OnInvenIconClick_43() { OnItemIconClick(4, 3); }

	public virtual void OnInvenIconClick_44() { OnItemIconClick(4, 4); }
	#endregion
}
