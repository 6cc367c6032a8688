/*
 * Plays character clips, chosen by index or EnumCharSoundType, through SoundManager, which builds
 * a one-shot AudioSource for each call. The enum overload decides placement and pitch. Sounds on
 * the player character, and Die sounds, follow this GameObject; others play at its current world
 * position. Footsteps get a wider random pitch range. Ids past the array end are logged; empty
 * clip slots are skipped silently.
 */
using UnityEngine;

// 오디오 소스를 가지지 않도록 분리해서 SoundManager에 AudioSource를 요청함
[RequireComponent( typeof( AudioSource ) )]
public class CharSoundManager : MonoBehaviour
{
	public const float c_randomPitchRangeDefault = 0.1f;
	public const float c_randomPitchRangeFootstep = 0.2f;

	// in Unity Prefab
	[SerializeField]
	AudioClip[] m_audioClips;

	// in Actor
	public bool isOnPlayerChar = false;

	void OnEnable()
	{
	}

	public bool HaveSound( int id )
	{
		// Returns false when the id is past the end of the array or its slot is empty.
		if( id >= m_audioClips.Length || m_audioClips[ id ]==null )
		{
			return false;
		}

		return true;
	}
	public bool HaveSound( EnumCharSoundType eType )
	{
		return HaveSound( (int)eType );
	}

	public void PlaySound( int id )
	{
		if( id >= m_audioClips.Length )
		{
			DebugUtil.Error( "PlaySound id = " + id, false );
			return;
		}

		PlaySound( id, isOnPlayerChar, 1.0f, c_randomPitchRangeDefault );
	}

	public void PlaySound( EnumCharSoundType eType, float volume = 1.0f )
	{
		if( (int)eType >= (int)EnumCharSoundType.Total )
		{
			DebugUtil.Error( "PlaySound eType = " + eType, false );
			return;
		}

		bool onChar = isOnPlayerChar || eType == EnumCharSoundType.Die;		// 주인공 캐릭이거나 죽었을 때만 캐릭에 붙음
		// A footstep uses ±0.2, so SoundManager picks a pitch between 0.8 and 1.2; other sounds
		// use ±0.1.
		float pitchRange = eType == EnumCharSoundType.Footstep ? c_randomPitchRangeFootstep : c_randomPitchRangeDefault;

		PlaySound( (int)eType, onChar, volume, pitchRange );
	}
	
	public void PlaySound( int id, bool onChar, float volume, float randomPitchRange = c_randomPitchRangeDefault )
	{
		if( id >= m_audioClips.Length )
		{
			DebugUtil.Error( "PlaySound id = " + id, false );
			return;
		}

		if( m_audioClips[id]==null )
			return;

		// When onChar is true the source is parented to this object and follows it; otherwise it
		// stays at the position where it was played.
		if( onChar )
		{
			SoundManager.Instance.PlayAudioClip( m_audioClips[ id ], gameObject, volume, 0.0f, randomPitchRange );
		}
		else
		{
			SoundManager.Instance.PlayAudioClip( m_audioClips[ id ], transform.position, volume, 0.0f, randomPitchRange );
		}
	}
}
