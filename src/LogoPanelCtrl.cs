/*
 * Forwards logo touches to the current scene main, cast to LogoAndLoginSceneMain.
 */
using UnityEngine;

public class LogoPanelCtrl : MonoBehaviour
{
	public void OnTouch()
	{
		((LogoAndLoginSceneMain)SystemManager.Instance.sceneMain).OnLogoTouch();
	}
}
