/*
 * Puts the loading texture handed over by the user info system onto this full-screen texture,
 * releases that reference, and lets callers show or hide the screen.
 */
using UnityEngine;

public class LoadingScreen : FullSizeGUI_Texture
{
	override protected void Init()
	{
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		base.guiTexture.texture = userInfo.loadingTexture;
		userInfo.loadingTexture = null;
	}

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}
}
