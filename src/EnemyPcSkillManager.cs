/*
 * 사용자와 상관없는 데이터로 스킬을 리스트업 하고 동작 관련 처리를 실행해 주는 Skill Manager
 */
public class EnemyPcSkillManager : NonControlledCharSkillManager
{
    /// <summary>
    /// Each instance gets its own empty SkillInfoSystem, unlinked from the user's data.
    /// </summary>
    protected override SkillInfoSystem skillInfoSys
    {
        get
        {
            if (m_skillInfoSys == null)
            {
                m_skillInfoSys = new SkillInfoSystem();
            }
            return m_skillInfoSys;
        }
    }
}
