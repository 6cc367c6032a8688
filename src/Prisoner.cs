/*
 * Tracks whether a prisoner has been freed. Each frame it drops keepers that are ready and dead.
 * It stays unbroken while any keeper remains that is alive or not yet ready. An empty keeper array
 * frees the prisoner at once.
 */
using UnityEngine;

public class Prisoner : MonoBehaviour
{
    [SerializeField]
    BaseCharInfo[] m_keepers;
    bool m_prisonBreak = false;
    [SerializeField]
    BaseCombatAgent m_combatAgent;

    public bool IsPrisonBreak { get { return m_prisonBreak; } }
    public BaseCombatAgent combatAgent { get { return m_combatAgent; } }

    void Update()
    {
        CheckPrisonBreak();
    }
    protected virtual void CheckPrisonBreak()
    {
        m_prisonBreak = true;

        for (int i = 0; i < m_keepers.Length; i++)
        {
            if (m_keepers[i] != null)
            {
                // A keeper that is not yet ready counts as still guarding, even though its alive
                // flag is not checked.
                if (m_keepers[i].ready && !m_keepers[i].alive)
                {
                    m_keepers[i] = null;
                }
                else
                {
                    m_prisonBreak = false;
                    return;
                }
            }
        }
    }
}
