/*
 * Inventory icon grid for the evolution screen that reports a clicked item's GUID through
 * ItemClicked, and ignores clicks on empty cells. The sixteen button handlers each pass their grid
 * position to OnItemIconClick.
 */
using UnityEngine;

public class EvolutionItemIconManager : TownItemIconManager
{
	public delegate void ClickCB(int itemGUID);
	public event ClickCB ItemClicked;
	
	/// <summary>
	/// The icon at oldIndex is cast to ItemIcon and reported only when something is subscribed.
	/// </summary>
	protected override void ProcessClick(int oldIndex)
	{
		if (ItemClicked != null) {
			ItemIcon icon = (ItemIcon)GetIcon(oldIndex);
			ItemClicked(icon.item_gu_id);
		}
	}
	
	/// <summary>
	/// Left empty, so clicking an empty cell does nothing on this screen.
	/// </summary>
	protected override void ProcessNullClick(int oldIndex)
	{
	}
	
	/// <summary>
	/// Each handler passes the two digits of its name as arguments; for example, _23 calls
	/// OnItemIconClick(2, 3).
	/// </summary>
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
}
