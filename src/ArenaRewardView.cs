/*
 * Shows a row of reward icons, each labelled with a quantity and switched to the toggle state that
 * matches its reward type.
 */
using UnityEngine;

public class ArenaRewardView : MonoBehaviour
{
	//
	// InspectorField
	//
	[SerializeField] private UIStateToggleBtn[] m_icons;



	public void Clear()
	{
		for (int i = 0, num = m_icons.Length; i < num; ++i) {
			UIStateToggleBtn icon = m_icons[i];
			icon.controlIsEnabled = false;
			icon.Text = string.Empty;
		}
	}

	/// <summary>
	/// Every icon is cleared first, so a null array, or one shorter than the last, leaves the
	/// unused icons disabled and blank; an entry with qty 5 reads "x5".
	/// </summary>
	public void Setup(ArenaRewardInfo[] infos)
	{
		Clear();
		
		if (infos == null) {
			return;
		}

		for (int i = 0, num = infos.Length; i < num; ++i) {
			UIStateToggleBtn icon = m_icons[i];
			icon.controlIsEnabled = true;
			icon.Text = "x" + infos[i].qty;
			icon.SetToggleState((int)infos[i].type);
		}
	}
}
