/*
 * Builds one Skill_IconPathData per skill element as a streaming parser calls in. A start tag
 * creates the record, and the text of the icon, filename and filenamedeactive tags fills its key
 * and paths. The end tag hands the record to the owning Skill_IconTableXmlLoader keyed by the icon
 * text, then clears both fields. Entries with no icon are dropped with a warning.
 */
using UnityEngine;

namespace Mono.Xml
{
public class SkillIconPathXmlLoaderHandler : BaseXmlHandler 
{
	//parsing end up with this
	private Skill_IconPathData m_parsedData;
	private string m_key;
		
	public SkillIconPathXmlLoaderHandler() : base()
	{
	}

	public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
	{
		base.OnStartElement(name, attrs);
		switch (name)
		{
		case "skill":
			m_parsedData= new Skill_IconPathData();
			break;
		}
	}

	public override void OnEndElement(string name)
	{
		base.OnEndElement(name);

		// Any owner other than a Skill_IconTableXmlLoader makes this null.
		Skill_IconTableXmlLoader owner = m_Owner as Skill_IconTableXmlLoader;
		switch (name)
		{
		case "skill":
			if(m_key != null)
			{
				owner.AddIconPathData(m_key, m_parsedData);
			}
			else 
			{
				DebugUtil.Warning("An skill icon filename entry that has no 'icon' tag found"
				                  + " (Entry ignored.) Check the skill icon table xml file.");
			}

			// Clearing here keeps a later skill without an icon tag from reusing this key.
			m_key = null;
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
		case "icon":
			m_key = s;
			break;
		case "filename":
			// Path tags must sit inside a skill element, because m_parsedData is null outside one.
			m_parsedData.m_normalPath = s;
			BundleLoadSystem loadsys = SystemManager.Instance.bundleLoadSystem;
			// In package mode only the normal path gets a PNG extension. The deactive path is
			// stored as written.
			if(loadsys.packageMode)
			{
				FileSystemUtil.AttachPNGExtension(ref m_parsedData.m_normalPath);
			}
			break;
		case "filenamedeactive":
			m_parsedData.m_deactivePath = s;
			break;
		}
	}
}

}
