/*
 * Handles friend search results in two scroll lists. AddAccount adds one account row per
 * UserFriendList with follow and unfollow callbacks, and ShowAccountChars fills the character list
 * from that account's cIdxList. Follow, unfollow and profile requests share one pattern: proceed
 * only when IsOkToRequest, get a packet from the network manager, enter query state and send with
 * a response callback. Responses act only when IsOkToReceiveData and end the query state. The
 * account or friend a request belongs to is kept in a field so its response can find it, and
 * virtual hooks let subclasses react after an add, a delete or a received profile.
 */
using UnityEngine;

public class BaseFriendSearchPanel : BaseFriendViewPanel
{
    [SerializeField]
    private string m_accountListItemPath = "Prefabs/UI/Scene/04/FriendSearchAccountItem";

    [SerializeField]
    private string m_characterListItemPath = "Prefabs/UI/Scene/04/FriendSearchCharacterItem";

    [SerializeField]
    private UIScrollList m_accountList;

    [SerializeField]
    private UIScrollList m_characterList;

    /// <summary>
    /// Holds the account of the latest follow or unfollow request; the response updates its local
    /// follow state.
    /// </summary>
    UserFriendList m_curReqUflist = null;

    /// <summary>
    /// Set by OnFriendInfoButton before the profile request and passed to OnFriendInfoReceived with
    /// the response, which only carries the profile and skills.
    /// </summary>
    private Friend temp_friend;

    protected void ClearSearchResult()
    {
        m_accountList.ClearList(true);
        // Clearing the accounts also clears the characters shown for them.
        ClearCharacterList();
    }

    protected void ClearCharacterList()
    {
        m_characterList.ClearList(true);
    }

    // 결과 보여주기
    protected void AddAccount(UserFriendList uflist)
    {
        GameObject itemPrefab = (GameObject)FileSystemUtil.Load(m_accountListItemPath);

        IUIListObject listobj = m_accountList.CreateItem(itemPrefab);

        FriendSearchAccountItem item = listobj.gameObject.GetComponent<FriendSearchAccountItem>();

        // Storing the account as row Data lets ShowAccountChars(int) read it back by row index.
        listobj.Data = uflist;
        item.SetData(uflist, new UserFriendListCallBack(OnFollowButton), new UserFriendListCallBack(OnUnFollowButton));

        itemPrefab = null;
    }

    protected void UpdateAccountList()
    {
        int nCount = m_accountList.Count;
        for (int i = 0; i < nCount; i++)
        {
            FriendSearchAccountItem item = m_accountList.GetItem(i).gameObject.GetComponent<FriendSearchAccountItem>();
            item.UpdateFollowButtonState();
        }
    }

    // 캐릭터들 보여주기
    protected void ShowAccountChars(UserFriendList uflist)
    {
        GameObject itemPrefab = (GameObject)FileSystemUtil.Load(m_characterListItemPath);

        IUIListObject listobj = null;
        FriendSearchCharacterItem item = null;

        Friend friend = null;

        // for문보다 함수포인트 참조 덜 되는 foreach문으로 수정
        foreach (int iSlotNum in uflist.cIdxList)
        {
            friend = uflist.GetCharacter(iSlotNum);

            listobj = m_characterList.CreateItem(itemPrefab);
            item = listobj.gameObject.GetComponent<FriendSearchCharacterItem>();
            listobj.Data = friend;
            item.SetData(iSlotNum, friend, new FriendInfoBtnCallBack(OnFriendInfoButton));
        }

        itemPrefab = null;
    }

    protected void ShowAccountChars(int index)
    {
        // The index must be a valid account row, whose Data was set by AddAccount.
        ShowAccountChars((UserFriendList)m_accountList.GetItem(index).Data);
    }

