using UnityEngine;

/// <summary>
/// Fits GUITexture to the screen
/// </summary>
[ExecuteInEditMode]
public class FullSizeGUI_Texture : MonoBehaviour 
{
	/// <summary>
	/// Scale mode to support different device resolutions and aspect ratios 
	/// </summary>
	public enum Mode
	{
		/// <summary>
		/// Stretches the quad to cover entire screen.
		/// </summary>
		ScaleToScreen,
		
		/// <summary>
		/// Scales the quad to match desired size, it will not be stretched.
		/// </summary>
		ScaleByDesiredSize,
	}

	[SerializeField] private Mode 	m_mode = Mode.ScaleByDesiredSize;
	
	/// <summary>
	/// The size of the quad at which the end texture looks the best.
	/// This matters only when "scale by desired size" mode is used.
	/// </summary>
	[SerializeField] private int m_desiredSizeX = 1024;
	[SerializeField] private int m_desiredSizeY = 768;
	
	[SerializeField] private bool m_hideInEditor = true;
	
	private void Start () 
	{
		if(Application.isPlaying)
		{
			Init();
		}
	}

	private void OnEnable()
	{
		if(Application.isPlaying)
		{
			guiTexture.enabled = true;
		}
		else if(Application.isEditor)
		{
			guiTexture.enabled = !m_hideInEditor;
		}
	}

	protected virtual void Init()
	{
		// If m_mode matches no case, the inset stays an empty rect.
		Rect get = new Rect();

		switch(m_mode)
		{
		case Mode.ScaleByDesiredSize:
			// Height fills the screen and width follows the desired aspect. At 1024x768 on a
			// screen 600 high, the quad is 800x600, so it may be cropped or letterboxed
			// horizontally.
			float ratio = (float)m_desiredSizeX/(float)m_desiredSizeY;
			float sy = Screen.height;
			float sx = Screen.height*ratio;
			// Sizes are truncated to whole pixels and the offset is half the size, so the quad
			// stays centered.
			get = new Rect((int)(-sx)*0.5f, (int)(-sy)*0.5f, (float)(int)sx, (float)(int)sy);
			break;
		case Mode.ScaleToScreen:
			float sY = Screen.height;
			float sX = Screen.width;
			get = new Rect((int)(-sX)*0.5f, (int)(-sY)*0.5f, (float)(int)sX, (float)(int)sY);
			break;
		}

		guiTexture.pixelInset = get;
	}
}
