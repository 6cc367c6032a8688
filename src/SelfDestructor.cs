/*
 * Makes a character kill itself and explode after a delay. Connect builds the explosion processor,
 * turns off item and coin drops for NPCs and starts the timer. Update waits until destructionTime
 * has passed and then calls OnSelfDestruct. OnSelfDestruct clears m_connected, so it runs only
 * once. A character that is already dead at that moment does not explode.
 */
using UnityEngine;

public class SelfDestructor : MonoBehaviour {
    private BaseCharInfo                m_charInfo;

    private float                       m_destructionTime;
    private float                       m_startTime;

    private bool                        m_connected = false;

    private GameExplodeSkillEffectProcessor m_effectProcessor;

    void Update() {
        if (!m_connected)
            return;

        float gap = Time.time - m_startTime;
        if (gap < m_destructionTime)
            return;

        OnSelfDestruct();
    }

    void OnDestroy() {
        Disconnect();
    }

    public void Connect(BaseSkill callerSkill, BaseCharInfo charInfo, float destructionTime, float explodeRange) {
        m_effectProcessor = new GameExplodeSkillEffectProcessor(callerSkill, explodeRange);

        m_charInfo = charInfo;
        m_destructionTime = destructionTime;
        // The NpcInfo cast relies on the Npc identity check above it.
        if (m_charInfo.charIdentity == Char_Identity.Npc) {
            (m_charInfo as NpcInfo).m_itemDropMode = false;
            (m_charInfo as NpcInfo).m_coinDropMode = false;
        }

        m_startTime = Time.time;
        m_connected = true;
    }

    public void Disconnect() {
        
    }

    void OnSelfDestruct() {
        if (m_charInfo.alive) {
            // The suicide happens first, and then the explosion is centred on this transform.
            m_charInfo.DoSuicide();

            m_effectProcessor.DoExplode(transform);
        }

        m_connected = false;
    }
}
