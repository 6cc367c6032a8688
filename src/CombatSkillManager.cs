/*
 * Skill manager for the character the user controls. Its skill data comes from the user's
 * character info system. IconMgrConnect has to run first: it binds the owner, finds the skill and
 * mission icon managers in the scene by name, and initializes skills only when the skill icon
 * manager is found. Each skill object then gets attached to an icon slot through that manager.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Skill/Combat Skill Manager")]
public class CombatSkillManager : ActiveSkillManager 
{
    private SkillData[] m_iconInfo;

    private SkillIconManager	m_SkillIconMgr;
	private MissionItemIconManager m_missionItemIconMgr;

	/////////////////////////////////////////////////////////////////////////
    
	private string skillIconFile
    {
        get
        {
			// Prefix for icon paths. MakeSkillPath adds the padded skill id to it.
			return FileSystemUtil.skillIconPath + "Skill_Icon_";
        }
    }
	
	/////////////////////////////////////////////////////////////////////////
    
	public SkillIconManager skillIconMgr
    {
        get
        {
            return m_SkillIconMgr;
        }
    }
	
	public MissionItemIconManager missionItemIconMgr
    {
        get
        {
            return m_missionItemIconMgr;
        }
    }
    protected override SkillInfoSystem skillInfoSys
    {
        get
        {
            if (m_skillInfoSys == null)
            {
				m_skillInfoSys = SystemManager.Instance.userInfo.charInfoSystem.skillInfoSystem;
			}
            return m_skillInfoSys;
        }
    }
	
	/////////////////////////////////////////////////////////////////////////
	
	public void IconMgrConnect(BaseCharInfo ownerChar)
	{
		m_baseChar = ownerChar;
		(baseChar as PcInfo).ClearSkillBound();
		
		GameObject iconMgrObj = GameObject.Find("SkillIconManager");
		if (iconMgrObj != null)
		{
			m_SkillIconMgr = iconMgrObj.GetComponent<SkillIconManager>();
			m_SkillIconMgr.ScanSlot();
			m_SkillIconMgr.Connect(this);
			// Runs only when the skill icon manager exists, because skill objects get attached
			// through it.
			Initialize(baseChar);
		}

		GameObject missionIconMgrObj = GameObject.Find("ItemIconManager");
		if (missionIconMgrObj != null)
		{
			m_missionItemIconMgr = missionIconMgrObj.GetComponent<MissionItemIconManager>();
		}
    }

    protected override string MakeSkillPath(int skill_ID)
    {
        // Pads to at least four digits, so id 42 gives Skill_Icon_0042. Id 12345 keeps all five
        // digits.
        return skillIconFile + string.Format("{0:0000}", skill_ID);
    }

    /// <summary>
    /// The icon object returned has to carry a BaseSkill component. That component, not the prefab
    /// passed in, is what gets registered.
    /// </summary>
    protected override BaseSkill AddSkillObject(int index, GameObject go)
    {
        GameObject iconObj = AttachIcon(index, go);
        
		// 버튼의 슬롯 부모 등에 스킬 오브젝트를 상속 시킨다.
        
		BaseSkill skillObj = iconObj.GetComponent<BaseSkill>();
        AddSkill(index, skillObj);
		
        return skillObj;
    }

    /// <summary>
    /// 스킬 아이콘 객체를 종류와 등급 레벨 등을 참조하여 세팅해준다.
    /// </summary>
    private GameObject AttachIcon(int index, GameObject go)
    {
        // Relies on m_SkillIconMgr being set by IconMgrConnect.
        return m_SkillIconMgr.AttachIconObj(index, go);
    }
	
	public override void ClearSkill()
	{
		base.ClearSkill();
	}
}
