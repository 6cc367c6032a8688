/// <summary>
/// XmlLoader.Download: the downloaded XML text.
/// </summary>
public class XMLDownloadHandle : BundleHandleBase
{
	public string szXML;
}
