// An icon (item, skill, portrait) that sits in a UIIconSlot; its label is the control's text.
public class UIIcon : AutoSpriteControlBase
{
	protected bool m_started = false;

	public virtual void Start()
	{
		m_started = true;
	}

	// The item's guid when the icon is an item icon, else 0.
	public int item_gu_id
	{
		get
		{
			ItemIcon itemIcon = this as ItemIcon;
			return (itemIcon != null) ? itemIcon.item_gu_id : 0;
		}
	}
}
