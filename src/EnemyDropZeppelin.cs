/*
 * Dropship variant that flies in a straight line from where it stands to the second path point,
 * skipping the other entries of m_paths and the sail effect. After the drops it flies on to the
 * second after-path point once m_afterDelay has passed, at the same speed as the way in.
 */
using UnityEngine;



public class EnemyDropZeppelin : EnemyDropship {
	
	[SerializeField] Transform[] m_afterPaths;
	[SerializeField] float m_afterDelay = 1.0f;
	
	Vector3 m_start = Vector3.zero;
	
	public override void StartMove()
	{
		if(m_paths.Length == 0)
		{
			DebugUtil.Error("path is empty");
			return ;
		}

		m_start = transform.position;
		
		// Reads m_paths[1], so the array needs at least two entries even though only that one is
		// used as a destination.
		Vector3[] path = new Vector3[2];
		path[0] = transform.position;
		path[1] = m_paths[1].position;
		
		m_state = EnemyDropshipState.Move;
		
		iTween.MoveTo(gameObject, iTween.Hash("path", path, 
											  "time", m_movingTime, 
											  "orienttopath", true, 
											  "easetype", "easeInOutSine",
											  "oncomplete", "OnArrive"));		
	
		
		
		foreach(BaseCharInfo charInfo in m_dropCharacters)
		{
			charInfo.gameObject.SetActive(true);
			
			if( false == charInfo.ready )
				charInfo.Initialize();
		}
	}

	protected override void OnComplete()
    {
        m_state = EnemyDropshipState.Complete;

        Vector3[] path = new Vector3[2];
        path[0] = transform.position;
        path[1] = m_afterPaths[1].position;
		
		float bossDist = Vector3.Distance(m_start, m_paths[1].position);
		float backDist = Vector3.Distance(path[0], path[1]);
		
		// Return time is scaled by distance to keep the outbound speed: 30 units out in 7 s and 15
		// units back gives 15 * 7 / 30 = 3.5 s.
		float backTime = ((backDist * m_movingTime) / bossDist);
			
        iTween.MoveTo(gameObject, iTween.Hash("path", path,
											  "time", backTime,
											  "delay", m_afterDelay,
											  "orienttopath", true,
											  "easetype", "easeInOutSine"));	
	}
}
