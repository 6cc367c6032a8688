using UnityEngine;

/// <summary>
/// A prefab or texture load by path through FileSystemUtil; loaded is set once the load has ended.
/// </summary>
public class ResourceLoadHadle
{
	public string assetPath;
	public bool loaded;
	public Object asset;
	public GameObject ReturnObj;
	public Texture texture;
}
