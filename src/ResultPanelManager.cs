/*
 * Holds the mission clear and mission fail panels used for result display. The clear panel is
 * found on its GameObject as whichever component implements IMissionClearPanel, looked up on first
 * access and cached.
 */
using UnityEngine;

public class ResultPanelManager : MonoBehaviour
{
    [SerializeField]
    GameObject m_missionClearPanelObject;

    [SerializeField]
    MissionFailController m_missionFailPanel;

    IMissionClearPanel m_missionClearPanel;
    public IMissionClearPanel MissionClearPanel
    {
        get
        {
            if(m_missionClearPanel == null)
            {
                // If no component implements the interface, the cast yields null and the lookup
                // runs again on the next access.
                m_missionClearPanel = m_missionClearPanelObject.GetComponent(typeof(IMissionClearPanel)) as IMissionClearPanel;
            }

            return m_missionClearPanel;
        }
    }

    public MissionFailController MissionFailController
    {
        get
        {
            return m_missionFailPanel;
        }
    }
}
