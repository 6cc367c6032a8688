/*
 * Base component for portrait loaders. It holds the image URL, portrait ID and guest ID that
 * subclasses fill in. It checks the local portrait cache before any download and applies a
 * finished texture to the sibling SpriteRoot. The ApplyPortrait overloads do nothing here; each
 * platform loader overrides them.
 */
using UnityEngine;

public class ImgDownLoader : MonoBehaviour
{
    public string m_startName;

    protected string m_imageURL;

    protected long m_portraitID;

    protected long m_guestID;

    protected Texture m_texture;

    public string imageURL
    {
        get
        {
            return m_imageURL;
        }
        set
        {
            m_imageURL = value;
        }
    }

    public long portraitID
    {
        get
        {
            return m_portraitID;
        }
        set
        {
            m_portraitID = value;
        }
    }

	public long guestID
	{
		get
		{
			return m_guestID;
		}
		set
		{
			m_guestID = value;
		}
	}

    public virtual void ApplyPortrait( long snsID )
    {}

    public virtual void ApplyPortrait( string url)
    {}

    public virtual void SetTexture(Texture portraitTexture)
    {
        // The texture is stored and applied only when the object has a renderer; otherwise it is
        // dropped with a warning.
        if (renderer)
        {
			m_texture = portraitTexture;
            GetComponent<SpriteRoot>().SetTexture((Texture2D)m_texture);
			DebugUtil.Log("ImgDownLoader:SetTexture id = " + m_portraitID + ", url = " + m_imageURL + ", m_startName = " + m_startName);
		}
		else
		{
			DebugUtil.Warning ( "ImgDownLoader:SetTexture no renderer : id = " + portraitID );
		}	
    }

	public Texture CheckLocalPortrait()
	{
		if (string.IsNullOrEmpty (imageURL))
		{
			return null;
		}
		
		string url = imageURL;
		
		// The file name is the text after the last slash, e.g. ".../pic/abc.jpg" gives "abc.jpg";
		// with no slash, LastIndexOf returns -1, startPos becomes 0 and the whole URL is used.
		int startPos = url.LastIndexOf ( '/' ) + 1;
		string fileName = url.Substring ( startPos, url.Length - startPos );
		long portID = this.portraitID;

		// A zero portrait ID falls back to the guest ID as the cache key.
		if ( portID == 0 )
			portID = guestID;
		
		Texture loadedTexture = null;
		string reDirectUrl = SystemManager.Instance.socialNetworkSystem.localPortraitMgr.GetPortrait ( ref loadedTexture, portID, fileName );
		
		if ( loadedTexture != null )
		{
			return loadedTexture;
		}
		else if ( reDirectUrl != null )
		{
			// When the cache gives a redirect URL instead of a texture, the stored URL is replaced
			// with it and null is still returned.
			imageURL = reDirectUrl;
			return null;
		}
		
		return null;
	}
}
