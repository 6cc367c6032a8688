/*
 * Builds one Skill_Info per skill element from the text of its child tags and passes it to the
 * owning SkillListXmlLoader when the element closes, keyed by the integer code. The name, desc and
 * info texts are keys that GetStringFromTable resolves, and type is a number cast to Skill_Type.
 * The key and the record are reset after each skill.
 */
using UnityEngine;
using System;

namespace Mono.Xml
{
	public class SkillListXmlLoaderHandler : BaseXmlHandler 
	{
		//parsing end up with this
		private Skill_Info m_parsedData;
		private int m_key;
		
		public SkillListXmlLoaderHandler() : base()
		{
		}

		public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
		{
			base.OnStartElement(name, attrs);
			switch (name)
			{
				case "skill":
					m_parsedData = new Skill_Info();
					break;
			}
		}

		public override void OnEndElement(string name)
		{
			base.OnEndElement(name);

			SkillListXmlLoader owner = m_Owner as SkillListXmlLoader;
			switch (name)
			{
				case "skill":
					// 0 marks a missing code, so a skill whose code really is 0 is also dropped.
					if(m_key != 0)
					{
						owner.AddSkillDataInfo(m_key, m_parsedData);
					}
					else 
					{
						DebugUtil.Warning("An skill entry that has no 'code' tag found" 
						     + "(Entry ignored.) Check the skill info xml file.");
					}

					m_key = 0;
					m_parsedData = null;
					break;
			}
		}

		public override void OnChars(string s)
		{
			if(s.Length == 0)
			{
				DebugUtil.Log("OnChars : empty data occured! tag = " + m_szReadingTag + " , s = " + s);
			}

			switch (m_szReadingTag)
			{
				case "code":
					// int.Parse throws FormatException on non-numeric text, and the same holds for
					// type and level_limit.
					m_key = int.Parse(s);
					break;
				case "icon":
					m_parsedData.m_icon = s;
					break;
				case "name":
					m_parsedData.m_name = GetStringFromTable(s);
					break;
				case "type":
					// The number is cast with no range check. For example, "2" becomes Skill_Type
					// value 2 even when no member has that value.
					m_parsedData.m_type = (Skill_Type)(Int32.Parse(s));
					break;
				case "desc":
					m_parsedData.m_desc = GetStringFromTable(s);
					break;
				case "level_limit":
					m_parsedData.m_levelLimit = int.Parse(s);
					break;
				case "info":
					m_parsedData.m_detailedDesc = GetStringFromTable(s);
					break;
			}
		}
	}
}
