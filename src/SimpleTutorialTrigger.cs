/*
 * Touch trigger that advances the tutorial manager by one state and then deactivates itself so it
 * cannot advance it again.
 */
using UnityEngine;

public class SimpleTutorialTrigger : BaseContectTrigger
{
	public override void FireTrigger()
	{
		base.FireTrigger();

		SystemManager.Instance.tutorialManager.NextState();

		gameObject.SetActive(false);
	}
}
