// Dynamic panel ids (DynamicUISystem.DoLoadUI) under the names the inventory uses.
public static class UIPanelType
{
	public const int UIInvenHeroEquip = (int)DynamicPanels.Item_Tooltip;
}
