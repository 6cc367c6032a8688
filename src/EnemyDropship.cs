/*
 * Moves a dropship along inspector path points with iTween, then drops its passengers one at a
 * time. Start hides the path markers and the passengers, parents the passengers to the ship and
 * turns off their auto attack. StartMove is called from outside and shows the passengers before
 * starting the flight. iTween's oncomplete message calls OnArrive; Update then waits
 * m_arriveWaitInterval, sends the next passenger jumping to the drop transform with the same index
 * every m_dropInterval, and calls OnComplete after the last one. Subclasses override StartMove,
 * OnArrive and OnComplete.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyDropship : MonoBehaviour {
	
	[System.Serializable]
	public enum EnemyDropshipState
	{
		Ready				=	0,
		Move,
		Arrive,
		Drop,
		Complete,
		Disappear,
	}
	
	[SerializeField] private ComplexEffect m_sailWave;
	[SerializeField] private ComplexEffect m_arriveWave;
	

	[SerializeField] protected EnemyDropshipState m_state;
	[SerializeField] protected Transform[] m_paths;
	[SerializeField] float m_arriveWaitInterval = 0.0f;
	protected float m_arriveTime;

	/// <summary>
	/// Passengers are paired by index with m_dropTransforms, so that list needs at least as many
	/// entries as this one.
	/// </summary>
	[SerializeField] protected List<BaseCharInfo> m_dropCharacters = new List<BaseCharInfo>();
	[SerializeField] List<Transform> m_dropTransforms = new List<Transform>();
	[SerializeField] BaseCharInfo[] m_dropChars;
	[SerializeField] Transform[] m_dropTrans;
	
	int m_curDropIndex = 0;
	float m_dropStartTime;
	
	[SerializeField] protected float m_movingTime = 7.0f;
	[SerializeField] float m_dropInterval = 0.5f;
	
	void Start()
	{
		CheckPath();
		
		DropObjInit();
	}
	
	void CheckPath()
	{
		if(m_paths.Length == 0)
		{
			DebugUtil.Warning("path is empty");
			return ;
		}
		
		foreach( Transform path in m_paths )
		{
			if( path == null )
				continue;

			if( path.renderer != null )
			{
				path.renderer.enabled = false;
			}
		}
	}
	
	void DropObjInit()
	{
		foreach(BaseCharInfo charInfo in m_dropCharacters)
		{
			if(charInfo)
			{
				charInfo.gameObject.SetActive(false);
				charInfo.transform.parent = transform;
				charInfo.fsmAgent.autoAttack = false;
			}
		}
	}
		
	void Update()
	{
		UpdateState();
	}
	
	void UpdateState()
	{
		// Only Arrive and Drop are timed per frame; the other states do nothing here.
		if(EnemyDropshipState.Ready == m_state || EnemyDropshipState.Move == m_state)
			return;

		switch(m_state)
		{
		case EnemyDropshipState.Arrive:     { if(Time.time - m_arriveTime > m_arriveWaitInterval) OnDropStart(); } break;
		case EnemyDropshipState.Drop:		DropUpdate();		break;
		}
	}
	
	public virtual void StartMove()
	{
		if(m_paths.Length == 0)
		{
			DebugUtil.Error("path is empty");
			return ;
		}
		
		m_state = EnemyDropshipState.Move;
		
		// The oncomplete message names OnArrive, which moves the ship into the Arrive state;
		// without it the drop sequence never starts.
		iTween.MoveTo(gameObject, iTween.Hash("path", m_paths, 
											  "time", m_movingTime, 
											  "orienttopath", true, 
											  "easetype", "easeInOutSine",
											  "oncomplete", "OnArrive"));		
		
		if(m_sailWave)
		{
			m_sailWave.Play();
		}
		
		foreach(BaseCharInfo charInfo in m_dropCharacters)
		{
            charInfo.gameObject.SetActive(true);

            if (false == charInfo.ready)
            {
                charInfo.Initialize();

            }
		}
	}
	
	protected virtual void OnArrive()
	{
		m_state = EnemyDropshipState.Arrive;
		
		if(m_sailWave)
		{
			m_sailWave.Stop();
			
			// The sail effect is destroyed after its single use.
			Destroy(m_sailWave.gameObject);
		}
		
		if(m_arriveWave)
		{
			m_arriveWave.Play();
		}
		
		m_arriveTime = Time.time;
	}
	
	void OnDropStart()
	{
		m_state = EnemyDropshipState.Drop;
		
		// With no passengers, the sequence goes straight to OnComplete.
		if(0 == m_dropCharacters.Count)
		{
			OnComplete();
			return ;
		}
		
		m_dropStartTime = Time.time;
	}
	
	void DropUpdate()
	{
		float actTime = Time.time;
		
		// The first drop comes one m_dropInterval after OnDropStart. With 0.5 s and three
		// passengers, drops happen at about 0.5, 1.0 and 1.5 s, and the third one calls
		// OnComplete.
		if(actTime - m_dropStartTime < m_dropInterval)
			return ;
		
		OnDrop();
		
		m_dropStartTime = actTime;
	}
	
	
	void OnDrop()
	{
		m_dropCharacters[m_curDropIndex].actorCtrler.aniStateController.RunAni((CHAR_ANI_INDEX)6500);

		DropshipJumpTracer tracer = m_dropCharacters[m_curDropIndex].gameObject.AddComponent<DropshipJumpTracer>();

		// Jump settings for the tracer, which flies this passenger to the drop transform at the
		// same index.
		tracer.startFrame = 0;
		tracer.endFrame = 20;
		tracer.lobTime = 0.3f;
		tracer.lobHeightValue = 2;
		
		tracer.StartFly(m_dropTransforms[m_curDropIndex].position);

		m_curDropIndex++;
		
		if(m_curDropIndex >= m_dropCharacters.Count)
		{
			OnComplete();
		}
	}
	
	protected virtual void OnComplete()
	{		
		m_state = EnemyDropshipState.Complete;
	}
	
}
