/*
 * Fetches tip codes on start, picks one at random, requests its text, then shows it, sets
 * tipLoadComplete and positions the label.
 */
using UnityEngine;

public class LoadingTip : MonoBehaviour 
{
	public bool tipLoadComplete { get { return m_tipLoadComplete; } }
	
	/// <summary>
	/// SpriteText to set text retrieved from Server (or DB)
	/// </summary>
	[SerializeField] private SpriteText m_text = null;
	
	/// <summary>
	/// Position in pixel of m_text field.
	/// </summary>
	[SerializeField] private Vector3 m_posInPixels;
	
	private LoadingTipTbl m_tipTable = null;
	private bool m_tipLoadComplete = false;
	
	private void Awake()
	{
		m_tipTable = DefaultDBAccessor.Instance.loadingTipTbl;
	}

	private void Start () 
	{
		m_tipLoadComplete = false;
		
		m_tipTable.GetCodeList(OnRecvTooltipCodeList);
	}

	private void OnRecvTooltipCodeList(int[] codes)
	{
		int searchIndex = Random.Range(0, codes.Length);

		m_tipTable.GetTipText(codes[searchIndex], OnRecvTooltipText);
	}
	
	private void OnRecvTooltipText(string text)
	{
		m_text.Text = text;
		
		m_tipLoadComplete = true;
		
		Vector2 viewSize = new Vector2(1024.0f, 768.0f);
		
		Camera cam = UIManager.instance.rayCamera;
		
		// Maps a 768-pixel-high layout to world units: with orthographicSize 5, a scale of 10/768
		// turns x = 100 pixels into about 1.30 units.
		float pixelToUnitScale = cam.orthographicSize * 2.0f / viewSize.y;
		
		m_text.transform.localPosition = m_posInPixels * pixelToUnitScale;
	}
}
