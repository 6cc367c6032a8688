/*
 * Shows a countdown number by switching a toggle button to the state named after it, for example
 * "3", replaying the panel's entry and playing a beep.
 */
using UnityEngine;

public class CountdownPanelController : MonoBehaviour
{
	//
	// InspectorField
	//
	[SerializeField] UIPanel		m_mainPanel;
	[SerializeField] UIStateToggleBtn m_numbers;



    //
	// Public methods
	//

	public void ShowCountdownNumber(int number)
	{
		m_mainPanel.Dismiss();
		m_numbers.SetToggleState(number.ToString());
		m_mainPanel.BringIn();
		UISoundManager.instance.PlayUIAdditionalSound(CountdownSoundType.Beep);
	}
}
