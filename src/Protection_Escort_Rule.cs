/*
 * Escort mission rule built around the first Prisoner in m_escortTargets. Once a prisoner is
 * freed, its combat agent joins both the target set and the friendly set. UpdateRule fails the
 * mission once if the first escort dies after it became ready, and otherwise refreshes the mission
 * description.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Animus/Mission/Rule/Protection/Escort")]
public class Protection_Escort_Rule : BaseRule
{
    #region Serializable Member Variables
    [SerializeField] MissionClearController m_clearCtrler;
    [SerializeField] Prisoner[] m_escortTargets;
    BaseCharInfo m_escortInfo;
    [SerializeField] MissionDescriptionController m_missionDesc;
    #endregion Serializable Member Variables

    // Member Variables
    bool m_escortFailed = false;

    #region properties
    /// <summary>
    /// Looks up the first escort's BaseCharInfo on first use and caches it. Returns 0 when there
    /// are no targets, no character info or no parameters.
    /// </summary>
    public float escortHP
    {
        get
        {
            if (m_escortInfo == null)
            {
                if (m_escortTargets == null)
                {
                    return 0;
                }

                if (m_escortTargets.Length == 0)
                {
                    return 0;
                }

                m_escortInfo = m_escortTargets[0].GetComponent<BaseCharInfo>();
            }

            if (m_escortInfo == null || m_escortInfo.parameter == null)
            {
                return 0;
            }

            return m_escortInfo.parameter.curHP;
        }
    }
    public override MissionType missoinType { get { return MissionType.Escort; } }
    #endregion properties

    #region RuleEvents
    /// <summary>
    /// Adds the combat agent of each escort that has broken free to the base rule's set. The result
    /// is the size of the whole set, not just the number added.
    /// </summary>
    public override int GetRuleTarget(BaseCombatAgent seeker, ref HashSet<BaseCombatAgent> findList)
    {
        base.GetRuleTarget(seeker, ref findList);

        if (m_escortTargets.Length != 0)
        {
            foreach (Prisoner prisoner in m_escortTargets)
            {
                if (prisoner != null && prisoner.IsPrisonBreak && findList.Contains(prisoner.combatAgent) == false)
                {
                    findList.Add(prisoner.combatAgent);
                }
            }
        }

        return findList.Count;
    }

    public override void GetUserFriendlyList(ref System.Collections.Generic.HashSet<BaseCharInfo> findList)
    {
        base.GetUserFriendlyList(ref findList);

        if (m_escortTargets.Length != 0)
        {
            foreach (Prisoner prisoner in m_escortTargets)
            {
                if (prisoner != null && prisoner.IsPrisonBreak && findList.Contains(prisoner.combatAgent.m_CharInfo) == false)
                {
                    findList.Add(prisoner.combatAgent.m_CharInfo);
                }
            }
        }
    }

    /// <summary>
    /// Only the first escort target counts as a trigger actor.
    /// </summary>
    public override bool IsMissionTriggerActor(GameObject obj)
    {
        if (m_escortTargets[0].gameObject == obj)
            return true;

        return false;
    }

    protected override void UpdateRule()
    {
        base.UpdateRule();

        if (m_escortTargets[0] == null)
        {
            return;
        }

        BaseCharInfo escort = m_escortTargets[0].GetComponent<BaseCharInfo>();

        if (escort.ready == false)
        {
            return;
        }

        // m_escortFailed keeps the fail panel from being shown again on later updates.
        if (escort.alive == false)
        {
            if (!m_escortFailed)
            {
                MissionFailed();
                m_escortFailed = true;
            }
        }
        else
        {
            m_missionDesc.UpdateDesc();
        }
    }

    public void MissionSuccess()
    {
    }

    void MissionFailed()
    {
        MissionFailController.ShowFailPanel(false);
    }
    #endregion RuleEvents
}
