// Stand-in for the sprite UI plug-in (EZ GUI style): sprites keep their size, texture, uv and colour.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]	// a sprite draws through its own mesh renderer
public abstract class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public bool pixelPerfect;
	public bool autoResize;
	public Color color = Color.white;
	public Vector2 lowerLeftPixel;
	public Vector2 pixelDimensions;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	Texture2D m_texture;

	public Color Color { get { return color; } set { SetColor(value); } }

	// Stand-in only: the texture the sprite shows (the device names the image by it).
	public Texture2D image { get { return m_texture; } }

	public virtual void SetColor(Color c) { color = c; }

	public void SetSize(float w, float h) { width = w; height = h; }

	public void SetTexture(Texture2D tex) { m_texture = tex; UpdateUVs(); }

	public void SetLowerLeftPixel(int x, int y) { lowerLeftPixel = new Vector2(x, y); }

	public void SetPixelDimensions(int x, int y) { pixelDimensions = new Vector2(x, y); }

	// uv rect from the pixel coordinates (lower-left pixel, top-left origin as the callers give it)
	public void UpdateUVs()
	{
		if (m_texture == null || m_texture.width == 0 || m_texture.height == 0) return;
		float w = m_texture.width, h = m_texture.height;
		uvRect = new Rect(lowerLeftPixel.x / w, 1f - (lowerLeftPixel.y + 1f) / h, pixelDimensions.x / w, pixelDimensions.y / h);
		if (pixelPerfect || autoResize) SetSize(pixelDimensions.x, pixelDimensions.y);
	}
}

public class SimpleSprite : SpriteRoot { }

public class AutoSprite : SpriteRoot { }
