/*
 * Moves audio listening from a scene listener to a listener instance attached to the main
 * character. Update polls every frame until attached, waiting for level loading to end and a main
 * PC to exist. AttachListener disables the original listener, places the prefab instance at the
 * character's origin and links it to a user controller. ReleaseListener undoes these steps and
 * clears the flag, so the next eligible Update attaches again.
 */
using UnityEngine;

/// <summary>
/// 캐릭터 포지션에 청취자 얹혀줌.
/// 어쿠스틱 효과 등 때문에 청취자 원천을 바꿔야 함.
/// </summary>
public class CharPosSoundListener : MonoBehaviour
{
	[SerializeField]
	AudioListener m_originListener;

	[SerializeField]
	GameObject m_listener;
	GameObject m_listenInstance;

	bool m_attach;
	
	// Update is called once per frame
	void Update ()
	{
		if( m_attach )
			return;

		if( SystemManager.Instance.bundleSceneManager.levelLoading )
			return;

		AttachListener();				
	}

	void AttachListener()
	{
		CharacterSceneMain cSceneMain = SystemManager.Instance.characterSceneMain;
		if( cSceneMain == null )
			return;

		if( cSceneMain.mainPC == null )
			return;

		// The original listener is turned off before the new one exists, so only one AudioListener
		// is active.
		m_originListener.enabled = false;

		m_listenInstance = Instantiate( m_listener ) as GameObject;
		
		Transform trListener = m_listenInstance.transform;
		
		trListener.parent = cSceneMain.mainPC.transform;
		trListener.localPosition = Vector3.zero;
		trListener.localRotation = Quaternion.identity;

		// Actor에 연결
		BaseActorController actorCtrler = cSceneMain.mainPC.actorCtrler;
		// Only a user-controlled actor is cast to UserController and given the listener.
		if( actorCtrler.actualController == ActorControlledBy.User )
		{
			((UserController)actorCtrler).LinkAudioListener( m_listenInstance );
		}


		m_attach = true;
	}

	public void ReleaseListener()
	{
		// Actor에 연결된 거 해제
		CharacterSceneMain cSceneMain = SystemManager.Instance.characterSceneMain;
		if( cSceneMain != null && cSceneMain.mainPC != null )
		{
			BaseActorController actorCtrler = cSceneMain.mainPC.actorCtrler;
			if( actorCtrler.actualController == ActorControlledBy.User )
			{
				((UserController)actorCtrler).UnlinkAudioListener();
			}
		}


		if( m_listenInstance != null )
			Destroy( m_listenInstance );

		m_listenInstance = null;

		m_originListener.enabled = true;

		m_attach = false;
	}
}
