/*
 * Arena scene controller built on the mission scene: it forwards pause changes to the arena rule,
 * adds dropped star value to a running total that is pushed to the rule's star score after each
 * drop, and exposes a tunable player-to-player damage factor.
 */
using UnityEngine;


/// <summary>
/// 아레나 모드에서 사용될 Rule들을 처리하는 클래스
/// </summary>
public class ArenaSceneMain : MissionSceneMain 
{
    // mob generate position
	public Transform[] m_mobGenTrans;

    DESInteger m_dropStarValue;

    public override bool pause
    {
        get { return base.pause; }
        set 
        {
            // Only a real change notifies the rule, so setting the same value twice calls
            // ArenaPause once.
            if( base.pause != value)
            {
                base.pause = value;
                ((Arena_Rule) m_RuleMgr.rule).ArenaPause();
            }
        }
    }
    public int dropStarValue { get { return m_dropStarValue; } }

    [SerializeField]    float m_P2PDamageFactor = 0.3f;
    public override float P2PDamageFactor { get { return m_P2PDamageFactor; } }

    private Arena_Rule m_arenaRule;

    protected override void Init()
    {
        base.Init();

        // Cached after base.Init; AddDropStar uses it, so it must not run before Init.
        m_arenaRule = (Arena_Rule) m_RuleMgr.rule;
    }

    public void AddDropStar( int starValue )
    {
        m_dropStarValue.value += starValue;

        m_arenaRule.UpdateStarScore( m_dropStarValue );
    }

}
