/*
 * Shows an "N combo!" label, dismissing the panel before bringing it in again after the first
 * time, so each new count brings the panel in afresh.
 */
using UnityEngine;

public class ComboPanelController : BasePanelController {
	[SerializeField] private UIStateToggleBtn m_comboCount;

	private bool m_bringin = false;

	public void ShowComboCount(int combo) {
		string comboText = "{0} combo!";
		m_comboCount.Text = string.Format(comboText, combo);

		if (m_bringin) {
			m_mainPanel.Dismiss();
		}

		m_mainPanel.BringIn(); 
		m_bringin = true;
	}
}
