/*
 * Base Unity component for mission rules. Unity's Awake, Start, OnDestroy and Update callbacks are
 * forwarded to the overridable Init, Connect, Disconnect and UpdateRule hooks, so subclasses set
 * up in Init, register in Connect and unregister in Disconnect. It keeps a serialized mission
 * state that starts at Ready, plus a type tag that subclasses override. By default, targeting
 * treats the user, the friend PC if one exists, and the seeker's current target as mission
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;


public class BaseRule : MonoBehaviour
{
    [SerializeField]
    private MissionState m_missionState = MissionState.Ready;
    public MissionState missionState { get { return m_missionState; } set { m_missionState = value; } }

    /// <summary>
    /// Returns None here; each subclass overrides it with its own type, which GetImgId can map to
    /// an image.
    /// </summary>
    public virtual MissionType missoinType
    {
        get { return MissionType.None; }
    }


    void Awake()
    {
        Init();
    }

    void Start()
    {
        Connect();
    }


    void OnDestroy()
    {
        Disconnect();
    }

    void Update()
    {
        UpdateRule();
    }

    protected virtual void Init() { }
    /// Will be called Start(), register event or something extra thing before wake up
    protected virtual void Connect() { }
    protected virtual void Disconnect() { }
    /// Will be called Update()
    protected virtual void UpdateRule() { }
    /// Will be called before mission display
    public virtual void MisssionStart() { }
    /// <summary>
    /// The default accepts every character after logging; Defeat_One, Defeat_List and Defeat_Type
    /// override it to narrow the check.
    /// </summary>
    public virtual bool CheckValid(BaseCharInfo attackableChar)
    {
        DebugUtil.Log("BaseRule:CheckValid");
        return true;
    }


    /// <summary>
    /// Several types share the Search image. Activate and any unlisted type fall to Max, so
    /// Defeat_Door, for example, returns MissionImgId.Max.
    /// </summary>
    public static MissionImgId GetImgId(MissionType mission)
    {
        switch(mission)
        {
            case MissionType.Defeat_One:        return MissionImgId.Assassination;
            case MissionType.Defeat_Type:       return MissionImgId.Defeat_Type;
            case MissionType.Elimination:       return MissionImgId.Elimination;
            case MissionType.Ruin_Destruct:     return MissionImgId.Search;
            case MissionType.Annihilation:      return MissionImgId.Search;
            case MissionType.Delivery:          return MissionImgId.Search;
            case MissionType.Search_Region:     return MissionImgId.Search;
            case MissionType.Escort:            return MissionImgId.Escort;
            case MissionType.Guard:             return MissionImgId.Guard;
            case MissionType.Collect_Item:      return MissionImgId.Collect;
            case MissionType.Rescue:            return MissionImgId.Rescue;

            case MissionType.Activate:
            default:                            return MissionImgId.Max;
        }
    }

    /// <summary>
    /// Adds into the caller's set, where a HashSet ignores duplicates. The returned count includes
    /// any entries the set already held before the call.
    /// </summary>
    public virtual int GetRuleTarget(BaseCombatAgent seeker, ref HashSet<BaseCombatAgent> findList)
    {
        UserInfoSystem iSys = SystemManager.Instance.userInfo;

        // Reads user data through the SystemManager singleton; seeker is dereferenced without a
        // null check.
        findList.Add(iSys.user.m_combatAgent); // user is mission object
        if (iSys.charInfoSystem.friendsManager.friendPcInfo != null)
            findList.Add(iSys.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent); // friend is mission object
        if (seeker.target != null && !findList.Contains(seeker.target))
            findList.Add(seeker.target); // if friend support that is mission object

        return findList.Count;
    }
    public virtual void GetUserFriendlyList(ref HashSet<BaseCharInfo> findList)
    {
        UserInfoSystem iSys = SystemManager.Instance.userInfo;
        findList.Add(iSys.user); // user is mission object
        if (iSys.charInfoSystem.friendsManager.friendPcInfo != null)
            findList.Add(iSys.charInfoSystem.friendsManager.friendPcInfo); // friend is mission object
    }
    /// <summary>
    /// Returns true only when the object carries a PcInfo component.
    /// </summary>
    public virtual bool IsMissionTriggerActor(GameObject obj)
    {
        PcInfo trigger = obj.GetComponent<PcInfo>();
        if (trigger == null)
            return false;

        return true;
    }
}
