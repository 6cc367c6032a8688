/*
 * Widget references for one job list entry, set by CharCreateController.
 */
using UnityEngine;

public class CharCreateListItem : MonoBehaviour
{
	public	UIStateToggleBtn	JobMark;
	public	UIStateToggleBtn	StateMark;
	public	UIRadioBtn			radio;

	public	UIStateToggleBtn	eventMask;
}
