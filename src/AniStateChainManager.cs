/*
 * Chooses which animation chain a character plays next. SetChain builds one AniStateChain per
 * chain type from a list of animation indices and stores it in that type's field, passing other
 * types to the base class. SwitchChain, UpdateIdleChain and UpdateMoveChain then set m_curChain
 * from the FSM's current state and from two one-shot flags that callers raise through write-only
 * properties. SetChainByAnimationID instead jumps straight to the chain built for a given
 * animation. Chains that were never set stay null.
 */
using UnityEngine;

[System.Serializable]
public class AniStateChainManager : BaseAniChainManager
{
    /// <summary>
    /// The random pickers fall back to the first attack or die chain whenever the second one is
    /// null, so only the first variant is needed.
    /// </summary>
    protected AniStateChain m_attackChain_1 = null;
    protected AniStateChain m_attackChain_2 = null;
    protected AniStateChain m_battleStandChain = null;
    protected AniStateChain m_DamageChain = null;
    protected AniStateChain m_dieChain_1 = null;
    protected AniStateChain m_dieChain_2 = null;

    protected AniStateChain m_skillChain_1 = null;
    protected AniStateChain m_skillChain_2 = null;
    protected AniStateChain m_skillChain_3 = null;
    protected AniStateChain m_GenerateChain = null;
    protected AniStateChain m_RiseChain = null;
    protected AniStateChain m_StunChain = null;


    /// <summary>
    /// A raised flag is cleared by the same call that acts on it, so one raise causes at most one
    /// chain switch.
    /// </summary>
    private bool m_attackFlag = false;
    private bool m_damageFlag = false;

    public bool attackFlag
    {
        set { m_attackFlag = value; }
    }

    public bool damageFlag
    {
        set { m_damageFlag = value; }
    }

    // getter
    public AniStateChain GetCurChain() 
    { 
        return m_curChain; 
    }

    /// <summary>
    /// Each call replaces any chain already stored for that type with a freshly built one.
    /// </summary>
    public override void SetChain(ChainType chainType, CHAR_ANI_INDEX[] aniChain)
    {
        switch (chainType)
        {
            case ChainType.attack_1:
                m_attackChain_1 = new AniStateChain();
                m_attackChain_1.SetChainData(aniChain);
                break;
            case ChainType.attack_2:
                m_attackChain_2 = new AniStateChain();
                m_attackChain_2.SetChainData(aniChain);
                break;
            case ChainType.battleStand:
                m_battleStandChain = new AniStateChain();
                m_battleStandChain.SetChainData(aniChain);
                // Building the battle-stand chain also makes it current, so setting it up puts the
                // character straight into it.
                m_curChain = m_battleStandChain;
                break;
            case ChainType.damage:
                m_DamageChain = new AniStateChain();
                m_DamageChain.SetChainData(aniChain);
                break;
            case ChainType.die_1:
                m_dieChain_1 = new AniStateChain();
                m_dieChain_1.SetChainData(aniChain);
                break;
            case ChainType.die_2:
                m_dieChain_2 = new AniStateChain();
                m_dieChain_2.SetChainData(aniChain);
                break;
            case ChainType.skill_1:
                m_skillChain_1 = new AniStateChain();
                m_skillChain_1.SetChainData(aniChain);
                break;
            case ChainType.skill_2:
                m_skillChain_2 = new AniStateChain();
                m_skillChain_2.SetChainData(aniChain);
                break;
            case ChainType.skill_3:
                m_skillChain_3 = new AniStateChain();
                m_skillChain_3.SetChainData(aniChain);
                break;
            case ChainType.Generate:
                m_GenerateChain = new AniStateChain();
                m_GenerateChain.SetChainData(aniChain);
                break;
            case ChainType.Rise:
                m_RiseChain = new AniStateChain();
                m_RiseChain.SetChainData(aniChain);
                break;
            case ChainType.Stun:
                m_StunChain = new AniStateChain();
                m_StunChain.SetChainData(aniChain);
                break;
            default:
                base.SetChain(chainType, aniChain);
                break;
        }
    }

    /// <summary>
    /// States other than move, attack and die are left to the base class.
    /// </summary>
    protected override void SwitchChain()
    {
        switch(m_fsmAgent.GetCurState().ID)
        {
            case ActorStateID.ASTATE_MOVE:
                // A pending damage flag wins over running and is cleared once the damage chain is
                // chosen.
                if (m_damageFlag)
                {
                    m_curChain = m_DamageChain;
                    m_damageFlag = false;
                }
                else
                {
                    if (m_stateCtrler.IsIdling())
                    {
                        m_stateCtrler.passPlaingCheck = true;
                    }
                    m_curChain = m_runChain;
                }
                break;
            case ActorStateID.ASTATE_ATTACK:
                // Priority is damage, then a requested attack, then a fall back to idle once the
                // current chain is at its last index; with none of these the current chain keeps
                // playing.
                if (m_damageFlag)
                {
                    m_curChain = m_DamageChain;
                    m_damageFlag = false;
                }
                else if (m_attackFlag)
                {
                    m_curChain = GetRandomAttackAniIndex();
                    m_stateCtrler.passPlaingCheck = true;
                    m_attackFlag = false;
                }
                else if(m_curChain.isLastIndex())
                {
                    m_curChain = GetDefaultIdleAniIndex();
                }
                break;
            case ActorStateID.ASTATE_DIE:
                // A die chain is picked only while IsDead is false, and lastChain and
                // passPlaingCheck are set together with it.
                if (m_stateCtrler.IsDead() == false)
                {
                    m_stateCtrler.lastChain = true;
                    m_stateCtrler.passPlaingCheck = true;
                    m_curChain = GetRandomDieAniIndex();
                }
                break;
            default:
                base.SwitchChain();
                break;
        }

    }

