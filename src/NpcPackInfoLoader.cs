/*
 * Parses the serialized text asset into NpcPackInfo records keyed by name, committing each record
 * when the next "name:" line starts or after the last line. Besides the name, a "path:" line sets
 * the prefab path, and repeated "mash:", "mat:" and "tex:" lines append to their lists in file
 * order. The loaded flag makes later calls invoke the callback at once; records are read straight
 * from the public dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//name
//path
//mash*
//mat*
//tex*


[Serializable]
public class NpcPackInfo
{
	public string m_name;
	public string m_prefabPath;
	
	public  List<string> m_fbxList = new List<string>();
	public  List<string> m_materialList = new List<string>();
	public  List<string> m_textureList = new List<string>();
}

public class NpcPackInfoLoader : MonoBehaviour
{
	public delegate void NpcPackInfoLoadCompleatCB();
	private bool m_infoLoad = false;
	public bool infoLoad{
		get{return m_infoLoad;}
	} 
	
	[SerializeField]
	public Dictionary<string,NpcPackInfo> m_npcPackInfoDict = new Dictionary<string, NpcPackInfo>();
	
	[SerializeField]
	private TextAsset m_textAsset;
	
	public void LoadNpcPackInfo(NpcPackInfoLoadCompleatCB cb)
	{
		if(infoLoad == true) {cb();return;}
		
		string textName = "Assets/Resources/Xml/Text/NpcInfo.txt";
		string txt ="\r\n";
		
		string[] texts = m_textAsset.text.Split(txt.ToCharArray());
		
		string name = "name:";
		string path = "path:";
		string mash = "mash:";
		string mat = "mat:";
		string tex = "tex:";
		
		string val;
		NpcPackInfo info = null;
		
		foreach(string str in texts)
		{
			if(str.Length == 0)continue;
			
			// Prefixes are tested in the order name, path, mash, mat, tex, and the first one
			// contained anywhere in the line wins.
			if(str.Contains(name))
			{
				val = str.Substring(name.Length, str.Length - name.Length );
				
				if(info != null)
				{
					// Names must be unique, since Dictionary.Add throws on a repeat.
					m_npcPackInfoDict.Add(info.m_name, info);
				}
				
				info = new NpcPackInfo();
				info.m_name = val;
			}
			else
				if(str.Contains(path))
			{
				val = str.Substring(path.Length, str.Length - path.Length);
				info.m_prefabPath = val;
			}
			
			else
				if(str.Contains(mash))
			{
				val = str.Substring(mash.Length, str.Length - mash.Length);
				info.m_fbxList.Add(val);
			}
			
			else
				if(str.Contains(mat))
			{
				val = str.Substring(mat.Length, str.Length - mat.Length);
				info.m_materialList.Add(val);
			}
			
			else
				if(str.Contains(tex))
			{
				val = str.Substring(tex.Length, str.Length - tex.Length);
				info.m_textureList.Add(val);
			}
		}
		
		if(info != null)
		{
			m_npcPackInfoDict.Add(info.m_name, info);
		}
		
		m_infoLoad = true;
		
		cb();
	}
}
