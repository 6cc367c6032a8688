/*
 * Loads font textures and materials from one asset bundle. LoadFontDataInfo reads texture and
 * material names from the serialized text asset, LoadFont downloads the bundle in a coroutine, and
 * on success OnFontLoadEnd loads each named asset, resolves material shaders, sets shareDataLoad
 * and invokes the stored callback. While shareDataLoad is set, later requests call back at once;
 * Clear resets it. A failed download only logs, so the callback is not invoked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FontPackLoader : MonoBehaviour
{
	[SerializeField]
	private AssetBundle m_bundle;		//リソースバンドル
	[SerializeField]
	private List<Texture> m_fontTextures = new List<Texture>();	//フォントテクスチャLIST
	[SerializeField]
	private List<Material> m_fontMaterials = new List<Material>();	//フォントマテリアルLIST
	
	public delegate void FontDataLoadCompleatCB();
	/// <summary>
	/// Set by LoadFontDataInfo and invoked by OnFontLoadEnd once both lists are filled; a second
	/// request during a running load replaces it.
	/// </summary>
	private FontDataLoadCompleatCB m_loadCompleatCB;
	
	protected List<string> m_texNames = new List<string>();
	protected List<string> m_matNames = new List<string>();
	
	private bool m_shareDataLoad = false;
	public bool shareDataLoad{
		get{return m_shareDataLoad;}
	} 
		
	[SerializeField]
	private TextAsset m_textAsset;
	
	public void LoadFontDataInfo(FontDataLoadCompleatCB cb)
	{
		if(shareDataLoad == true) {cb();return;}
		
		m_loadCompleatCB = cb;
		
		string textName = "Assets/Resources/Xml/Text/GermanFont.txt";
		LoadDataInfo(textName);
	}
	
	protected void LoadDataInfo(string textName)
	{
		// Splitting on the two characters separately turns each CRLF into an empty entry, e.g. the
		// text a CR LF b gives "a", "" and "b"; the empty check below skips those.
		string txt ="\r\n";
		string[] texts = m_textAsset.text.Split(txt.ToCharArray());
		
		SCENE_BUNDLE_INFO_PHASE phase = SCENE_BUNDLE_INFO_PHASE.READY;
		
		foreach(string s in texts)
		{
			if(string.IsNullOrEmpty(s))continue;
		
			switch(s)
			{
			case "//textures":
				phase = SCENE_BUNDLE_INFO_PHASE.TEXTURES;
				continue;
			case "//matrials":
				phase = SCENE_BUNDLE_INFO_PHASE.MATRIALS;
				continue;
			case "//models":
				phase = SCENE_BUNDLE_INFO_PHASE.MODELS;
				continue;
			case "//prefabs":
				phase = SCENE_BUNDLE_INFO_PHASE.CHARS;
				continue;
			case "//sound":
				phase = SCENE_BUNDLE_INFO_PHASE.SOUND;
				continue;
			case "//text":
				phase = SCENE_BUNDLE_INFO_PHASE.XML;
				continue;
			}				
			
			// Only the texture and material sections collect names; lines under the other headers
			// are read and dropped.
			switch(phase)
			{
			case SCENE_BUNDLE_INFO_PHASE.TEXTURES:
				m_texNames.Add(s);
				break;
			case SCENE_BUNDLE_INFO_PHASE.MATRIALS:
				m_matNames.Add(s);
				break;
			}
		}
		
		
		LoadFont();		
	}
	
		
	
	
	public void LoadFont()
	{
		string filePath = BundleLoadSystem.bundleRoot + "f.bin";
		
		
		StartCoroutine(_LoadData(filePath,OnFontLoadEnd));
	}
	
	public void OnFontLoadEnd()
	{
		// Names that fail to load are logged and skipped, so m_fontTextures can be shorter than
		// m_texNames and their indexes need not line up.
		foreach(string texName in m_texNames)
		{
			Texture tex = m_bundle.Load(texName, typeof(Texture)) as Texture;
			
			
			if(tex == null)
			{
				tex = m_bundle.Load(texName, typeof(Texture)) as Texture;
				
				if(tex == null)
				{
					Debug.LogError("LoadMissionUI:Texture: data = " + texName);
					continue;
				}
			}
			
			m_fontTextures.Add(tex);
		}
		
		foreach(string matName in m_matNames)
		{
			Material mat = m_bundle.Load(matName, typeof(Material)) as Material;
			
			
			if(mat == null)
			{
				mat = m_bundle.Load(matName, typeof(Material)) as Material;
				
				if(mat == null)
				{
					Debug.LogError("LoadMissionUI:Material: data = " + matName);
					continue;
				}
			}
			
			string shaderName;
			
			// Each material's shader is looked up again by name; an empty name falls back to the
			// fixed sprite shader name.
			if(string.IsNullOrEmpty(mat.shader.name))
			{
				Debug.LogWarning("shader.name = " + mat.shader.name);
				shaderName = "Sprite/Vertex Colored (Modified)";
			}
			else
			{
				shaderName = mat.shader.name;
			}
			mat.shader = Shader.Find(shaderName);
			
			m_fontMaterials.Add(mat);
		}
		
		m_shareDataLoad = true;
		m_loadCompleatCB(); 
	}
	
	private IEnumerator _LoadData(string packagePath, LoadSceneDataEndCB cb)
	{
		DebugUtil.Log("packagePath = " + packagePath);
		
		WWWLoadHandle handle = WWWLoader.Instance.Load(packagePath);
		
		while(handle.state == WWWDownloadState.PENDING)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if(handle.error != null)
		{
			DebugUtil.Log(handle.error);
		}
		else
		{
			m_bundle = handle.www.assetBundle;
			
			if(cb != null)
			{
				cb();
			}
		}
	} 
	
	public void Clear()
	{
	    ClearResource();
	}
	
	private void ClearResource()
	{
		m_shareDataLoad = false;
		m_texNames.Clear();
		m_matNames.Clear();
	    m_fontTextures.Clear();
		m_fontMaterials.Clear();
		// Unload(false) releases the bundle but keeps textures and materials already loaded from
		// it; m_bundle must be set, so Clear belongs after a completed load.
		m_bundle.Unload(false);
		m_bundle = null;
	}
}
