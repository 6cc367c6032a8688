// Rows of the UI string table (ui_string.csv) named by the buttons.
public enum ST_UI
{
	TRAINING_MASTER = 3011,
}
