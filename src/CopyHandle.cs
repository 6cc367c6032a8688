using UnityEngine;

/// <summary>
/// FileSystemUtil.Copy: the file read through WWW; bLoad is set once it is read.
/// </summary>
public class CopyHandle
{
	public string szPath;
	public WWW www;
	public bool bLoad;
}
