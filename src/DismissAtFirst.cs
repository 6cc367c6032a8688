/*
 * When Start runs, dismisses the UIPanelManager on this object immediately.
 */
using UnityEngine;

public class DismissAtFirst : MonoBehaviour
{
	void Start()
	{
		gameObject.GetComponent<UIPanelManager>().DismissImmediate();
	}
}
