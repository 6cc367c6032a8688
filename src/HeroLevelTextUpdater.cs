/*
 * Writes the main character's level to the attached SpriteText on each frame where the level
 * differs from the last one shown.
 */
using UnityEngine;

public class HeroLevelTextUpdater : MonoBehaviour
{
    SpriteText      m_text;
    int m_level;
    BaseCharInfo m_hero;
    /// <summary>
    /// Looked up lazily and retried every frame while it is still null.
    /// </summary>
    BaseCharInfo hero
    {
        get 
        {
            if (null == m_hero )
            {
                m_hero = SystemManager.Instance.characterSceneMain.mainPC;
            }
            return m_hero; 
        }
    }

    void Start()
    {
        m_text = GetComponent<SpriteText>();
        // m_level starts at 0, so any level above 0 replaces this placeholder on the first frame
        // that has a hero.
        m_text.Text = "1";
    }

	void Update () 
    {
        if (hero == null)
            return;

        if (m_level != hero.Level)
        {
            m_level = hero.Level;
            DebugUtil.Log("level changed : " + m_level);
            m_text.Text = m_level.ToString();
        }
	}
}
