/*
 * Also running in edit mode, copies the serialized m_color onto the sibling SpriteText whenever it
 * differs from the last applied color.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteTextColorChanger : MonoBehaviour {
    [SerializeField]
    Color m_color;
    Color m_oldcolor;

    SpriteText m_text;

    void Awake()
    {
        m_text = GetComponent<SpriteText>();
        m_oldcolor = m_text.color;

        // In edit mode the field starts as the text's current color, so nothing changes until it
        // is edited.
        if(!Application.isPlaying) {
            m_color = m_oldcolor;
        }
    }
    void Update()
    {
        if( m_color != m_oldcolor )
        {
            m_oldcolor = m_color;
            m_text.Color = m_color;
        }        
    }
}
