/*
 * Base class for progress-bar stat displays: it caches the UIProgressBar at initialization and
 * lets subclasses push new values.
 */
using UnityEngine;


public class Gage : StatUpdate
{
	protected UIProgressBar m_Progress;
	
	// Use this for initialization
	protected override void InitializeUI()
	{
		m_Progress = GetComponent<UIProgressBar>();
	}

	protected override void UpdateUI()
	{
		DebugUtil.Warning("Gage:UpdateUI is called! need override");
	}
	
	protected void UpdateGageValue(float fValue)
	{
		// Changes of 0.005 or less are skipped: 0.503 over 0.5 is ignored, while 0.51 is applied.
		if( Mathf.Abs(fValue-m_Progress.Value) > 0.005 )
		{
			m_Progress.Value = fValue;
		}
	}
}
