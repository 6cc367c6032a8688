// Rows of the UI string table (ui_string.csv) the energy gauges show.
public enum UIStringID
{
	UI_STRID_ENERGY_GAUGE_MIN = 3012,
	UI_STRID_ENERGY_GAUGE_MAX = 3013,
	UI_STRID_ENERGY_GAUGE_SEC = 3014,
}
