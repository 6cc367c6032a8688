/*
 * Holds a serialized set of UIPanels that can be looked up by GameObject name and moved under a
 * UIPanelManager. Unpacking first passes this object to the network manager's ScanPacketAdditive.
 * It then parents the pack to the manager at local origin, and finally reparents and registers
 * each panel with the manager.
 */
using UnityEngine;

public class PanelPackPrefab : MonoBehaviour
{
    [SerializeField]
    UIPanel[] m_panels;

    public UIPanel this[string panelName]
    {
        get {
            foreach (UIPanel p in m_panels)
            {
                // Returns the first panel whose name matches exactly, or null if none does.
                if (panelName == p.name)
                {
                    return p;
                }
            }
            return null;
        }
    }

    public UIPanel GetPackedPanel(string panelName)
    {
        return this[panelName];
    }

    public void UnpackToPanelManager(UIPanelManager panelManager)
    {
        SystemManager.Instance.networkSRMgr.ScanPacketAdditive( gameObject );

        Transform packTransform = panelManager.transform;
        transform.parent = packTransform;
        transform.localPosition = Vector3.zero;

        foreach (UIPanel p in m_panels)
        {
            p.transform.parent = panelManager.transform;
            panelManager.AddChild(p.gameObject);
        }
    }
}
