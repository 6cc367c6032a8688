/*
 * Runs the tutorial as numbered major states. Each major state loads a TutorialSequence of chunks.
 * The NextState coroutine runs chunks that need no waiting in one pass, then pauses at a dialogue
 * or user-defined chunk until NextState is called again. When a sequence ends, GetNextSequence
 * picks the following major state from a hardcoded table that looks at level, last cleared mission
 * and inventory. The finished state is sent to the server unless the table said not to, and the
 * coroutine waits for the reply before notifying listeners. m_returnToState and
 * m_doNotCommitCurrentState carry decisions from GetNextSequence to the next completion.
 */
using UnityEngine;

using Debug = UnityEngine.Debug; //Debug.Log -> DebugUtil.Log Wrapping

using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {
#region Inspector Variables and Member Variables
    /// <summary>
    /// Editor-only override. When set, OnTownSceneTutorialCheck starts m_testStateNum directly and
    /// ignores the server state.
    /// </summary>
    [SerializeField]
    private bool m_forceTutorialState = false;
    [SerializeField]
    private int m_testStateNum = -1;
#endregion

#region Constant
    /// <summary>
    /// Minimum distance passed to the direction indicator that points from the player to the target
    /// NPC.
    /// </summary>
    private const float c_directionArrowMinDistance = 3.5f;
    public const float c_tutorialEvolutionNeededInvenSlot = 2;
    
    /// <summary>
    /// The final state. IsServerStateInTutorial treats every other server value as still in the
    /// tutorial, including 0, and the table returns -1 for it.
    /// </summary>
    public const int c_tutorialEndState = 1006;
#endregion

#region Member Variables and Properties

    /// <summary>
    /// The single NPC menu left available while others are locked. None means nothing is locked.
    /// </summary>
    private MENU_TYPE m_availableNpcMenu = MENU_TYPE.None;

    private TutorialSequence m_sequence = null;

    /// <summary>
    /// ID of the UserDefined chunk the sequence is waiting on. It is cleared as soon as the next
    /// chunk is processed, so it is valid only while the tutorial is paused on that chunk.
    /// </summary>
    private string m_userDefID = null;

    /// <summary>
    /// When non-zero, the next GetNextSequence call evaluates this state in place of the one that
    /// just finished, then clears it. This lets an earlier sequence be replayed and then continue
    /// from a later point.
    /// </summary>
    private int m_returnToState = 0;

    /// <summary>
    /// Written by every GetNextSequence call. When true, NextState skips sending the finished state
    /// to the server.
    /// </summary>
    private bool m_doNotCommitCurrentState = false;
    
    /// <summary>
    /// NextState clears this before it may send, and ResponseNewStateToServer sets it on success.
    /// The coroutine polls it every frame.
    /// </summary>
    private bool m_statusFromServer = false;

    private int m_majorState = -1;
    public int MajorState {
        get
        {
            return m_majorState;
        }
    }

    public bool InTutorialMode {
        get
        {
            // A major state number alone is not enough. A loaded sequence is also required.
            return m_majorState != -1 && m_sequence != null;
        }
    }

    public bool IsServerStateInTutorial
    {
        get
        {
            return SystemManager.Instance.userInfo.tutorialStateFromServer != TutorialManager.c_tutorialEndState;
        }
    }

    public int MinorState {
        get
        {
            // 0 when no tutorial is running. Otherwise the position of the current chunk within
            // the sequence.
            if (!InTutorialMode)
                return 0;

            return m_sequence.CurrentChunkIndex;
        }
    }
    
    public MENU_TYPE availableNpcMenu {
        get
        {
            return m_availableNpcMenu;
        }
    }

    public string UserDefinedChunkID {
        get
        {
            return m_userDefID;
        }
    }

    /// <summary>
    /// Picks a fixed item code by the main PC's job. A job not listed returns -1. The three
    /// properties below follow the same pattern with their own codes.
    /// </summary>
    public static int EquipItemCode
    {
        get
        {
            int ret = -1;

            switch(SystemManager.Instance.characterSceneMain.mainPC.Job)
            {
                case PC_JOB.FIGHTER:
                    ret = 211999;
                    break;
                case PC_JOB.GUARDIAN:
                    ret = 212999;
                    break;
                case PC_JOB.ASSASSIN:
                    ret = 213999;
                    break;
            }

            return ret;
        }
    }

    public static int EnchantItemCode
    {
        get
        {
            int ret = -1;

            switch (SystemManager.Instance.characterSceneMain.mainPC.Job)
            {
                case PC_JOB.FIGHTER:
                    ret = 121999;
                    break;
                case PC_JOB.GUARDIAN:
                    ret = 122999;
                    break;
                case PC_JOB.ASSASSIN:
                    ret = 123999;
                    break;
            }

            return ret;
        }
    }

    public static int EvolutionItemCode
    {
        get
        {
            int ret = -1;

            switch (SystemManager.Instance.characterSceneMain.mainPC.Job)
            {
                case PC_JOB.FIGHTER:
                    ret = 121998;
                    break;
                case PC_JOB.GUARDIAN:
                    ret = 122998;
                    break;
                case PC_JOB.ASSASSIN:
                    ret = 123998;
                    break;
            }

            return ret;
        }
    }

    private int m_lastClearedMission = -1;
    public int LastClearedMission
    {
        get
        {
            return m_lastClearedMission;
        }
        set
        {
            m_lastClearedMission = value;
        }
    }

    /// <summary>
    /// False when no EvolutionPanel is found under the game UI, and the table uses this to send the
    /// player to state 1007.
    /// </summary>
    private bool enoughSpaceOrHaveItemForEvolution
    {
        get
        {
            EvolutionPanel panel = SystemManager.Instance.sceneMain.GameUIMgr.GetComponentInChildren<EvolutionPanel>();
            if (panel == null)
                return false;

            return panel.EnoughSpaceForTutorial || panel.AlreadyHaveTutorialItem();
        }
    }

    public static int EvolutionCompleteItemCode
    {
        get
        {
            int ret = -1;

            switch (SystemManager.Instance.characterSceneMain.mainPC.Job)
            {
                case PC_JOB.FIGHTER:
                    ret = 131999;
                    break;
                case PC_JOB.GUARDIAN:
                    ret = 132999;
                    break;
                case PC_JOB.ASSASSIN:
                    ret = 133999;
                    break;
            }

            return ret;
        }
    }
#endregion
    
    /// <summary>
    /// Stops every coroutine, including a NextState that is waiting on the server, then clears the
    /// sequence state, NPC lock and input block. m_doNotCommitCurrentState and LastClearedMission
    /// are kept.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();

        m_sequence = null;
        m_majorState = -1;
        m_userDefID = null;
        m_returnToState = 0;

        UnlockNPC();
        GlobalUIManager.instance.TutorialInputBlocker.UnBlock();
    }

