// Where an inventory scan starts (ItemManager.ReadyInvenEnum): ITEM, the first item.
public static class INVEN_TYPE
{
	public const int ITEM = 0;
}
