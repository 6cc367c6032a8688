using UnityEngine;

/// <summary>
/// UI 사운드 기능을 제공.
/// 
/// 클라이언트에서 사용할 공통 사운드, UI 화면마다 사용할 사운드 등을 요청 받아서 플레이한다.
/// 사운드 ID는 각 화면에서 화면 진입 시 Enum으로 등록하고 UISoundManager.instance.PlayUIAdditionalSound() 요청 호출.
/// 
/// [UI Sound 주요 타이밍]
/// 타이틀 로딩 화면 진입 = SoundManager::BGM
/// 타이틀 화면 준비 완료 = Enter 사운드
/// 로비 진입으로 넘어갈 때 = OK 사운드
/// 게임 종료 = No 사운드
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class UISoundManager : MonoBehaviour, IUISoundBank
{
	public static class UIAdditionalSoundType { public const int UI_Result_WindowOpening_ItemShop = (int)UITownSceneSound.ShopOpen, UI_Item_Buy = (int)UITownSceneSound.shopItemBuy; }

	#region -Member variables
	private static UISoundManager s_instance = null;

	[SerializeField]
	private AudioClip[] m_commonSounds;
	[SerializeField]
	private AudioClip[] m_additionalSounds;
	#endregion

	#region - Properties
	public static UISoundManager instance
	{
		get
		{
			if (s_instance == null)
			{
				// Falls back to a scene search when Awake has not run yet. The result is null if
				// no instance exists.
				s_instance = GameObject.FindObjectOfType(typeof(UISoundManager)) as UISoundManager;
			}
			
			return s_instance;
		}
	}
	#endregion

	#region -Unity API
	void Awake()
	{
		// 예외 상황이 발생할 경우를 대비해 Awake에서 할당해줌
		s_instance = this;
	}

	public void OnDestroy()
	{
		// Cleared so the next access searches the scene again.
		s_instance = null;
	}
	#endregion

	#region -Public Function
	public void PlayUICommonSound(int index)
	{
		if( PlayUISound(index, m_commonSounds) == false )
		{
			DebugUtil.Warning( string.Format("UISoundManager - common sound ID {0} is not available", index), false );
		}
	}

	public void PlayUIAdditionalSound(int index)
	{
		if( PlayUISound(index, m_additionalSounds) == false )
		{
			DebugUtil.Warning( string.Format("UISoundManager - additional sound ID {0} is not available", index), false );
		}
	}

	/// <summary>
	/// UI 사운드를 플레이 함.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="clipArray">Clip array.</param>
	bool PlayUISound(int index, AudioClip[] clipArray)
	{
		bool isValid = true;

		//sanitize
		if( index < 0 || index >= clipArray.Length )
		{
			isValid = false;
		}
		else
		{
			AudioClip clip = clipArray[index];

			if( clip == null )
			{
				isValid = false;
			}
		}

		if( isValid == true)
		{
			// The SFX option is read on every play, so a change applies from the next UI sound.
			audio.volume = SystemManager.Instance.optionManager.SoundOption.SFXVolume;

			audio.PlayOneShot( clipArray[index] );
		}

		return isValid;
	}
	#endregion
}
