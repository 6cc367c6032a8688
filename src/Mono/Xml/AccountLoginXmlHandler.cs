/*
 * Receives the text of each tag in the login reply. Only the err tag is checked, logging when its
 * value is not E_SUC. The other listed tags are matched, but their values are not used.
 */
using UnityEngine;

namespace Mono.Xml
{
    class AccountLoginXmlHandler : XmlHandlerBaseCS
    {
    	public override void OnChars(string s)
    	{
    		if(m_szReadingTag.CompareTo("err") == 0)
    		{
    			if( s.CompareTo("E_SUC") != 0 )
    			{
    				DebugUtil.Log("AccountLoginXmlHandler is failed with 0");
    				return;
    			}
    		}
    		else if(m_szReadingTag.CompareTo("email") == 0)
    		{
    		}
    		else if(m_szReadingTag.CompareTo("cash") == 0)
    		{

    		}
    		else if(m_szReadingTag.CompareTo("coin") == 0)
    		{

    		}
    		else if(m_szReadingTag.CompareTo("level") == 0)
    		{

    		}
    		else if(m_szReadingTag.CompareTo("exp") == 0)
    		{
    			
    		}
    		else if(m_szReadingTag.CompareTo("avatar") == 0)
    		{
    		}
    	}
    }
}
