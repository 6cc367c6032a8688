/*
 * Parses the serialized text asset into IconPackInfo records keyed by name. A "name:" line starts
 * a record that later "mat:" and "tex:" lines fill; the previous record is stored when the next
 * one starts, and the last one after the loop. The loaded flag makes later calls invoke the
 * callback at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//name
//path
//mash*
//mat
//tex


[Serializable]
public class IconPackInfo
{
	public string m_name;
	public string m_material;
	public string m_texture;
}

public class IconPackInfoLoader : MonoBehaviour
{
	public delegate void IconPackInfoLoadCompleatCB();
	private bool m_infoLoad = false;
	public bool infoLoad{
		get{return m_infoLoad;}
	} 
	
	[SerializeField]
	private Dictionary<string,IconPackInfo> m_iconPackInfoDict = new Dictionary<string, IconPackInfo>();
	
	[SerializeField]
	private TextAsset m_textAsset;
	
	public void LoadIconPackInfo(IconPackInfoLoadCompleatCB cb)
	{
		if(infoLoad == true) {cb();return;}
		
		string textName = "Assets/Resources/Xml/Text/IconInfoList.txt";
		string txt ="\r\n";
		
		string[] texts = m_textAsset.text.Split(txt.ToCharArray());
		
		string name = "name:";
		string path = "path:";
		string mash = "mash:";
		string mat = "mat:";
		string tex = "tex:";
		
		string val;
		IconPackInfo info = null;
		
		foreach(string str in texts)
		{
			if(str.Length == 0)continue;
			
			if(str.Contains(name))
			{
				// Prefixes are matched anywhere by Contains but cut from the line start, e.g.
				// "name:IconA" gives "IconA".
				val = str.Substring(name.Length, str.Length - name.Length );
				
				if(info != null)
				{
					// Names must be unique, since Dictionary.Add throws on a repeat.
					m_iconPackInfoDict.Add(info.m_name, info);
				}
				
				info = new IconPackInfo();
				info.m_name = val;
			}
			else
			if(str.Contains(mat))
			{
				val = str.Substring(mat.Length, str.Length - mat.Length);
				// Requires an earlier name: line, as info is still null before the first one.
				info.m_material = val;
			}
			else
			if(str.Contains(tex))
			{
				val = str.Substring(tex.Length, str.Length - tex.Length);
				info.m_texture = val;
			}
		}
		
		if(info != null)
		{
			m_iconPackInfoDict.Add(info.m_name, info);
		}
		
		m_infoLoad = true;
		
		cb();
	}
	
	public IconPackInfo GetIconPackInfo(string name)
	{
		if(m_iconPackInfoDict.ContainsKey(name) == false)return null;
		
		return m_iconPackInfoDict[name];
	}
}
