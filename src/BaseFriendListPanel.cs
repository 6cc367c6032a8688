/*
 * Shows a scrollable friend list in which each row carries a FriendIdPair. Negative cIdx values
 * mark special rows (random, recommended, uber-recommended) that are built from their own prefabs.
 * AlignRecentFriend moves recently used friends to the front of a list. RefreshList rebuilds the
 * rows, restores the previous selection by cIdx and enables or disables buttons by whether the
 * list is empty. OnSelectList_First is both the list's select callback and the follow-up to a
 * refresh: it highlights the chosen row, remembers its cIdx and shows that friend's model.
 * Subclasses hook in through OnAfterRefreshList and OnSelectList.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stored as the Data of each list row and read back by casting, so every row must hold one.
/// </summary>
public struct FriendIdPair
{
    public int cIdx;
    public Friend data;

    public FriendIdPair(int cid, Friend data)
    {
        this.cIdx = cid;
        this.data = data;
    }
}

public class BaseFriendListPanel : BaseFriendViewPanel
{
    /// <summary>
    /// These negative values pick the special row prefabs in RefreshList. The random-friend value
    /// is also the default for m_lastSelectedCIdx and for SelectedCIdx.
    /// </summary>
    public const int c_cIdx_randomFriend = -1;
    public const int c_cIdx_rcmdFriend = -2;
    public const int c_cIdx_uberRcmdFriend = -3;

    [SerializeField]
    private UIScrollList m_friendList;

    [SerializeField]
    private string m_friendlistItem_Path;

    [SerializeField]
    private string m_randomFriendItemPath;

    [SerializeField]
    private string m_rcmdFriendItemPath;

    [SerializeField]
    private string m_uberRcmdFriendItemPath;

    [SerializeField]
    private UIButton[] m_buttonsDisabledOnEmptyList;

    protected IUIListObject m_listSelect;
    /// <summary>
    /// Outlives ClearList, so RefreshList can select the same entry again after rebuilding.
    /// Starting at the random-friend value makes that row the first choice when it is present.
    /// </summary>
    private int m_lastSelectedCIdx = c_cIdx_randomFriend;

    public IUIListObject SelectedListItem { get { return m_listSelect; } }

    public int SelectedCIdx
    {
        get
        {
            if (m_listSelect != null)
                return ((FriendIdPair)m_listSelect.Data).cIdx;
            else
                return c_cIdx_randomFriend;
        }
    }

    /// <summary>
    /// Expects a selection to exist; unlike SelectedCIdx, it has no fallback when m_listSelect is
    /// null.
    /// </summary>
    public Friend SelectedFriend
    {
        get
        {
            return ((FriendIdPair)m_listSelect.Data).data;
        }
    }

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        // The scroll list calls OnSelectList_First by name on this script when the user picks a
        // row, which is why that method is public.
        m_friendList.scriptWithMethodToInvoke = this;
        m_friendList.methodToInvokeOnSelect = "OnSelectList_First";
    }

    /// <summary>
    /// With recentFriendList [7,3] and input cIdx [3,5,7,9], the other entries [5,9] keep their
    /// order, then 3 and 7 are pushed to the front, giving [7,3,5,9]. Recent IDs missing from the
    /// input are dropped. Dictionary.Add throws on a repeated key, so recentFriendList must hold
    /// distinct IDs. If the input repeats a recent cIdx, only the last pair survives.
    /// </summary>
    protected LinkedList<FriendIdPair> AlignRecentFriend(LinkedList<FriendIdPair> friendlist)
    {
        LocalUserInfoSystem luInfo = SystemManager.Instance.localUserInfo;
        int[] recent_friend_list = luInfo.recentFriendList;
        int nRecentFriends = recent_friend_list.Length;

        bool[] foundTable = new bool[nRecentFriends];
        Friend[] olderFriend = new Friend[nRecentFriends];

        Dictionary<int, int> findTable = new Dictionary<int, int>();
        for (int i = 0; i < nRecentFriends; i++)
        {
            findTable.Add(recent_friend_list[i], i);
        }

        LinkedList<FriendIdPair> realFriendList = new LinkedList<FriendIdPair>();
        foreach (var pair in friendlist)
        {
            int foundIdx;
            if (findTable.TryGetValue(pair.cIdx, out foundIdx))
            {
                foundTable[foundIdx] = true;
                olderFriend[foundIdx] = pair.data;
            }
            else
            {
                realFriendList.AddLast(pair);
            }
        }

        // Walking backwards while adding to the front leaves the recent friends in the same order
        // as recentFriendList.
        for (int i = nRecentFriends - 1; i >= 0; i--)
        {
            if (foundTable[i] == true)
            {
                realFriendList.AddFirst(new FriendIdPair(recent_friend_list[i], olderFriend[i]));
            }
        }

        return realFriendList;
    }

    // 프랜드리스트 전체삭제
    protected void ClearList()
    {
        // Destroys the shown model before emptying the rows.
        ClearFriend();
        m_friendList.ClearList(true);
    }

    protected void RefreshList(LinkedList<FriendIdPair> friendlist)
    {
        // 일단 전체 리스트 지워버리고
        ClearList();

        // 리스트 데이터 있는데로 다시 채우기
        GameObject obj = (GameObject)FileSystemUtil.Load(m_friendlistItem_Path);

        GameObject randomFriendItem = null;
        GameObject rcmdFriendItem = null;
        GameObject uberRcmdFriendItem = null;
        // Each special prefab is loaded only when its path is configured.
        if (!string.IsNullOrEmpty(m_randomFriendItemPath))
        {
            randomFriendItem = (GameObject)FileSystemUtil.Load(m_randomFriendItemPath);
        }
        if (!string.IsNullOrEmpty(m_rcmdFriendItemPath))
        {
            rcmdFriendItem = (GameObject)FileSystemUtil.Load(m_rcmdFriendItemPath);
        }
        if (!string.IsNullOrEmpty(m_uberRcmdFriendItemPath))
        {
            uberRcmdFriendItem = (GameObject)FileSystemUtil.Load(m_uberRcmdFriendItemPath);
        }

        UIListItemContainer itemContainer = null;

        int selectedIdx = 0;
        int movingidx = 0;
        // All rows are created between BeginBatch and EndBatch.
        m_friendList.BeginBatch();
        foreach (FriendIdPair pair in friendlist)
        {
            GameObject createObj;
            switch (pair.cIdx)
            {
                case c_cIdx_randomFriend:
                    createObj = randomFriendItem;
                    break;
                case c_cIdx_rcmdFriend:
                    createObj = rcmdFriendItem;
                    break;
                case c_cIdx_uberRcmdFriend:
                    createObj = uberRcmdFriendItem;
                    break;
                default:
                    createObj = obj;
                    break;
            }

            itemContainer = (UIListItemContainer)m_friendList.CreateItem(createObj);
            createObj = null;


            itemContainer.m_useSelect = true;
            itemContainer.Data = pair;

            SetListItemData(itemContainer, pair.data);

            // Finds the position of the row whose cIdx matches the last selection. If none
            // matches, selectedIdx stays 0 and the first row is chosen.
            if (pair.cIdx == m_lastSelectedCIdx)
                selectedIdx = movingidx;

            movingidx++;
        }
        m_friendList.EndBatch();
        obj = null;
        randomFriendItem = null;
        rcmdFriendItem = null;
        uberRcmdFriendItem = null;

        bool enabled;
        // On a non-empty list the remembered row is selected and scrolled to with 0.2 as the
        // scroll time. On an empty list every button in m_buttonsDisabledOnEmptyList is disabled.
        if (m_friendList.Count > 0)
        {
            m_friendList.SetSelectedItem(selectedIdx);
            m_friendList.ScrollToItem(selectedIdx, 0.2f);
            enabled = true;
        }
        else
        {
            enabled = false;
        }

        // control buttons enable with list count
        foreach (UIButton btn in m_buttonsDisabledOnEmptyList)
        {
            btn.controlIsEnabled = enabled;
        }

        if (m_friendList.Count > 0)
        {
            // Runs the selection handling for the row chosen above, so the highlight, remembered
            // cIdx and model match it. It is skipped on an empty list, where no item is selected.
            OnSelectList_First();
        }

        OnAfterRefreshList();
    }

    void SetListItemData(UIListItemContainer lc, Friend data)
    {
        FriendListItem item = lc.GetComponent<FriendListItem>();
        item.SetData(data);
    }

    // 리스트 선택
    public void OnSelectList_First()
    {
        // Each row's Select receives true only when its FriendListItem is the selected one, so
        // exactly the picked row is highlighted.
        m_listSelect = m_friendList.SelectedItem;

        // selected info 
        FriendListItem _charSelectInfo = (m_friendList.SelectedItem as UIListItemContainer).GetComponent<FriendListItem>();
        if (_charSelectInfo == null)
        {
            DebugUtil.Log("FirendListController:OnSelectList charSelectInfo can't find");
        }

        int nCount = m_friendList.Count;
        for (int i = 0; i < nCount; i++)
        {
            FriendListItem friendItem = m_friendList.GetItem(i).gameObject.GetComponent<FriendListItem>();
            bool selected = friendItem == _charSelectInfo;
            friendItem.Select(selected);
        }

        // set pc model
        FriendIdPair pair = (FriendIdPair)m_listSelect.Data;
        // Saving the cIdx here is what lets the next RefreshList restore this row.
        m_lastSelectedCIdx = pair.cIdx;
        ShowFriend(pair.data);

        // 선택 추가 처리
        OnSelectList();
    }

    // virtual
    protected virtual void OnAfterRefreshList()
    {
    }

    protected virtual void OnSelectList()
    {
    }
}
