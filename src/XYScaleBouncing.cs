using UnityEngine;
using System.Collections;

/*
 * script for a UI that is bouning with following sequence.
 * 
 *								___Running. scale-up
 * scale = 0*%				   /	
 *							  /
 *  100%					 /
 *							/	no resizing between.
 *  100%___________________/ <- no animation.
 *							\
 *							 \
 *							  \
 *  100%					   \
 * 							    \__start. scale-down.
 * 
 * scale = 0*%
 */

// Scale will be changed periodically
public class XYScaleBouncing : MonoBehaviour
{
	[SerializeField]
    private bool m_startAtInit = false;
    private float m_startTime;
    private bool m_running = false;
    [SerializeField]
    private float m_cycleTime = 1.0f;
    [SerializeField]
    private float m_baseScale = 1.0f;
	[SerializeField]
	private float m_bouncingScale = 0.15f;

	public bool Running 
	{
		get { return m_running; }
		set 
		{
			if (m_running != value)
			{
				m_running = value;

				// Stopping first keeps a single UpdateScale coroutine alive; turning off restores
				// the base scale.
				StopAllCoroutines();
				if (value)
				{
					StartCoroutine(this.UpdateScale());
				}
				else
				{
					Reset();
				}
			}
		}
	}

	// Use this for initialization
	private void Start() 
	{
        if (m_startAtInit)
        {
            Running = true;
        }
	}
	
	/// <summary>
	/// Name matches Unity's editor Reset message, so the editor may also call it when the component
	/// is reset.
	/// </summary>
	private void Reset()
	{
		this.transform.localScale = Vector3.one * m_baseScale;
	}
	
	private IEnumerator UpdateScale()
	{
        // Real time ignores Time.timeScale, so the pulse keeps running while the game is paused.
        m_startTime = Time.realtimeSinceStartup;
        
		while (true)
		{
            float elapsedTime = Time.realtimeSinceStartup - m_startTime;
            // One full sine cycle per m_cycleTime seconds; at a quarter cycle sin is 1, so with
            // base 1.0 and bouncing 0.15 the scale dips to 0.85, then peaks at 1.15 at three
            // quarters.
            float sineValue = Mathf.Sin(elapsedTime / m_cycleTime * 2.0f * Mathf.PI);
			float scale = m_baseScale - sineValue * m_bouncingScale;

            // Apply it!
			this.transform.localScale = Vector3.one * scale;

			yield return null;
		}
	}
}
