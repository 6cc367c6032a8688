/*
 * Builds the login query and hands the server's XML reply to the AccountLoginXmlHandler created in
 * Awake, making itself the handler's owner before parsing.
 */
using UnityEngine;
using Mono.Xml;

public class AccountLoginXmlLoader : XmlLoaderBase
{
	private void Awake()
	{
		m_Handler = new AccountLoginXmlHandler();
	}

	protected override string MakeQuery()
	{
		string szQuery = "t=LOGIN" + MakeUserPWTag ();
		szQuery = GetEncode( szQuery );
		
		return szQuery;
	}
	
	protected override void ProcessXML(string szXml)
	{
		m_Handler.m_Owner = this;
		m_Handler.LoadXml( szXml );
	}
	
	protected override void AffterProcXML()
	{

	}
}
