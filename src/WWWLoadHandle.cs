using UnityEngine;

/// <summary>
/// WWWLoader.Load: the running WWW, set at once so its progress can be read.
/// </summary>
public class WWWLoadHandle : BundleHandleBase
{
	public WWW www;
}
