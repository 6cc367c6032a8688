/*
 * StatUpdate subclass that finds a SpriteText on itself or on a child and starts it at "0". It
 * provides UpdateStatText overloads for subclasses to call from UpdateUI.
 */
using UnityEngine;

public class PointText : StatUpdate
{
    protected SpriteText m_UI_Text;

    protected override void InitializeUI()
    {
        m_UI_Text = GetComponent<SpriteText>();
        if (m_UI_Text == null)
        {
            m_UI_Text = GetComponentInChildren<SpriteText>();
            if (m_UI_Text == null) { DebugUtil.Error(string.Format("PointText : cannot find SpriteText in a game object \"{0}\"", gameObject.name)); }
        }
        m_UI_Text.Text = "0";
    }

    protected override void UpdateUI() { }

    protected void UpdateStatText(string str)
    {
        // Compares first, so a repeated identical value causes no assignment.
        if (m_UI_Text.Text != str)
        {
            m_UI_Text.Text = str;
        }
    }

    protected void UpdateStatText(int value)
    {
		UpdateStatText(value.ToString());
    }

    protected void UpdateStatText(float value)
    {
		// float.ToString formats with the current culture's decimal separator.
		UpdateStatText(value.ToString());
    }

}
