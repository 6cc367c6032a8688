/*
 * Shows one button from a group at a time. The others go to the Invisible layer and have their
 * colliders disabled, so they can neither be seen nor clicked.
 */
using UnityEngine;

public class ButtonSwitch : MonoBehaviour
{
    [SerializeField]
    UIButton[] m_buttons;

    [SerializeField]
    GameObject[] m_objects;

    [SerializeField]
    int m_initButtonIndex;
    
    void Awake()
    {
        // When buttons are assigned, m_objects is rebuilt from their GameObjects and replaces any
        // inspector list. This keeps both arrays the same length, which SwitchButton indexes in
        // step.
        int size = m_buttons.Length;

        if (size > 0)
        {
            m_objects = new GameObject[size];

            for(int i = 0;i < size;++i)
            {
                m_objects[i] = m_buttons[i].gameObject;
            }
        }
    }


    public void SwitchButton(int index)
    {
        // An index that matches no button, such as -1, hides every button. HideAll relies on this.
        for (int i = 0, iend = m_buttons.Length; i < iend; ++i)
        {
            GameObject target = m_objects[i];

            bool isEnabled;
            TagLayerID layerID;

            if (i == index)
            {
                isEnabled = true;
                layerID = TagLayerID.UI;
            }
            else
            {
                isEnabled = false;
                layerID = TagLayerID.Invisible;
            }

            SystemUtil.SetLayerRecursively(target, layerID);
            // Each button's GameObject needs a collider, since it is toggled here directly.
            target.collider.enabled = isEnabled;
        }
    }

    // 전부 숨기기
    public void HideAll()
    {
        SwitchButton(-1);
    }
}
