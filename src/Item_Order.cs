// Equipment orders (slot numbers): the quick slots, ITEM_ORDER_CAP up to ITEM_ORDER_END, hold potions, not gear.
public enum Item_Order
{
	ITEM_ORDER_CAP = 6,
	ITEM_ORDER_END = 9,
}
