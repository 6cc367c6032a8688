using UnityEngine;

/// <summary>
/// FileSystemUtil.InstanceLoad: the object to copy and, a frame later, its copy.
/// </summary>
public class FileLoadInfo
{
	public GameObject SrcObj;
	public GameObject ReturnObj;
}
