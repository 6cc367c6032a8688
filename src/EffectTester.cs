/*
 * Plays a configured chain of character animations in a loop and spawns a test effect at chosen
 * frames. Start resolves each chain entry's clip name and adds an animation event to clips that
 * have a frame set. Update cross-fades to the next entry whenever playback stops, and the event
 * handler instantiates the effect mapped to the current animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class	EffectTestTriggerInfo
{
	public	CHAR_ANI_INDEX		id			= CHAR_ANI_INDEX.ANI_STAND;
	/// <summary>
	/// Clip frame at which the effect spawns, counted at 30 per second; a negative value means no
	/// effect for this entry.
	/// </summary>
	public	int					frame		= -1;
}
[AddComponentMenu("Animus/Effect/Effect Tester")]
[RequireComponent(typeof(Animation))]
public class EffectTester : MonoBehaviour
{
	[SerializeField]
	private	GameObject[]				m_effects;
	private	string[]					m_animNames;
	[SerializeField]
	private	EffectTestTriggerInfo[]		m_aniChain	= null;
	private	int							m_curAniIndex= -1;
	
	[SerializeField]
	private	Vector3						m_pos		= new Vector3( 0.0f, 1.0f, 1.0f);
	
	private	Dictionary< CHAR_ANI_INDEX, int >		m_paramDIct	= new Dictionary< CHAR_ANI_INDEX, int >();
	private CHAR_ANI_INDEX						m_curAni	= CHAR_ANI_INDEX.ANI_STAND;

	private	float								m_fadeTime	= 0.3f;
	
	
	
	void Start()
	{
		m_animNames			= new string[ m_aniChain.Length ];
		for( int a=0 ; a<m_aniChain.Length ; ++a)
		{
			m_animNames[a]	= Default_ani_names.GetAniStringFromID( m_aniChain[a].id );
		}
		RegistAniEvent();
	}
	
	
	void Update()
	{
		if( animation == null)
			return;
		
		if( animation.isPlaying == false)
		{
			// The index starts at -1, so the first idle frame plays entry 0, and it wraps to 0
			// after the last entry.
			int nextIndex	= nextAniIndex();
			m_curAni		= m_aniChain[ m_curAniIndex].id;
			DebugUtil.Log("next ani = "+m_animNames[m_curAniIndex] );
			animation.CrossFade( m_animNames[ m_curAniIndex], Time.timeScale * GetFadeTime( animation[m_animNames[m_curAniIndex]] ) );
		}
	}
	
	
	int		nextAniIndex()
	{
		++m_curAniIndex;
		if( m_curAniIndex >= m_animNames.Length)
			m_curAniIndex	= 0;
		return m_curAniIndex;
	}



	void	RegistAniEvent()
	{
		AnimationEvent			eventInfo		= new AnimationEvent();
		int						instanceID		= 0;
		for( int i=0 ; i<m_aniChain.Length ; ++i)
		{
			if( m_aniChain[i].frame < 0)
				continue;
			
			eventInfo					= new AnimationEvent();
			eventInfo.functionName		= "OnAniTrigger";
			// Example: frame 15 becomes an event 0.5 s into the clip.
			eventInfo.time				= (float)( m_aniChain[i].frame / 30.0f);
			eventInfo.intParameter		= ( this.GetInstanceID() );
			try
			{
				animation[ m_animNames[i] ].clip.AddEvent( eventInfo );
			}
			catch
			{
				DebugUtil.Error( this.name + " has some error");
			}
			// Effects are indexed in the order of entries that have a frame, so the n-th such
			// entry uses m_effects[n]; an id can carry a frame only once because Add throws on a
			// repeated key.
			m_paramDIct.Add( m_aniChain[i].id, instanceID++ );
		}
	}
	
	
	
	
	void OnAniTrigger(int nParameter)
	{
		GameObject	instance		= (GameObject)Instantiate( m_effects[ m_paramDIct[ m_curAni] ]);
		instance.transform.position	= this.transform.position + m_pos;
		instance.transform.rotation	= this.transform.rotation;
	}
	
	
	float	GetFadeTime(AnimationState state)
	{
		// Example: a 0.25 s clip fades over 0.2 s, and a 1 s clip is capped at 0.3 s.
		float	result		= state.length * 0.8f;
		if( m_fadeTime < result)
			result = m_fadeTime;
		return result;
	}
}
