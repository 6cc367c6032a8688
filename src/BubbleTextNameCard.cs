/*
 * A character name card with a speech bubble. The bubble is visible only when a message is set and
 * this character is within c_messageShowRange of the player's main character. Visibility is
 * rechecked once per c_messageRangeCheckInterval by moving the bubble between the NGUI_3D layer
 * and the Invisible layer, rather than by toggling the object.
 */
using UnityEngine;

public class BubbleTextNameCard : NameCard {
    const float c_messageShowRange = 5.0f;
    const float c_messageRangeCheckInterval = 1.0f;

    [SerializeField]
    private UIStateToggleBtn m_messageBox;
    /// <summary>
    /// A null or empty value clears the text and marks the bubble unused, so the next range check
    /// keeps it invisible. A new message becomes visible only at the next check, up to one interval
    /// later.
    /// </summary>
    public string Message
    {
        get { return m_messageBox.Text; }
        set { 
            if (!string.IsNullOrEmpty(value))
            {
                m_messageBox.Text = value;
                m_usingMsg = true;
            }
            else
            {
                m_messageBox.Text = string.Empty;
                m_usingMsg = false;
            }
        }
    }

    private Transform m_playerCharPos;
    private Transform m_thisCharPos;
    private bool m_usingMsg = false;

    public override void InitializeUI(BaseCharInfo linkChar, string strName)
    {
        base.InitializeUI(linkChar, strName);

        // The main PC must exist at this point. Transforms are cached, not positions, so each
        // check reads the current positions.
        BaseCharInfo playerChar = SystemManager.Instance.characterSceneMain.mainPC;

        m_playerCharPos = playerChar.transform;
        m_thisCharPos = linkChar.transform;

        ShowMessageBox(false);
        // The first check runs immediately and then repeats every interval. The string must match
        // the method name exactly.
        InvokeRepeating("MessageRangeCheck", 0.0f, c_messageRangeCheckInterval);
    }

    private void MessageRangeCheck()
    {
        float distance = (m_thisCharPos.position - m_playerCharPos.position).magnitude;

        bool value = distance <= c_messageShowRange;
        ShowMessageBox(value);
    }

    private void ShowMessageBox(bool value)
    {
        if (m_messageBox != null)
        {
            // Both a message and range are needed. Either one missing puts the bubble on the
            // Invisible layer.
            TagLayerID layerID = (m_usingMsg && value) ? TagLayerID.NGUI_3D : TagLayerID.Invisible;
            SystemUtil.SetLayerRecursively(m_messageBox, layerID);
        }
    }

    public override void Hide(bool value)
    {
        // TextBox forced Off because TextBox layer must be 11 or 31. there is no other condition
        base.Hide(value);
     
        // NGUI Control need some tricks like this code which is too bad
        Renderer[] renderers = m_messageBox.GetComponentsInChildren<Renderer>();

        // Renderers are switched on their own, separately from the layer, so Hide(true) blanks the
        // bubble even when the range check has made it visible.
        foreach (Renderer r in renderers)
        {
            r.enabled = !value;
        }
    }
}
