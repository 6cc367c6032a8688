/*
 * Runs a mission's rules on top of the BaseRule found on the same GameObject. Init attaches an
 * observer chosen by mission type, and the targeting and friendly-list queries mostly pass
 * straight to the rule. StartMissionSuccessProc starts the win sequence, which moves
 * m_missionSuccess from None through Free and Animate to Dialog. Fail and give-up only change the
 * rule's missionState and strip FSM agents from non-player actors. Init must run before the other
 * members are used, because they rely on m_rule and the controllers it looks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Animus/Mission/Mission Rule Manager")]
public class MissionRuleManager : MonoBehaviour
{
    /// <summary>
    /// Stage of the success sequence. None means the mission is still in play; the lowercase none
    /// and PLAYING are aliases with the same value, so they compare equal to None.
    /// </summary>
    public enum MissionSuccessState : int
    {
        None = 0,
        Free,     // 모든 클리어 오브젝트가 사라지고 마우스 릴리즈가 끝난 후
        Animate,  // 캐릭터가 아바타 타입에 따른 승리 에니메이션 재생
        Dialog,   // 클리어 패널 등장.
        none = None,
        PLAYING = None,
    }

    /// <summary>
    /// Seconds the end countdown runs before the victory animation. Its integer value, 5, is also
    /// what the countdown popup displays.
    /// </summary>
    const float c_successAnimationPreDelay = 5f;
    /// <summary>
    /// Used in place of the 5-second delay when m_useExtendedSuccessDelay is set, so the countdown
    /// shows 10.
    /// </summary>
    const float c_successAnimationPreDelay_bossRush = 10f;
    /// <summary>
    /// Seconds between the victory animation starting and the clear panel being shown.
    /// </summary>
    const float c_successSendPreDelay = 2f;

    #region Member Variables
    /// <summary>
    /// Serialized, but RuleInitialize replaces it for the mission types that add an observer
    /// component. For the other types the serialized value stays.
    /// </summary>
    [SerializeField] Observer m_observer;
    [SerializeField] BaseRule m_rule;
    bool m_Init = false;
    IMissionClearPanel m_clearCtrler;
    InfoPanelController m_infoCtrler;
    BaseTrigger m_endScenemaTrigger;
    EndCountdownController m_endCountdown;
    /// <summary>
    /// Held as a DESInteger. The property below reads it through the type's conversion to int and
    /// writes through its value field.
    /// </summary>
    DESInteger m_totalXpByEnemyKilled = new DESInteger();
    MissionSuccessState m_missionSuccess = MissionSuccessState.None;
    /// <summary>
    /// Set when success is reported while the player is dead, so RecheckMissionSuccess can run the
    /// sequence again later.
    /// </summary>
    bool m_successAfterDeath = false;
    [SerializeField]
    bool m_useExtendedSuccessDelay = false;
    #endregion Member Variables

    #region properties
    public MissionType missoinType { get { return m_rule.missoinType; } }
    public Observer observer { get { return m_observer; } }
    public BaseRule rule { get { return m_rule; } }
    public bool isInit { get { return m_Init; } }
    public IMissionClearPanel clearCtrler { get { return m_clearCtrler; } }
    /// <summary>
    /// Read through DESInteger's implicit int conversion and written through its value field;
    /// callers only ever see a plain int.
    /// </summary>
    public int totalXpByEnemyKilled
    {
        get
        {
            return m_totalXpByEnemyKilled;
        }
        set
        {
            m_totalXpByEnemyKilled.value = value;
        }
    }
    public MissionSuccessState missionSuccess { get { return m_missionSuccess; } }
    #endregion properties

    #region Rule Callback Function
    /// <summary>
    /// Init is guarded by m_Init, so a caller may run it before Start and this call then does
    /// nothing.
    /// </summary>
    void Start()
    {
        Init();
    }
    void Update()
    {
        if (m_missionSuccess != MissionSuccessState.None)
        {
            UpdateMissionSuccessProc();
            return;
        }
    }
    #endregion Rule Callback Function

    //인스턴스 초기화
    public void Init()
    {
        if (m_Init == true)
            return;

        // Replaces any serialized m_rule with the BaseRule on the same GameObject, so the two
        // components must sit together.
        m_rule = GetComponent<BaseRule>();
        m_endScenemaTrigger = GetComponent<BaseTrigger>();
        // Needs SystemManager's current scene and its GameUIMgr to exist already, or Init throws
        // before m_Init is set.
        ResultPanelManager resultPanelMgr = SystemManager.Instance.sceneMain.GameUIMgr.resultPanelMgr;

        m_clearCtrler = resultPanelMgr.MissionClearPanel;
        m_infoCtrler = (InfoPanelController)FindObjectOfType(typeof(InfoPanelController));
        m_endCountdown = (EndCountdownController)FindObjectOfType(typeof(EndCountdownController));

        // Runs after m_rule is assigned, because missoinType reads through m_rule.
        RuleInitialize();
        m_Init = true;
    }

    /// <summary>
    /// Adds a new observer component for the killing types, Guard, Tutorial and Arena. Every other
    /// type adds nothing, so those missions keep whatever observer was serialized. Calling this
    /// twice would add a second component.
    /// </summary>
    void RuleInitialize()
    {
        switch (missoinType)
        {
            default:
                break;
            case MissionType.Defeat_One:
            case MissionType.Defeat_Type:
            case MissionType.Elimination:
            case MissionType.Defeat_Door:
            case MissionType.Defeat_LIST:
                m_observer = gameObject.AddComponent<MissionKillingObserver>();
                break;
            case MissionType.Ruin_Destruct:
            case MissionType.Annihilation:
            case MissionType.Delivery:
            case MissionType.Search_Region:
                break;
            case MissionType.Escort:
                break;
            case MissionType.Guard:
                m_observer = gameObject.AddComponent<MissionGuardConditionObserver>();
                break;
            case MissionType.Collect_Item:
            case MissionType.Activate:
                break;
            case MissionType.Tutorial:
                m_observer = gameObject.AddComponent<TutorialAliveObserver>();
                break;
            case MissionType.Arena:
                m_observer = gameObject.AddComponent<ArenaConditionObserver>();
                break;
        }
    }

    #region Killing Mission
    public bool IsKillingType()
    {
        // Depends on the declared order of MissionType: Defeat_One, Annihilation and any member
        // declared between them count as killing missions.
        if (MissionType.Defeat_One <= missoinType && missoinType <= MissionType.Annihilation)
        {
            return true;
        }

        return false;
    }
    #endregion Killing Mission

    #region Ruling
    /// <summary>
    /// Registers the mission observer on a character the player may attack. For the Defeat types
    /// the observer is added only when the rule's CheckValid accepts the character, yet true is
    /// returned either way. Elimination, Guard, Tutorial and Arena always register it. Any other
    /// type returns false and registers nothing.
    /// </summary>
    public bool CheckValidAttackable(BaseCharInfo attackableChar)
    {
        switch ( missoinType )
        {
            default:
                return false;
            case MissionType.Defeat_One:
            case MissionType.Defeat_Type:
            case MissionType.Defeat_Door:
            case MissionType.Defeat_LIST:
                if (m_rule.CheckValid(attackableChar) == true)
                    attackableChar.addObserver(observer);
                return true;
            case MissionType.Elimination:
            case MissionType.Guard:
            case MissionType.Tutorial:
            case MissionType.Arena:
                attackableChar.addObserver(observer);
                return true;
        }
    }

    /// <summary>
    /// Returns the nearest live, attackable candidate from the rule's target set, or null once the
    /// success sequence has begun.
    /// </summary>
    public BaseCombatAgent GetRuleTarget(BaseCombatAgent seeker, float findRange)
    {
        if (m_missionSuccess != MissionSuccessState.None)
        {
            return null;
        }

        HashSet<BaseCombatAgent> npcAgents = new HashSet<BaseCombatAgent>();

        m_rule.GetRuleTarget(seeker, ref npcAgents);

        float curDist = 0;
        float minDist = 0;
        BaseCombatAgent nearchAroundEnemy = null;
        BaseCharInfo target = null;

        foreach (BaseCombatAgent enemy in npcAgents)
        {
            target = enemy.m_CharInfo;

            if (!target.alive)
                continue;

            if (!seeker.m_CharInfo.CanAttackable(target.charIdentity))
                continue;

            curDist = Vector3.Distance(seeker.transform.position, enemy.transform.position);
            // IsInsideRange writes the distance it measured into curDist, replacing the value from
            // the line above. For example, with candidates at 8 and 5 both inside findRange, the
            // one at 5 wins.
            if (seeker.m_CharInfo.IsInsideRange(enemy.gameObject, findRange, out curDist) == true)
            {
                // The null check takes the first in-range enemy no matter what minDist holds,
                // since minDist starts at 0.
                if (nearchAroundEnemy == null || curDist < minDist)
                {
                    nearchAroundEnemy = enemy;
                    minDist = curDist;
                }
            }
        }

        return nearchAroundEnemy;
    }

    public int GetRuleTargets(BaseCombatAgent seeker, ref HashSet<BaseCombatAgent> findList)
    {
        return m_rule.GetRuleTarget(seeker, ref findList);
    }

    public void GetUserFriendlyList(ref System.Collections.Generic.HashSet<BaseCharInfo> findList)
    {
        m_rule.GetUserFriendlyList(ref findList);
    }

    public bool IsMissionTriggerActor(GameObject obj)
    {
        return m_rule.IsMissionTriggerActor(obj);
    }
    #endregion Ruling

    #region Mission Results
    /// <summary>
    /// Called after the player comes back to life, so that a success that arrived while the player
    /// was dead is processed.
    /// </summary>
    public void RecheckMissionSuccess()
    {
        if (m_successAfterDeath)
        {
            StartMissionSuccessProc();
        }
    }

    public void StartMissionSuccessProc()
    {
        // While the player is dead, success is only recorded and not processed; the alive check
        // comes before the duplicate check on purpose.
        if (SystemManager.Instance.userInfo.user.alive == false)
        {
            DebugUtil.Log("Mission success after death");
            m_successAfterDeath = true;
            return;
        }

        if (m_missionSuccess != MissionSuccessState.None)
        {
            DebugUtil.Warning("2 time called");
            return;
        }
        MissionSceneMain mainScene = (MissionSceneMain)SystemManager.Instance.sceneMain;

        // NPC AI, game effects and the pause button are all shut off before the state leaves None,
        // so nothing can act during the countdown.
        mainScene.npcMgr.StopNpcAIAll();

        DetachGameEffectAll(false);

        m_infoCtrler.EnablePauseButton(false);

        m_missionSuccess = MissionSuccessState.Free;
        // The sequence runs as a coroutine started here. It must not run twice, which the None
        // check above guarantees.
        StartCoroutine(UpdateMissionSuccessProc());
    }
    
    /// <summary>
    /// Follows the countdown with the victory animation, then the clear panel. The player's control
    /// is turned off for 3600 seconds, so it only comes back through some other call.
    /// </summary>
    IEnumerator UpdateMissionSuccessProc()
    {
        float preDelay = m_useExtendedSuccessDelay ? c_successAnimationPreDelay_bossRush : c_successAnimationPreDelay;
        m_endCountdown.Popup((int)preDelay);
        yield return new WaitForSeconds(preDelay);

        UserInfoSystem userinfo = SystemManager.Instance.userInfo;
        PcInfo pcinfo = userinfo.user;
        FriendInfo friendinfo = userinfo.charInfoSystem.friendsManager.friendPcInfo;

        m_endCountdown.Close();

        //승리에니를 보일 동안 플레이어의 움직임을 막는다.
        SystemManager.Instance.DoPcControlDisable(3600f);

        //승리에니 재생
        if (pcinfo.alive)
        {
            pcinfo.actorCtrler.aniStateController.RunAni(CHAR_ANI_INDEX.VICTORY);
            if (friendinfo && friendinfo.alive)
            {
                friendinfo.actorCtrler.aniStateController.RunAni(CHAR_ANI_INDEX.VICTORY);
            }

            m_clearCtrler.ZoomIn();
        }

        m_missionSuccess = MissionSuccessState.Animate;
        yield return new WaitForSeconds(c_successSendPreDelay);

        DoMissionSuccess();
        m_missionSuccess = MissionSuccessState.Dialog;
    }

    /// <summary>
    /// Success is written only when the rule did not already end by TimeOut, so a timed-out mission
    /// keeps that state. The clear panel is shown either way.
    /// </summary>
    protected void DoMissionSuccess()
    {
        if (m_rule.missionState != MissionState.TimeOut)
        {
            m_rule.missionState = MissionState.Success;
        }

        m_clearCtrler.ShowClearPanel();

        // The end-scene trigger is optional; it is the BaseTrigger taken from this GameObject
        // during Init.
        if (m_endScenemaTrigger)
        {
            m_endScenemaTrigger.FireTrigger();
        }
    }

    /// <summary>
    /// Takes effect only while the rule is Running, so a mission that already succeeded, failed or
    /// was given up cannot be switched to Fail.
    /// </summary>
    public void DoMissionFail()
    {
        if (m_rule.missionState == MissionState.Running)
        {
            m_rule.missionState = MissionState.Fail;
            DestroyFSM();
            //PlayerDead 에서 에니메이션 까지 하고 패널을 띄우라고 함.
        }
    }

    public void DoMissionGiveUp()
    {
        if (m_rule.missionState == MissionState.Running)
        {
            m_rule.missionState = MissionState.GiveUp;
            DestroyFSM();
        }
    }

    /// <summary>
    /// Fail, Success, GiveUp and TimeOut end the mission. Every other state, including Running,
    /// counts as still going.
    /// </summary>
    public bool isMissionEnd()
    {
        switch (m_rule.missionState)
        {
            case MissionState.Fail:
            case MissionState.Success:
            case MissionState.GiveUp:
            case MissionState.TimeOut:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Only GiveUp counts as paused here.
    /// </summary>
    public bool isMissionPause()
    {
        if (m_rule.missionState == MissionState.GiveUp)
            return true;

        return false;
    }
    #endregion Mission Results

    #region Etc
    /// <summary>
    /// Removes the ActorFSMAgent component from every object that has one, except the player's own
    /// object. The GameObjects stay in the scene.
    /// </summary>
    public void DestroyFSM()
    {
        PcInfo user = SystemManager.Instance.userInfo.user;
        ActorFSMAgent[] alived_actors = (ActorFSMAgent[])FindObjectsOfType(typeof(ActorFSMAgent));

        foreach (ActorFSMAgent obj in alived_actors)
        {
            if (obj.gameObject == user.gameObject)
                continue;

            Destroy(obj);
        }
    }

    /// <summary>
    /// The player's effects are always detached. The friend's are detached too unless userOnly is
    /// set, and only when a friend is present.
    /// </summary>
    public void DetachGameEffectAll(bool userOnly)
    {
        PcInfo user = SystemManager.Instance.userInfo.user;
        user.DetachGameEffectAll();
        if (!userOnly)
        {
            FriendsManager friendsMgr = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
            if (friendsMgr.friendPcInfo)
            {
                friendsMgr.friendPcInfo.DetachGameEffectAll();
            }
        }
    }
    #endregion Etc
}
