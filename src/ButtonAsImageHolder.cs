/*
 * At Awake, disables the UIButton on this object so the button is still shown but ignores input.
 */
using UnityEngine;

public class ButtonAsImageHolder : MonoBehaviour
{
	void Awake()
	{
		gameObject.GetComponent<UIButton>().controlIsEnabled = false;
	}
}
