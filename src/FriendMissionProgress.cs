/*
 * Groups the player's friends by the mission that follows each friend's reported location, so a
 * mission list can show which friends are at each point. UpdateFromFriendsManager rebuilds the
 * whole map by walking the friends manager and can trim each mission's set to a random subset.
 * GetUserList turns the stored indexes back into accounts through the same manager. GetUserList
 * returns only empty arrays until an update has run.
 */
using System.Collections.Generic;

public class FriendMissionProgress
{
    private const int c_missionPerChapter = 12;
    private const int c_shuffleIteration = 2;

    /// <summary>
    /// Cleared at the start of each update, so it holds only the friends from the latest call.
    /// </summary>
    Dictionary<int, HashSet<int>> m_missionCodeToFriendList = new Dictionary<int, HashSet<int>>(); 

    /// <summary>
    /// The default of -1 turns off trimming, and a limit of 0 empties every non-empty set.
    /// </summary>
    public void UpdateFromFriendsManager(int listLimitPerMission = -1)
    {
        FriendsManager friendsmgr = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
        m_missionCodeToFriendList.Clear();

        // 全員
        {
		    friendsmgr.LoopReady();
            int index;
            Friend fdata;
		    while (friendsmgr.GetNextData(out index, out fdata))
		    {
                // Friends are filed under the mission after their location, not the one they are
                // on.
                int missionCode = CalcNextMissionCode(fdata.m_location);
                AddUIdx(missionCode, fdata.m_uIdx);
            }
		}

        if (listLimitPerMission != -1)
        {
            // ランダム枚数選出
            foreach (var set in m_missionCodeToFriendList.Values)
            {
                if (set.Count > listLimitPerMission)
                {
                    ShrinkToLimitRandom(set, listLimitPerMission);
                }
            }
        }
    }

    /// <summary>
    /// Because the values are sets, a friend is kept at most once per mission even if the loop
    /// yields them twice.
    /// </summary>
    private void AddUIdx(int missionCode, int uIdx)
    {
        if(!m_missionCodeToFriendList.ContainsKey(missionCode))
        {
            m_missionCodeToFriendList[missionCode] = new HashSet<int>();
        }
        var set = m_missionCodeToFriendList[missionCode];
        if (!set.Contains(uIdx))
        {
            set.Add(uIdx);
        }
    }

    /// <summary>
    /// Callers pass only sets larger than the limit, so array[i] stays in range for every i below
    /// the limit; the set keeps the first limit entries of a two-pass shuffle.
    /// </summary>
    private void ShrinkToLimitRandom(HashSet<int> list, int limit)
    {
        int count = list.Count;
        int[] array = new int[count];
        list.CopyTo(array);

        SystemUtil.ShuffleArray(array, c_shuffleIteration);

        list.Clear();
        for (int i = 0; i < limit; ++i)
        {
            list.Add(array[i]);
        }
    }

    public UserFriendList[] GetUserList(int missionCode)
    {
        if (!m_missionCodeToFriendList.ContainsKey(missionCode))
        {
            // An unknown mission code gives an empty array, never null.
            return new UserFriendList[]{};
        }
        var friendsmgr = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
        var uidxSet = m_missionCodeToFriendList[missionCode];
        int length = uidxSet.Count;
        UserFriendList[] retArray = new UserFriendList[length];
        int index = 0;
        // Array order follows the set's enumeration order, which can differ from the order friends
        // were added.
        foreach(int uIdx in uidxSet)
        {
            retArray[index++] = friendsmgr.GetAccount(uIdx);
        }
        return retArray;
    }

    /// <summary>
    /// Codes are chapter * 100 + mission with 12 missions per chapter. Examples: 105 gives 106, 312
    /// gives 401 because mission 13 rolls into the next chapter, and 0 (no location) gives 101.
    /// </summary>
    private static int CalcNextMissionCode(int code)
    {
        if(code == 0)
        {
            return 101;
        }

        int chapter = code / 100;
        int mission = code % 100;
        mission++;
        if(mission > c_missionPerChapter)
        {
            chapter++;
            mission = 1;
        }
        return (100 * chapter) + mission;
    }
}