    // 친구추가/삭제 요청/응답
    // 친구 추가 요청
    protected void DoRequestFollowUser(UserFriendList uflist)
    {
        if  (IsOkToRequest == true)
        {
            PacketDef sr = null;
            if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendAddDelete, out sr) == true)
            {
                // If GetPacket fails, nothing is sent and no query state begins.
                BeginQueryState(true);

                // Stored before sending so ResponseFollowUser knows which account to mark as
                // followed.
                m_curReqUflist = uflist;
                ((FriendAddDeleteSR)sr).RequestFriendAdd(new RecvCallBack(ResponseFollowUser), ReqFriendAddDeleteType.Add, uflist.uIdx);
            }
        }
    }

    // 친구 추가 응답
    private void ResponseFollowUser(object recvData, int resultCode)
    {
        if (IsOkToReceiveData == true)
        {
            EndQueryState();

            // Result 0 marks the account as followed locally and refreshes every row's follow
            // button. Result -1 shows message 1402, and any other code shows the global error
            // popup. OnAfterFriendAdd receives the code in every case.
            if (resultCode == 0)
            {
                // 성공적으로 필터링 리스트 추가이벤트 실행되면 갱신처리
                m_curReqUflist.FollowLocal();
                UpdateAccountList();
            }
            else
            {
                if (resultCode == -1)
                {
                    GlobalUIManager.instance.MessageBox.Popup(1402, MSG_BTN_STYLE.OK);
                }
                else
                {
                    GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
                }

                DebugUtil.Warning("FriendSearchPanel : DoRequestFollowUser failed with resultCode " + resultCode);
            }

            OnAfterFriendAdd(resultCode);
        }
    }

    protected void DoRequestUnFollowUser(UserFriendList uflist)
    {
        if (IsOkToRequest == true)
        {
            PacketDef sr = null;
            if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendAddDelete, out sr) == true)
            {
                BeginQueryState(true);

                // Uses the same packet and request call as following, but with
                // ReqFriendAddDeleteType.Delete.
                m_curReqUflist = uflist;
                ((FriendAddDeleteSR)sr).RequestFriendAdd(new RecvCallBack(ResponseUnFollowUser), ReqFriendAddDeleteType.Delete, uflist.uIdx);
            }
        }
    }

    private void ResponseUnFollowUser(object recvData, int resultCode)
    {
        if (IsOkToReceiveData == true)
        {
            EndQueryState();

            // Unlike following, every unfollow failure goes to the global error popup, with no
            // special case for -1.
            if (resultCode == 0)
            {
                // 성공적으로 필터링 리스트 삭제이벤트 실행되면 갱신처리
                m_curReqUflist.UnFollowLocal();

                UpdateAccountList();
            }
            else
            {
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
                DebugUtil.Warning("FriendSearchPanel : DoRequestUnFollowUser failed with resultCode " + resultCode);
            }

            OnAfterFriendDelete(resultCode);
        }
    }



    // 친구 캐릭터 정보 요청/응답
    protected void DoRequestFriendProfile(int cIdx)
    {
        if (IsOkToRequest == true)
        {
            PacketDef sr = null;
            if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendProfile, out sr) == true)
            {
                // Only one cIdx is requested, which is why the response reads only fProfile[0].
                BeginQueryState(true);

                ((FriendProfileSR)sr).RequestFriendProfile(new RecvCallBack(ResponseFriendProfile), new int[] { cIdx });
            }
        }
    }

    // 친구 캐릭터 정보 응답
    protected void ResponseFriendProfile(object recvData, int resultCode)
    {
        if (IsOkToReceiveData == true)
        {
            if (resultCode == 0)
            {
                FriendProfileData sr = (FriendProfileData)recvData;

                OnFriendInfoReceived(temp_friend, sr.fProfile[0], sr.fSkill);
            }
            else
            {
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
                DebugUtil.Warning("FriendSearchPanel : DoRequestFriendDetail failed with resultCode " + resultCode);
            }

            // Here the query state ends after the hook has run, whereas the follow responses end
            // it before updating.
            EndQueryState();
        }
    }


    // callback functions
    protected virtual void OnFollowButton(UserFriendList uflist)
    {
        // The default sends the request directly; overrides can add checks before calling it.
        DoRequestFollowUser(uflist);
    }

    protected virtual void OnUnFollowButton(UserFriendList uflist)
    {
        DoRequestUnFollowUser(uflist);
    }

    // 친구 캐릭터 정보 버튼 눌렀을 시 콜백
    protected virtual void OnFriendInfoButton(int cIdx, Friend friend)
    {
        // Remembered for ResponseFriendProfile, because the reply does not carry the Friend
        // object.
        temp_friend = friend;

        // 친구 캐릭터 정보 요청
        DoRequestFriendProfile(cIdx);
    }

    protected virtual void OnAfterFriendAdd(int resultCode)
    {
    }

    protected virtual void OnAfterFriendDelete(int resultCode)
    {
    }

    // 친구 캐릭터 정보 받아온 이후 콜백함수
    protected virtual void OnFriendInfoReceived(Friend friend, FriendProfile profile, FriendProfileSkill[] skills)
    {
       
    }
}
