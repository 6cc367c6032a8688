// Layers a portrait is put on: none (not drawn) and the UI.
public enum Layer
{
	None = TagLayerID.Invisible,
	UI = TagLayerID.UI,
}
