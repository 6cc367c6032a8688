/// <summary>
/// Loads an icon texture. In package mode it prefixes the path with "Assets/Resources/" and adds
/// ".png" when SystemUtil.HaveExtension reports it missing, so "buff/a" becomes
/// "Assets/Resources/buff/a.png". It then passes the texture from the icon pack loader's callback
/// to SetTexture. Outside package mode it defers to the base loader.
/// </summary>
public class BuffIconLoader : PortraitLoader
{
	public override void LoadFromResources (string path)
	{
		BundleLoadSystem loadSys = SystemManager.Instance.bundleLoadSystem;
		if (loadSys.packageMode)
		{
			string str = "Assets/Resources/" + path;
			string ext = ".png";
			if (!SystemUtil.HaveExtension(str, ext))
			{
				str += ext;
			}
			loadSys.iconPackLoader.LoadIconData(str, OnIconTextureLoaded);
		}
		else
		{
			base.LoadFromResources(path);
		}
	}

	public void OnIconTextureLoaded(UnityEngine.Object obj)
	{
		UnityEngine.Texture tex = obj as UnityEngine.Texture;
		SetTexture(tex);
	}
}
