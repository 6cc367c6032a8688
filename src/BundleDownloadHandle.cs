using UnityEngine;

/// <summary>
/// WWWLoader.LoadBundleFromFileAsync: the bundle read from a file, with its progress.
/// </summary>
public class BundleDownloadHandle : BundleHandleBase
{
	public float progress;
	public AssetBundle asset;
}