#region Tutorial Sequence Behaviour
    /// <summary>
    /// Entry point when the town scene loads. It uses initCheck = true, so the table resumes from
    /// the state the server saved rather than moving forward.
    /// </summary>
    public void OnTownSceneTutorialCheck()
    {
        int nextState;

        // The editor override jumps straight to m_testStateNum. A value of -1 starts nothing.
        if (m_forceTutorialState && Application.isEditor)
            nextState = m_testStateNum;
        else
        {
            int firstState = SystemManager.Instance.userInfo.tutorialStateFromServer;
            nextState = GetNextSequence(firstState, true);

            DebugUtil.Log(string.Format("OnTownSceneTutorialCheck - tutorialStateFromServer : {0}, nextSeq : {1}", firstState, nextState));
        }

        if (nextState != -1)
            StartTutorialSequence(nextState, true);
    }
    
    public void StartTutorialSequence(int majStateNum)
    {
        StartTutorialSequence(majStateNum, false);
    }

    /// <summary>
    /// Replaces any current sequence, prepares it for enumeration, then starts stepping. Only the
    /// town check passes initCheck = true, and that flag stays with this run until its sequence
    /// ends.
    /// </summary>
    private void StartTutorialSequence(int majStateNum, bool initCheck)
    {
        TutorialSequenceXmlLoader xmlLoader = SystemManager.Instance.tutorialSequenceList;

        m_majorState = majStateNum;
        m_sequence = xmlLoader.GetTutorialSequence(majStateNum);
        m_userDefID = null;
        m_sequence.ReadyForEnumeration();

        StartCoroutine(NextState(initCheck, false));
    }
    
    public void NextState()
    {
        StartCoroutine(NextState(false, false));
    }

    /// <summary>
    /// forceCommit skips the chunks that are left and treats the sequence as complete, so the table
    /// lookup and the server commit happen at once.
    /// </summary>
    public void ForceCommitCurrentState()
    {
        StartCoroutine(NextState(false, true));
    }

    /// <summary>
    /// One pass runs chunks until one asks to wait, or until the sequence runs out. On completion,
    /// this pass resolves the next state, may commit to the server and wait, then notifies
    /// listeners and starts the next sequence.
    /// </summary>
    private IEnumerator NextState(bool initCheck, bool forceCommit = false)
    {
        bool keepLooping = true;
        bool seqComplete = false;
        int nextSeqToInvoke = -1;
        int lastState = 0;

        if (InTutorialMode)
        {
            while (keepLooping)
            {
                // A null chunk means the sequence has no chunks left.
                BaseTutorialSeqChunk chunk = m_sequence.Next();
                if (!forceCommit && chunk != null)
                {
                    keepLooping = ProcessTutorialChunk(chunk);
                }
                else
                {
                    // 튜토리얼 시퀀스 하나 끝남. 다음 튜토리얼 시퀀스가 있을 수도 있음
                    seqComplete = true;

                    lastState = m_majorState;
                    nextSeqToInvoke = GetNextSequence(m_majorState, initCheck);
                    // -1 ends tutorial mode entirely, and passing -1 resets every NPC name card's
                    // tutorial bubble.
                    if (nextSeqToInvoke == -1)
                    {
                        m_sequence = null;
                        m_majorState = -1;
                        m_userDefID = null;
                        m_returnToState = 0;
                        UpdateTutorialNpcNameCards(-1);
                    }

                    keepLooping = false;
                }
            }

            SystemManager sysMgr = SystemManager.Instance;
            TutorialNotifyer notifyer = sysMgr.sceneMain.GameUIMgr.tutorialNotifyer;

            // Cleared before a possible send, so the wait below sees only a reply to this request.
            m_statusFromServer = false;

            if (seqComplete)
            {
                DebugUtil.Log("Sequence complete - last state : " + lastState + ", m_doNotCommitCurrentState : " + m_doNotCommitCurrentState );

                // 서버에 보낼 필요가 있을수도 있음
                if (!m_doNotCommitCurrentState)
                {
                    // Finishing 801 commits the state the server already holds, so the stored
                    // server state stays the same.
                    if (lastState == 801)
                        lastState = sysMgr.userInfo.tutorialStateFromServer;

                    DebugUtil.Warning("Last state send : " + lastState);

                    SendNewStateToServer(lastState);

                    // Yields frame by frame until ResponseNewStateToServer reports success.
                    while (!m_statusFromServer)
                        yield return null;

                    m_doNotCommitCurrentState = false;
                }

                // 튜토리얼 완료 알림
                TutorialNotifyInfo commitNotify = new TutorialNotifyInfo(TutorialNotifyInfoType.StateCommitted, lastState, -1, UserDefinedChunkID);
                notifyer.Notify(commitNotify);
            }

            // 튜토리얼 상태 변경됨 - 팝업 출력 등
            TutorialNotifyInfo updateNotify = new TutorialNotifyInfo(TutorialNotifyInfoType.StateUpdate, MajorState, MinorState, UserDefinedChunkID);

            // Sent on every pass, even when nothing completed. It reads MajorState and MinorState
            // after any clearing, so after the tutorial ends it reports -1 and 0. If the table
            // chose a further state, that sequence starts next through the public overload, which
            // has initCheck = false.
            notifyer.Notify(updateNotify);
            
            // 다른 시퀀스가 있으면 실행해준다
            if (nextSeqToInvoke != -1)
                StartTutorialSequence(nextSeqToInvoke);
        }
    }

    /// <summary>
    /// Updates the local server-state copy before sending, then sends that copy with the died flag.
    /// A spinner shows until the reply. If no TutorialStatus packet is available, nothing is sent,
    /// the spinner is not started and m_statusFromServer is never set.
    /// </summary>
    private void SendNewStateToServer(int newMajState)
    {
        SystemManager sysMgr = SystemManager.Instance;

        PacketDef statePacket;
        if (sysMgr.networkSRMgr.GetPacket(Packet_id.TutorialStatus, out statePacket))
        {
            GlobalUIManager.instance.SpinnerPanel.StartSpinner(true);

            UserInfoSystem userInfo = sysMgr.userInfo;
            userInfo.tutorialStateFromServer = newMajState;

            ReqTutorialStatus param = new ReqTutorialStatus();

            param.tut = userInfo.tutorialStateFromServer;
            param.die = userInfo.tutorialDiedOnce_Raw;

            ((TutorialStatusSR)statePacket).RequestTutorialStatus(ResponseNewStateToServer,
                                                                  param);
        }
    }

    public void ForceSendStateToServer(int statenum)
    {
        SendNewStateToServer(statenum);
    }

    /// <summary>
    /// On success it reads the first record of the reply array, updates the caramel and leaf
    /// balances, stops the spinner and releases the waiting NextState. Any other result code logs
    /// and shows the global error popup.
    /// </summary>
    private void ResponseNewStateToServer(object recvData, int resultCode)
    {
        if (resultCode == (int)Constants.NetworkResultCode.Success)
        {
            RecvTutorialStatus recvPacketData = ((RecvTutorialStatus[])recvData)[0];
            UserInfoSystem userInfo = SystemManager.Instance.userInfo;
            userInfo.caramel = recvPacketData.caramel;
            userInfo.leaf = recvPacketData.leaf;
            GlobalUIManager.instance.SpinnerPanel.StopSpinner();
            m_statusFromServer = true;
        }
        else
        {
            DebugUtil.Error("Tutorial Manager network error : " + resultCode);
            GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true); ;
        }
    }


    // 전부 하드코딩. 튜토리얼 진행과 기획적인 요소가 섞이니 방법이 없군...
    private int GetNextSequence(int curState, bool initCheck)
    {
        // Maps a finished state to the next one, or -1 for none. initCheck is true for runs
        // started by the town-scene check. Example from server state 0: the town check starts 201.
        // When 201 finishes (initCheck still true), 200 is returned and 201 is committed. 200 then
        // runs with initCheck false, returns 202 and is not committed, because case 200 sets the
        // flag. Finishing 202 returns -1 and commits 202.
        UserInfoSystem userInfo = SystemManager.Instance.userInfo;
        PcInfo userPC = userInfo.user;
        ItemManager userInven = userPC.reactor.itemMgr;
        
        int nextState = -1;
        int pcLevel = userPC.Level;
        int curInvenCount = userInven.GetInvenCount();
        int invenMax = userInfo.invenMax;
        // Full means the item count has reached invenMax. Cases 302, 902 and the 305/905 states
        // use it to pick a branch.
        bool invenFull = curInvenCount >= invenMax;

        // A pending return state takes the place of curState just once. Because it always skips
        // the commit, the replayed sequence is never saved as the server state.
        if (m_returnToState != 0)
        {
            DebugUtil.Warning("m_returnToState is not 0 : " + m_returnToState);
            curState = m_returnToState;
            m_returnToState = 0;

            // 돌아 간 경우 돌아갔는지 체크할 필요 없이 무조건 한 스텝 건너 뛰어 줍니다.
            m_doNotCommitCurrentState = true;
        }
        else
        {
            m_doNotCommitCurrentState = false;
        }

        switch (curState)
        {
            case 0:
            case 101:
                if (initCheck)
                    nextState = 201; // 보스 등장
                else
                    nextState = -1;
                break;

            case 200:
                if (initCheck)
                    nextState = 200;
                else
                    nextState = 202;

                m_doNotCommitCurrentState = true;
                break;

            case 201:
                if (initCheck)
                    nextState = 200;
                else
                    nextState = 202;
                break;

            case 202:
                if (initCheck)
                {
                    // 레벨체크, 101 튜토리얼 클리어해야 함.
                    if (pcLevel >= 2 && LastClearedMission == 101)
                        nextState = 301;
                    else
                        nextState = 200;
                }
                else
                    nextState = -1;
                break;

            case 300:
                if (initCheck)
                    nextState = 300;
                else
                    nextState = 302;

                m_doNotCommitCurrentState = true;
                break;

            case 301:
                if (initCheck)
                    nextState = 300;
                else
                    nextState = 302;
                break;

            // With initCheck, 300 is replayed without a commit and 302 is recorded, so the next
            // lookup is evaluated as 302. Without it, the branch depends on whether the inventory
            // is full.
            case 302:
                if (initCheck)
                {
                    m_returnToState = 302;
                    nextState = 300;
                    m_doNotCommitCurrentState = true;
                }
                else
                {
                    if (invenFull)
                        nextState = 305;
                    else
                        nextState = 303;
                }
                break;

            case 303:
                if (initCheck)
                    nextState = 400;
                else
                    nextState = 304;
                break;

            case 304:
                if (initCheck)
                    nextState = 400;
                else
                    nextState = 401;
                break;

            case 305:
                if (initCheck)
                {
                    m_returnToState = 305;
                    nextState = 300;
                    m_doNotCommitCurrentState = true;
                }
                else
                {
                    if (invenFull)
                        nextState = 305;
                    else
                        nextState = 303;
                }
                break;

            case 400:
                if (initCheck)
                    nextState = 400;
                else
                    nextState = 401;

                m_doNotCommitCurrentState = true;
                break;

            case 401:
                if (initCheck)
                {
                    // 레벨체크, 102 튜토리얼 클리어해야 함.
                    if (pcLevel >= 3 && LastClearedMission == 102)
                        nextState = 501;
                    else
                        nextState = 400;
                }
                // Without initCheck, nextState stays -1.
                break;

            case 500:
                if (initCheck)
                    nextState = 500;
                else
                    nextState = 502;

                m_doNotCommitCurrentState = true;
                break;

            case 501:
                if (initCheck)
                    nextState = 500;
                else
                    nextState = 502;
                break;

            case 502:
                if (initCheck)
                    nextState = 600;
                else
                    nextState = 503;
                break;

            case 503:
                if (initCheck)
                    nextState = 600;
                else
                    nextState = 601;
                break;

            case 600:
                if (initCheck)
                {
                    nextState = 600;
                    m_doNotCommitCurrentState = true;
                }
                else
                    nextState = 601;
                break;

            case 601:
                // All three conditions are needed: the town check, level 4 or higher, and mission
                // 103 as the last cleared. Otherwise the tutorial stops here.
                if (initCheck && pcLevel >= 4 && LastClearedMission == 103)
                    nextState = 701;
                else
                    nextState = -1;
                break;

            case 700:
                if (initCheck)
                    nextState = 700;
                else
                    nextState = 702;

                m_doNotCommitCurrentState = true;
                break;

            case 701:
                if (initCheck)
                    nextState = 700;
                else
                    nextState = 702;
                break;

            case 702:
                if (initCheck)
                {
                    m_returnToState = 702;
                    nextState = 700;
                    m_doNotCommitCurrentState = true;
                }
                else
                    nextState = 703;
                break;

            case 703:
                if (initCheck && pcLevel >= 5)
                    nextState = 901;
                else
                    nextState = -1;
                break;

            case 900:
                if (initCheck)
                    nextState = 900;
                else
                    nextState = 902;

                m_doNotCommitCurrentState = true;
                break;

            case 901:
                if (initCheck)
                    nextState = 900;
                else
                    nextState = 902;
                break;

            case 902:
                if (initCheck)
                {
                    m_returnToState = 902;
                    nextState = 900;
                    m_doNotCommitCurrentState = true;
                }
                else
                {
                    if (invenFull)
                        nextState = 905;
                    else
                        nextState = 903;
                }
                break;

            case 903:
                if (initCheck)
                {
                    // 순서 바뀌지 않게 조심
                    ClientItemData enchantItem = userInven.GetInvenFromItemCode(EnchantItemCode);
                    // The resume point depends on the enchant item. If it is held at level 5 or
                    // more, the lookup resumes as 904. If it is missing or lower, it resumes as
                    // 903. 900 is replayed first in both cases.
                    if (enchantItem != null && enchantItem.level >= 5)
                        m_returnToState = 904;
                    else
                        m_returnToState = 903;

                    nextState = 900;
                    m_doNotCommitCurrentState = true;
                }
                else
                    nextState = 904;
                break;

            case 904:
                // Needs the town check and level 7 or higher to move on to 1001.
                if (initCheck && pcLevel >= 7)
                    nextState = 1001;
                else
                    nextState = -1;
                break;

            case 905:
                if (initCheck)
                {
                    m_returnToState = 905;
                    nextState = 900;
                    m_doNotCommitCurrentState = true;
                }
                else
                {
                    if (invenFull)
                        nextState = 905;
                    else
                        nextState = 903;
                }
                break;

            case 1000:
                if (initCheck)
                {
                    nextState = 1000;
                    m_doNotCommitCurrentState = true;
                }
                else
                    nextState = 1002;
                break;

            case 1001:
                if (initCheck)
                    nextState = 1000;
                else
                    nextState = 1002;
                break;

            case 1002:
                if (initCheck)
                {
                    m_returnToState = 1002;
                    nextState = 1000;
                    m_doNotCommitCurrentState = true;
                }
                else
                {
                    if (!enoughSpaceOrHaveItemForEvolution)
                        // 강화 재료 없습니다
                        nextState = 1007;
                    else
                        // 강화시작
                        nextState = 1003;
                }
                break;

            case 1003:
                if (initCheck)
                {
                    m_returnToState = 1003;
                    nextState = 1000;
                    m_doNotCommitCurrentState = true;
                }
                else
                    nextState = 1004;
                break;

            // With initCheck, 1003 is recorded rather than 1004, so resuming from 1004 repeats
            // 1003.
            case 1004:
                if (initCheck)
                {
                    m_returnToState = 1003;
                    nextState = 1000;
                    m_doNotCommitCurrentState = true;
                }
                else
                    nextState = 1005;
                break;

            // Without initCheck, finishing 1005 moves to the end state 1006, which the server
            // commit then stores.
            case 1005:
                if (initCheck)
                {
                    m_returnToState = 1005;
                    nextState = 1000;
                    m_doNotCommitCurrentState = true;
                }
                else
                    nextState = c_tutorialEndState; //튜토리얼 끝
                break;

            case 1006:
                nextState = -1; // 튜토리얼 종료됨
                break;

            case 1007:
                if (initCheck)
                {
                    m_returnToState = 1007;
                    nextState = 1000;
                    m_doNotCommitCurrentState = true;
                }
                else
                {
                    if (!enoughSpaceOrHaveItemForEvolution)
                        // 강화 재료 없습니다
                        nextState = 1007;
                    else
                        // 강화시작
                        nextState = 1003;
                }
                break;

            case 801:
                nextState = -1; // 새 시퀀스 강제로 시작함
                break;
        }

        // A state not listed in the table also returns -1.
        return nextState;
    }
    
    /// <summary>
    /// Returns whether NextState should pull the next chunk at once. Dialogue and UserDefined
    /// chunks return false and pause the sequence. A dialogue resumes through OnDialogueEnd, and a
    /// user-defined chunk waits for someone to call NextState. Unknown chunk types also pause.
    /// </summary>
    private bool ProcessTutorialChunk(BaseTutorialSeqChunk chunk)
    {
        // UserDefined 끝냈으니 밀어 버림
        m_userDefID = null;

        bool keepLooping;
        switch (chunk.Type)
        {
            case TutorialSeqChunkType.Dialogue:
                ShowDialogue(((TutorialDialog)chunk).DialogID);
                keepLooping = false;
                break;
            case TutorialSeqChunkType.NpcMenuLockOthers:
                LockOtherNPCsButThis(((TutorialNpcMenuLock)chunk).MenuNotToLock);
                keepLooping = true;
                break;
            case TutorialSeqChunkType.UnlockUI:
                GlobalUIManager.instance.TutorialInputBlocker.UnBlock();
                keepLooping = true;
                break;
            case TutorialSeqChunkType.UnlockNpcMenu:
                UnlockNPC();
                keepLooping = true;
                break;
            case TutorialSeqChunkType.UserDefined:
                // userDefID가 null이 아니면 밀어버림
                m_userDefID = ((TutorialUserDefined)chunk).ID;
                keepLooping = false;
                break;
            case TutorialSeqChunkType.BubbleText:
                UpdateTutorialNpcNameCards(((TutorialBubbleText)chunk).TextSet);
                keepLooping = true;
                break;
            default:
                keepLooping = false;
                break;
        }

        return keepLooping;
    }

    private void ShowDialogue(string dialogueID)
    {
        DialogueXmlLoader loader = SystemManager.Instance.dialogueSequenceList;
        StoryDialogPanelController dialoguePanel = GlobalUIManager.instance.StoryDialoguePanel;

        // OnDialogueEnd calls NextState, so the sequence continues as soon as the dialogue closes.
        dialoguePanel.ShowDialogue(loader.GetDialogueSequence(dialogueID), OnDialogueEnd);
    }

    private void OnDialogueEnd()
    {
        NextState();
    }

    /// <summary>
    /// Records the allowed menu for availableNpcMenu, then shows an arrow from the main PC to the
    /// first town NPC whose menu type matches. No arrow appears if no NPC matches.
    /// </summary>
    private void LockOtherNPCsButThis(MENU_TYPE menu)
    {
        m_availableNpcMenu = menu;

        // 캐릭터의 이동 방향에 화살표 가이드를 뿌려준다.
        CharacterSceneMain cs = SystemManager.Instance.characterSceneMain;

        // 마을 내 NPC 찾기 -> 전부 돌면서 Find
        NpcInfo[] npcInfos = cs.npcMgr.GetComponentsInChildren<NpcInfo>();
        NpcInfo targetNpc = null;

        for (int i = 0, iend = npcInfos.Length; i < iend; ++i)
        {
            NpcInfo target = npcInfos[i];
            if (target.menuable.menuType == menu)
            {
                targetNpc = target;
                break;
            }
        }

        if (targetNpc != null)
        {
            DirectionIndicatorController dir = GlobalUIManager.instance.DirectionIndicator;
            dir.Show(cs.mainPC.gameObject, targetNpc.gameObject, c_directionArrowMinDistance);
        }
    }

    /// <summary>
    /// Clears the allowed menu and hides the direction arrow. Reset and the UnlockNpcMenu chunk
    /// both use it.
    /// </summary>
    private void UnlockNPC()
    {
        // 잠금 해제 정보 리셋
        m_availableNpcMenu = MENU_TYPE.None;

        DirectionIndicatorController dir = GlobalUIManager.instance.DirectionIndicator;
        dir.Hide();
    }

    /// <summary>
    /// Sends the text set number to every MenuNPCNameCard under the NPC manager. NextState passes
    /// -1 when the tutorial ends.
    /// </summary>
    private void UpdateTutorialNpcNameCards(int setNum)
    {
        CharacterSceneMain cs = SystemManager.Instance.characterSceneMain;

        MenuNPCNameCard[] arrNameCards = cs.npcMgr.GetComponentsInChildren<MenuNPCNameCard>();

        foreach(MenuNPCNameCard nameCard in arrNameCards)
        {
            nameCard.UpdateTutorialText(setNum);
        }
    }


#endregion
}
