/// <summary>
/// Base of the download handles: where from, how far, and the error if it failed.
/// </summary>
public class BundleHandleBase
{
	public System.Uri uri;
	public WWWDownloadState state = WWWDownloadState.NONE;
	public string error;
}
