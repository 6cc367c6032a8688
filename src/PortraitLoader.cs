/*
 * Fills a SimpleSprite with a texture taken from a web URL or from game resources and sizes its
 * UVs to cover the whole image. Web loads run in a coroutine and decode GIFs separately. Resource
 * loads in package mode try the UI data loader, then a direct load, then an asynchronous load;
 * outside package mode they load asynchronously only. Every path ends in SetTexture.
 */
using UnityEngine;
using System.Collections;

public class PortraitLoader : MonoBehaviour
{
	public const string c_defaultImagePath = "Textures/UI/IMG/Town/town_photo";	// 기본 이미지
	
	[SerializeField] private SimpleSprite m_portrait;
	[SerializeField] private bool m_sizeFixMode;  // Size fix in package mode

	public SimpleSprite sprite { get { return m_portrait; } }
	
	void Awake()
	{
		if(m_portrait == null) {
			m_portrait = GetComponent<SimpleSprite>();
			DebugUtil.Warning(string.Format("PortraitLoader ({0}) : SimpleSprite automatically linked, but It is recommended to link manually.", name));
		}
	}

	public void LoadFromWeb(string url)
	{
		StartCoroutine(LoadFromWeb_Coroutine(url));
	}
	
	IEnumerator LoadFromWeb_Coroutine(string url)
	{
		// A null URL ends the coroutine without loading or logging.
		if(url != null)
		{
			int extCommaPos = url.LastIndexOf('.');
			// GIF detection compares the text after the last '.' with ".gif" exactly, so the match
			// is case-sensitive; a URL without a dot is treated as not GIF.
			bool isGIF = (extCommaPos == -1) ? false : (url.Substring(extCommaPos) == ".gif");
			
			WWW www = new WWW(url);
			
			yield return www;
			
			if(www.error == null)
			{
				if(!isGIF)
				{
					SetTexture(www.texture);
				}
				else
				{
					SetTexture(GIFLoader.loadFromWWW(www));
				}
			}
			else
			{
				DebugUtil.Warning("Error while loading an image from web");
			}
		}
	}
	
	public virtual void LoadFromResources(string path)
	{
		FileSystemUtil fileSystemUtil = FileSystemUtil.Instance;
		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		if(bundleLoadSystem.packageMode)
		{
			// Package lookups use the full asset path with a .png extension, appended when
			// missing.
			string resPath = "Assets/Resources/" + path;
			string extension = ".png";
			if(SystemUtil.HaveExtension(resPath, extension) == false)
			{
				resPath += extension;
			}
			
            
			Texture loadTexture =  bundleLoadSystem.uiDataLoader.GetTexture(resPath);
		    
			// Checks whether this component, its object or the sprite has been destroyed before
			// touching them.
			if(this != null && this.gameObject != null && m_portrait != null)
			{
				if(loadTexture != null)
				{
					SetTexture(loadTexture);
				}
				else
				{
					// Direct resource loads take paths without an extension, so .png is stripped
					// before the fallback load.
					if(SystemUtil.HaveExtension(path, extension))
					{
						path = path.Replace(extension, string.Empty);
					}
					DebugUtil.Log("path = " + path);
	
	                
					loadTexture = FileSystemUtil.Load(path, typeof(Texture)) as Texture;
	
					if(loadTexture != null)
						SetTexture(loadTexture);
					else
						fileSystemUtil.CoInstanceLoadTexture(path, LoadFromResCB, null, true);
				}
			
			}
		}
		else
		{
			fileSystemUtil.CoInstanceLoadTexture(path, LoadFromResCB, null, true);
		}
	}

	/// <summary>
	/// Asynchronous loads can finish after this object is destroyed, so the callback returns early
	/// in that case.
	/// </summary>
	void LoadFromResCB(Texture returnTexture, object loadval) {
		if(this == null || this.gameObject == null || m_portrait == null) {
			return;
		}

		SetTexture(returnTexture);
	}


	public void SetDefaultPicture() {
		LoadFromResources(c_defaultImagePath);
	}
	
	protected void SetTexture(Texture texture)
	{
		m_portrait.SetTexture(texture as Texture2D);
		
		int width = texture.width;
		int height = texture.height;
		
		// Maps the full texture: a 128x64 image gives lower-left pixel (0, 63) and dimensions
		// 128x64.
		m_portrait.SetLowerLeftPixel(0,height - 1);
		m_portrait.SetPixelDimensions(width, height);
		m_portrait.UpdateUVs();

		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		// With size-fix mode in package mode, auto-resize and pixel-perfect are turned off so the
		// sprite keeps its set size.
		if(bundleLoadSystem.packageMode && m_sizeFixMode == true)
		{	
			m_portrait.autoResize = false;
			m_portrait.pixelPerfect = false;
		}
	}
}