    /// <summary>
    /// Same damage-first rule as the move state, but falls back to the default idle chain and sets
    /// passPlaingCheck when coming out of a run.
    /// </summary>
    protected override void UpdateIdleChain()
    {
        if (m_damageFlag)
        {
            m_curChain = m_DamageChain;
            m_damageFlag = false;
        }
        else
        {
            if (m_stateCtrler.IsRunning())
            {
                m_stateCtrler.passPlaingCheck = true;
            }
            m_curChain = GetDefaultIdleAniIndex();
        }
    }

    /// <summary>
    /// Mirrors the ASTATE_MOVE case of SwitchChain.
    /// </summary>
    protected override void UpdateMoveChain()
    {
        if (m_damageFlag)
        {
            m_curChain = m_DamageChain;
            m_damageFlag = false;
        }
        else
        {
            if (m_stateCtrler.IsIdling())
            {
                m_stateCtrler.passPlaingCheck = true;
            }
            m_curChain = m_runChain;
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so rand is 0 to 98; values 51 to 98
    /// (48 of 99) pick the second chain and the other 51 pick the first.
    /// </summary>
    protected AniStateChain GetRandomAttackAniIndex()
    {
        if(m_attackChain_2 != null)
        {
            int rand = UnityEngine.Random.Range(0, 99);
            if(rand > 50)
            {
                return m_attackChain_2;
            }
        }
        return m_attackChain_1;
    }

    /// <summary>
    /// Same split as the attack picker: about 48 in 99 calls return the second die chain when one
    /// exists.
    /// </summary>
    protected AniStateChain GetRandomDieAniIndex()
    {
        if(m_dieChain_2 != null)
        {
            int rand = UnityEngine.Random.Range(0, 99);
            if(rand > 50)
            {
                return m_dieChain_2;
            }
        }
        return m_dieChain_1;
    }

    /// <summary>
    /// Battle stand serves as idle only in the Mission scene and only if that chain was set;
    /// otherwise the random idle chain is used.
    /// </summary>
    protected override AniStateChain GetDefaultIdleAniIndex()
    {
        if (m_battleStandChain != null)
        {
            BaseSceneMain sceneMain = SystemManager.Instance.sceneMain;
            if (sceneMain != null && sceneMain.sceneid == SCENE_ID.Mission)
            {
                return m_battleStandChain;
            }
        }

        return GetRandomIdleAniIndex();
    }


    /// <summary>
    /// Several attack animations share the first or the second attack chain, and AN_D_ENERGY
    /// selects the damage chain. A chain that was never set leaves m_curChain null. Unlisted
    /// indices go to the base class.
    /// </summary>
    override public void SetChainByAnimationID(CHAR_ANI_INDEX ani_Id)
    {
        switch (ani_Id)
        {
            case (CHAR_ANI_INDEX.AN_ATK_01):
            case (CHAR_ANI_INDEX.AN_W_01_ATK_SP):
            case (CHAR_ANI_INDEX.AN_W_01_ATK_SP3):
            case (CHAR_ANI_INDEX.AN_ATK_03):
            case (CHAR_ANI_INDEX.AN_ATK_04):
                m_curChain = m_attackChain_1;
            break;


            case (CHAR_ANI_INDEX.AN_ATK_02):
            case (CHAR_ANI_INDEX.AN_ATK_06):
            case (CHAR_ANI_INDEX.AN_ATK_07):
            case (CHAR_ANI_INDEX.AN_ATK_08):
            case (CHAR_ANI_INDEX.AN_ATK_09):
                m_curChain = m_attackChain_2;
            break;

            case (CHAR_ANI_INDEX.AN_DIE_01):
                m_curChain = m_dieChain_1;
                break;
            case (CHAR_ANI_INDEX.AN_DIE_02):
                m_curChain = m_dieChain_2;
                break;
            case (CHAR_ANI_INDEX.AN_IDLE_BATTLESTAND):
                m_curChain = m_battleStandChain;
                break;
            case (CHAR_ANI_INDEX.AN_SKILL_01):
                m_curChain = m_skillChain_1;
                break;
            case (CHAR_ANI_INDEX.AN_SKILL_02):
                m_curChain = m_skillChain_2;
                break;
            case (CHAR_ANI_INDEX.AN_SKILL_03):
                m_curChain = m_skillChain_3;
                break;
            case (CHAR_ANI_INDEX.AN_D_ENERGY):
                m_curChain = m_DamageChain;
                break;
            case (CHAR_ANI_INDEX.AN_GENERATE):
                m_curChain = m_GenerateChain;
                break;
            case (CHAR_ANI_INDEX.AN_RISE):
                m_curChain = m_RiseChain;
                break;
            case (CHAR_ANI_INDEX.AN_STUN):
                m_curChain = m_StunChain;
                break;
            default:
                base.SetChainByAnimationID(ani_Id);
                break;
        }
            

    }
}
