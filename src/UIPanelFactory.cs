// Dynamic panel ids (DynamicUISystem.DoLoadUI) under the names the treasure box menu uses.
public static class UIPanelFactory
{
	public static class ProductType
	{
		public const int TreasureBoxResult = (int)DynamicPanels.TreasureBoxOpen;
	}
}
