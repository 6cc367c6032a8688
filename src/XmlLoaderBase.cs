using Mono.Xml;

/// <summary>
/// An XML loader whose data is the answer to a query: a local file reads as BaseXmlLoader does,
/// otherwise dataURL + "?" + MakeQuery() is downloaded and parsed.
/// </summary>
public class XmlLoaderBase : BaseXmlLoader<XmlHandlerBaseCS>
{
	protected virtual string MakeQuery()
	{
		return string.Empty;
	}

	/// <summary>
	/// "&id=" and the signed-in user's id.
	/// </summary>
	protected string MakeUserPWTag()
	{
		string uid = SystemManager.Instance.userInfo.loginUID;
		return "&id=" + System.Uri.EscapeDataString( uid == null ? string.Empty : uid );
	}

	public override void Load()
	{
		if( m_LocalFile ) {
			base.Load();
			return;
		}
		m_loadState = XML_LOAD_STATE.LOADING;
		StartCoroutine( GetXML( dataURL + "?" + MakeQuery() ) );
	}
}
