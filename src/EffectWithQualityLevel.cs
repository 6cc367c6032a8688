/*
 * Marks an effect with a quality level and reports it suitable when that level is at or above the
 * current effect quality option.
 */
using UnityEngine;

public class EffectWithQualityLevel : MonoBehaviour
{
	[SerializeField]
	private	GraphicsOption.Quality		m_qualityLevel;
	
	public	GraphicsOption.Quality		qualityLevel
	{
		get { return m_qualityLevel; }
	}
			
			
	public	bool						isSuitableQualityLevel
	{
		get
		{
			return m_qualityLevel >= SystemManager.Instance.optionManager.GraphicsOption.EffectQuality;
		}
	}
}
