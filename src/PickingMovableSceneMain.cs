/*
 * Scene main for scenes where the hero is moved by picking a spot. SelectUserChar binds the
 * selected PC to the destination marker and the start position. The ready property reports once
 * the player, and any selected friend, have finished loading.
 */
using UnityEngine;

//주인공이 움직이는 씬. 케릭터선택, 길드관리 뱅크 아이템 제작씬마다 규칙이 조금씩 달라서 제각각 만들어야함.
public class PickingMovableSceneMain : CharacterSceneMain
{
    [SerializeField] PointMark		m_destPosMark;
    [SerializeField] TargetMark		m_TargetMark;
	protected bool					m_ready;

	public TargetMark TargetMark { get { return m_TargetMark; } }
    public override bool visibleTargetMark { get { return true; } }
	/// <summary>
	/// Latches to true: once the checks pass they are never run again. It needs the player's item
	/// manager to be ready, and if a friend is selected the friend's PcInfo must exist and be
	/// ready; with no friend selected the player's check is enough.
	/// </summary>
	public bool ready
	{
		get
		{
			if (!m_ready)
			{
				UserInfoSystem userinfo = SystemManager.Instance.userInfo;
				if (userinfo.user && userinfo.user.reactor.itemMgr.ready)
				{
					if (userinfo.charInfoSystem.friendsManager.GetSelectedFriend() != null)
					{
						if (userinfo.charInfoSystem.friendsManager.friendPcInfo
							&& userinfo.charInfoSystem.friendsManager.friendPcInfo.ready)
						{
							m_ready = true;
						}
					}
					else
					{
						m_ready = true;
					}
				}
			}

			return m_ready;
		}
	}
    //초기화 함수
    protected override void Init()
    {
        base.Init();
		// The TargetMark is looked up among the children of the destination marker's parent, so
		// both marks must share a parent. This replaces any serialized m_TargetMark.
		Transform targetMarkParent = m_destPosMark.transform.parent;
        m_TargetMark = targetMarkParent.GetComponentInChildren<TargetMark>();
    }

    public override void OnLevelLoaded()
    {
        base.OnLevelLoaded();
        SystemManager.Instance.userInfo.UpdateSelection();
    }

	//PC선택
    public override void SelectUserChar(PcInfo userInfo, bool first)
    {
        UserInfoSystem userinfo = SystemManager.Instance.userInfo;
		// ReadSelectedChar takes userInfo by ref and may replace it, so everything below works on
		// the object it returns.
		userinfo.ReadSelectedChar(ref userInfo);

		m_MainPcInfo = userInfo;
        IPathAgent pathAgent = userInfo.GetComponent<IPathAgent>();
        pathAgent.SetDestPosMark(m_destPosMark);
        pathAgent.isHero = true;
		userInfo.SetTransform(startPos);
		userInfo.ResetPC();

        // The item manager is set up from user info only on the first selection, not when the same
        // character is selected again.
        if (first)
        {
            userInfo.reactor.itemMgr.InitializeFromUserInfo(userInfo);
        }
    }

    //PC선택 해제시 처리
    public override void RemoveSelectedUserChar()
    {
        m_MainPcInfo = null;
    }    
}
