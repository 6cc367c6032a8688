/*
 * Base MonoBehaviour that owns an actor's animation handler, its state controller and its chain
 * manager. Init initializes the chain manager, then the state controller, then the handler. Init
 * goes through the virtual aniChainManager property and StateControllerInit, so a subclass can
 * supply its own manager or step walker. Update forwards to the virtual UpdateControll, and
 * OnDestroy forwards to Final.
 */
using UnityEngine;

/// <summary>
/// 캐릭터의 움직임을 총괄하여 조정하는 Cmpnt
/// </summary>
public class BaseActorController : MonoBehaviour
{	
	[SerializeField]
	private SkinnedMeshRenderer m_charRenderer = null;
	
	//컨트롤러측에서 내용을 넣어줌
	[SerializeField]
	protected AnimationHandler		m_aniHandler = new AnimationHandler();
	//캐릭터별 커스텀된 Ani State관리기
	private AniStateChainManager	m_aniChainManager = new AniStateChainManager();

	[SerializeField]
	protected AnimationStateController	m_aniStateController = new AnimationStateController();

	/// <summary>
	/// Uses the serialized renderer if one is set, otherwise the first SkinnedMeshRenderer found in
	/// the children. A null result is searched for again on each access.
	/// </summary>
	protected SkinnedMeshRenderer charRenderer
	{
		get
		{
			if (m_charRenderer == null)
			{
				m_charRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
			}
			return m_charRenderer;
		}
	}
	
	public virtual AniStateChainManager aniChainManager
	{
		get
		{
			return m_aniChainManager;
		}
	}

	public AnimationStateController aniStateController
	{
		get
		{
			return m_aniStateController;
		}
	}

	public virtual ActorControlledBy actualController
	{
		get
		{
			return ActorControlledBy.Unknown;	
		}
	}

	public virtual void Init (ActorFSMAgent fsmAgent)
	{
		aniChainManager.Init(m_aniStateController, fsmAgent);

		StateControllerInit();
		
		m_aniHandler.Init();
	}

	void OnDestroy()
	{
		Final();
	}

	protected virtual void Final()
	{
	}
	
	protected virtual void StateControllerInit()
	{
		// The base version has no step walker, so the third argument is null.
		aniStateController.Init(m_aniHandler, aniChainManager, null);//없으면 널넣어주기
	}	
	
	void Update ()
	{
		UpdateControll();		
	}

	/// <summary>
	/// The chain is updated before the state, and nextProcState is cleared last so it holds for one
	/// frame. Without an animation handler the frame is skipped.
	/// </summary>
	protected virtual void UpdateControll()
	{
		if (aniStateController.aniHandler == null)
		{
			return;
		}
		
		aniChainManager.UpdateChain(true);
		
		aniStateController.UpdateState();
		
		aniStateController.nextProcState = false;
	}
}
