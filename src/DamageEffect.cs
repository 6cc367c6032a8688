/*
 * Shows a floating damage number by playing the SpriteText's animation. When that animation ends,
 * Update sends it back to the pool by stopping and hiding its parts and moving it up 2000 units.
 * isUsable reports that stopped state, and ResetForReUse turns everything back on and replays.
 */
using UnityEngine;


public class DamageEffect : PoolableEffect
{
	[SerializeField]
	private	SpriteText					m_text;

	[SerializeField]
	private	VertexAlphaChanger			m_alphaChanger;

	private bool						m_stopped	=	false;


	// Use this for initialization
	void Start ()
	{
		// An instance put to sleep before its first frame stays stopped instead of playing.
		if ( m_stopped == false )
		{
			Play();
		}
	}

	void Play()
	{
		if ( m_text.animation.isPlaying == false )
		{
			m_text.animation.Play();
		}
	}


	// Update is called once per frame
	void Update ()
	{
		if ( m_stopped == false && m_text.animation.isPlaying == false )
		{
			SleepToPool();
		}
	}

	
	public override void SleepToPool()
	{
		m_text.animation.Stop();
		this.enabled				= false;
		m_alphaChanger.enabled		= false;
		m_text.animation.enabled	= false;
		m_text.renderer.enabled		= false;
		m_stopped	= true;
		transform.Translate( Vector3.up * 2000.0f );		
	}
	
	
	
	public override void ResetForReUse()
	{
		this.enabled				= true;
		m_alphaChanger.enabled		= true;
		m_text.animation.enabled	= true;
		m_text.renderer.enabled		= true;
		m_stopped	= false;
		Play();
	}

	
	public string Text
	{
		get
		{
			return m_text.Text;
		}
		set
		{
			m_text.Text			= value;
		}
	}
	
	
	public override bool isUsable
	{
		get
		{
			return m_stopped;
		}
	}
}
