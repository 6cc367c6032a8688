/*
 * Each bubble element's menutype and state attributes are remembered. The text of a following Text
 * element is resolved through the string table, has each literal backslash-n turned into a
 * newline, and is stored in the owning TutorialBubbleXmlLoader under that pair. A duplicate pair
 * logs an error and keeps the first text. Tags other than bubble, Text and tutorial log an error.
 */
using System;
using System.Collections.Generic;
	
namespace Mono.Xml
{	
	public class TutorialBubbleXmlHandler : BaseXmlHandler
	{
		private MENU_TYPE m_menutype;
		private int m_state;

		public TutorialBubbleXmlHandler() : base()
		{
		}

		public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
		{
			base.OnStartElement(name, attrs);
			
			switch(name)
			{
			case "bubble":
				Dictionary<string,string> attrdict = GetDictFromAttrs(attrs);
				// If either attribute is missing, the previous bubble's menu type and state stay
				// in place for the Text that follows.
				if(attrdict.ContainsKey("state") && attrdict.ContainsKey("menutype"))
				{
					// Enum.Parse matches the enum member name with case sensitivity and throws
					// ArgumentException on an unknown name.
					m_menutype = (MENU_TYPE)Enum.Parse(typeof(MENU_TYPE), attrdict["menutype"]);
					m_state = int.Parse(attrdict["state"]);
				}
				else
				{
					DebugUtil.Error("DialogueXmlLoaderHanlder : not enough attrs for bubble tag");
				}
				break;
			case "Text":
			case "tutorial":
				break;
			default:
				DebugUtil.Error("Unknown tag found : " + name);
				break;
			}
		}
		
		public override void OnChars(string s)
		{
			if(s.Length == 0)
			{
				DebugUtil.Log("OnChars : empty data occured! tag = " + m_szReadingTag + " , s = " + s);
			}
			
			TutorialBubbleXmlLoader owner = m_Owner as TutorialBubbleXmlLoader;
			switch (m_szReadingTag)
			{
			case "Text":
				if(owner.CheckAlreadyAdded(m_menutype, m_state))
				{
					DebugUtil.Error(string.Format("TutorialBubbleXmlHandler : {0}, {1} already added", m_menutype, m_state));
				}
				else
				{
					// The pattern is the two characters backslash and n. For example, a table text
					// "Hi\nthere" is shown on two lines.
					owner.AddText(m_menutype, m_state, GetStringFromTable(s).Replace("\\n", "\n"));
				}
				break;
			}
		}
	}
}
