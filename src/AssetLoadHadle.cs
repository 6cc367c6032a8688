using UnityEngine;

/// <summary>
/// An asset load by path through FileSystemUtil.CoLoadAsset.
/// </summary>
public class AssetLoadHadle
{
	public string assetPath;
	public bool loaded;
	public Object asset;
}
