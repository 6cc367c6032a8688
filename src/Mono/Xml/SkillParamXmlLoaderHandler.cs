/*
 * Reads skill elements whose code and calcatype attributes give the key and the parameter type.
 * calcatype chooses one of three ISkillParamData subclasses. The text of each data child is
 * appended as a float, so the list index follows document order. When the element closes, the
 * filled object goes to the owning SkillParamXmlLoader.
 */
using UnityEngine;

namespace Mono.Xml
{
public class SkillParamXmlLoaderHandler : BaseXmlHandler 
{
	//parsing end up with this
	private ISkillParamData m_parsedData;
	private int m_key;
		
	public SkillParamXmlLoaderHandler() : base()
	{
	}

	public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
	{
		base.OnStartElement(name, attrs);
		switch (name)
		{
		case "skill":
			// Attributes are handled in any order, but only code and calcatype are read.
			for(int i = 0; i < attrs.Length; ++i)
			{
				SetDataFromAttrs(attrs.GetName(i), attrs.GetValue(i));
			}
			break;
		}
	}

	void SetDataFromAttrs(string name, string value)
	{
		switch (name)
		{
		case "code":
			//key
			m_key = int.Parse(value);
			break;
		case "calcatype":
			//type
			switch(value)
			{
			case "calculate_01":
				m_parsedData = new SkillParam_Percent100Based();
				break;
			case "calculate_02":
				m_parsedData = new SkillParam_Percent();
				break;
			case "calculate_03":
				m_parsedData = new SkillParam_Value();
				break;
			}
			break;
		}
	}

	public override void OnEndElement(string name)
	{
		base.OnEndElement(name);

		SkillParamXmlLoader owner = m_Owner as SkillParamXmlLoader;
		switch (name)
		{
		case "skill":
			// 0 marks a missing code attribute, so code 0 is dropped too.
			if(m_key != 0)
			{
				owner.AddSkillParamData(m_key, m_parsedData);
			}
			else 
			{
				DebugUtil.Warning("An skill entry that has no 'code' attribute found" 
				                  + "(Entry ignored.) Check the skill data xml file.");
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
		case "data":
			// Parsing with the invariant culture reads "1.5" the same way on devices whose locale
			// uses a decimal comma.
			m_parsedData.AddValue(float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
			break;
		}
	}
}

}
