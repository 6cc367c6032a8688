using UnityEngine;

/// <summary>
/// 첫번째 튜토리얼 규칙,
/// 이 튜토리얼 규칙은 굉장히 special한 규칙입니다.
/// 
///  1. 이미 스크린이 화이트 아웃한 상태에서 이 규칙을 가지는 씬이 로드됨.
///  2. 카메라 줌인, 캐릭터 등장, 캐릭터 이동, 가이드 ,캐릭터 공격 ,가이드 ,
///     스킬 사용 ,가이드 , 100버프 까지의 순서는 정해져 있음. -> Tut Sequence
///  3. 단순 원타임 씬이 아님, 
/// </summary>
[AddComponentMenu("Scripts/Animus/Mission/Rule/Tutorial")]
public class TutorialRule : BaseRule, ITutorialObserve
{
    [SerializeField]
    TutorialScenematicTrigger m_scenemaTrigger;
    [SerializeField]
    UIStateToggleBtn   m_joystickBack;
    [SerializeField]
    Button2D           m_attackBtn;
    [SerializeField]
    GameObject         m_stoneOfSun;
    [SerializeField]
    UIIconSlot         m_firstSkill;

    public override MissionType missoinType { get { return MissionType.Tutorial; } }

    protected override void Connect()
    {
        // base.Connect is not called, so this rule only takes part through the tutorial notifier.
        SystemManager.Instance.sceneMain.GameUIMgr.tutorialNotifyer.AddObserver(this);
    }

    /// <summary>
    /// 튜토리얼 노티파이어로 부터 받은 정보를 해석하여, 적당한 동작을 수행한다.
    /// </summary>
    /// <param name="info"> 노티파이어로부터 받은 정보 </param>
    public void OnTutorialNotify(TutorialNotifyInfo info)
    {
        SystemManager sysMgr = SystemManager.Instance;
        GlobalUIManager uiMgr = GlobalUIManager.instance;

        if( info.Type == TutorialNotifyInfoType.TextCommitted )
        {
            TutorialInputBlockController blockCtrler = uiMgr.TutorialInputBlocker;
            DirectionIndicatorController indCtrler = uiMgr.DirectionIndicator;

            switch( info.UserDefinedChunkID )
            {
                case "1-ZoomIn":
                    // 튜토리얼 카메라 호출
                    m_scenemaTrigger.FireTrigger();
                    break;

                case "1-MoveToTheStone":
                    // 신성상를 찍어줌
                    indCtrler.Show( sysMgr.userInfo.user.gameObject, m_stoneOfSun, 0.0f );

                    // 이동에 쓰는 조그 레버를 제외한 화면을 터치 블록.
                    Bounds joystickBack = m_joystickBack.renderer.bounds;
                    // A negative amount shrinks the bounds, so the unblocked area is slightly
                    // smaller than the joystick.
                    joystickBack.Expand( -10 ); // 허용치를 조금 더 줌.
                    blockCtrler.BlockAllOtherArea( joystickBack, InputBlockerArrowDirection.DownLeft, false );

                    m_firstSkill.SetTransparentDisable( false );
                    break;

                case "1-Attack":
                    // Unpauses so the player can actually attack. The "Pause" chunk pauses again
                    // and moves to the next state.
                    sysMgr.pause = false;
                    blockCtrler.BlockAllOtherArea( m_attackBtn.btn, InputBlockerArrowDirection.DownRight, false );
                    // 화살표 방향 : 다운 라이트, 블럭부분 : 공격
                    break;

                case "1-Skill":
                    m_firstSkill.SetTransparentDisable( true );

                    sysMgr.pause = false;
                    blockCtrler.BlockAllOtherArea( m_firstSkill, InputBlockerArrowDirection.DownLeft, false );
                    // 화살표 방향 : 다운 레프트, 블럭부분 : 스킬버튼
                    break;

                case "Pause":
                    sysMgr.pause = true;
                    sysMgr.tutorialManager.NextState();
                    break;


                default:
                    break;
            }
        }
        else if( info.Type == TutorialNotifyInfoType.StateCommitted )
        {
            // 마을로 이동할 수 있도록 
            sysMgr.Prepare2Town();
            uiMgr.SpinnerPanel.StartSpinner( true );
            // 마지막 튜토리얼 상태가 모두 끝났으면 실제 튜토리얼 씬으로 씬 전환을 요구한다.
            SceneController.Instance.GotoScene( SCENE_ID.Loading );
        }
    }
}
