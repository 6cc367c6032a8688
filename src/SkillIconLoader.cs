/*
 * Loads an icon texture for the SpriteRoot on the same object, from an asset bundle in package
 * mode or from a file under m_skillIconRoot otherwise, and applies it in the load callback.
 */
using UnityEngine;

public class SkillIconLoader : MonoBehaviour
{
	public static string m_skillIconRoot = string.Empty;

	public void LoadAndChange(string path)
	{
		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		if (bundleLoadSystem.packageMode)
		{
			// In package mode a path without the extension gets ".png" appended, so "icon/a" loads
			// "Assets/Resources/icon/a.png".
			string value = ".png";
			if (!SystemUtil.HaveExtension(path, value))
			{
				path += value;
			}
			bundleLoadSystem.LoadIconData("Assets/Resources/" + path, OnIconTextureLoadEnd);
		}
		else
		{
			FileSystemUtil.Instance.CoInstanceLoadTexture(m_skillIconRoot + path, LoadCB, null, true);
		}
	}

	private void LoadCB(Texture returnTexture, object loadval)
	{
		GetComponent<SpriteRoot>().SetTexture((Texture2D)returnTexture);
	}

	public void OnIconTextureLoadEnd(Object obj)
	{
		Texture textture = (Texture)obj;
		GetComponent<SpriteRoot>().SetTexture((Texture2D)textture);
	}
}
