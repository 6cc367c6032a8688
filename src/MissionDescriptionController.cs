/*
 * Shows the objective text for the current mission. For mission codes 101 to 9999, Start runs a
 * query that loads the chapter and stage description into m_DescTbl, and SetString stores the
 * template text. Update keeps calling ctrlTextSet until the scene, its rule manager and a
 * non-empty template are all ready. ctrlTextSet formats the template once with the rule's live
 * numbers. UpdateDesc refreshes the text later, and only when the formatted result has changed.
 */
using UnityEngine;

public class MissionDescriptionController : MonoBehaviour
{
	[SerializeField]	private SpriteText 		m_ctrlText		= null;
	[SerializeField]	private MissionDescTbl	m_DescTbl		= null;
	
	private	string m_descText		= string.Empty;
	
	private bool m_setDesc	= false;
	
	private MissionRuleManager m_ruleMgr = null;
	
	/// <summary>
	/// True only for codes strictly between 100 and 10000. Other codes leave the description blank.
	/// </summary>
	bool	isNormalMission {
		get {
			SceneController cntr = SceneController.Instance;
			int missionCode = cntr.m_select_mCode;
			return (missionCode > 100 && missionCode < 10000);
		}
	}
	
	/// <summary>
	/// A code outside that range clears both the stored template and the label, so ctrlTextSet
	/// never gets past its empty-template check.
	/// </summary>
	void Start()
	{
		SceneController cntr = SceneController.Instance;
		if(!isNormalMission) {
			m_descText = string.Empty;
			m_ctrlText.Text = string.Empty;
			return;
		}

		string query = "SELECT * FROM MissionDescTBL where "
			+ "(Chapter = " + cntr.m_selectChapter
				+ " and Stage = " + cntr.m_selectStage + ")";
		DefaultDBAccessor.Instance.BasicQuery(query, m_DescTbl, 1);
	}
	
	void	Update()
	{
		// Polling stops once m_setDesc is set, which happens only after one successful format.
		if(m_setDesc == false)
			ctrlTextSet();
	}

	public void SetString(string text)
	{
		m_descText = text;
	}

	void ctrlTextSet()
	{
		BaseSceneMain sceneMgr = SystemManager.Instance.sceneMain;
		
		if(sceneMgr == null) return;
		m_ruleMgr = (sceneMgr as MissionSceneMain).m_RuleMgr;
		
		if(m_ruleMgr == null) return; 
		if(m_ruleMgr.isInit == false) return;
		// Each early return leaves m_setDesc false, so the same checks run again on the next
		// frame.
		if(m_descText == string.Empty) return;

		MissionType missionType = m_ruleMgr.missoinType;
		// The converted template replaces the stored one, so UpdateDesc formats the converted
		// form.
		m_descText = SystemUtil.ConvertIntWildcardCpp2Csharp(m_descText);
		
		string text = m_descText;
		
		// Each mission type passes its own counters as format arguments. For example, a template
		// of "{0}/{1}" with 2 rescued out of 5 becomes "2/5". Types not listed here show the
		// template unformatted.
		switch(missionType) {
		case MissionType.Rescue:
			text =
				string.Format(m_descText,
				              (m_ruleMgr.rule as Collect_Rescue_Rule).rescueCount,
				              (m_ruleMgr.rule as Collect_Rescue_Rule).requireRescueAmount
				              );
			break;
		case MissionType.Collect_Item:
			text =
				string.Format(m_descText,
				              (m_ruleMgr.rule as Collect_Item_Rule).count,
				              (m_ruleMgr.rule as Collect_Item_Rule).require
				              );
			break;
		case MissionType.Escort:
			text =
				string.Format(m_descText,
				              (m_ruleMgr.rule as Protection_Escort_Rule).escortHP
				              );
			break;
		// The current HP of the three targets, one argument each.
		case MissionType.Guard:
			Protection_Guard_Rule ruleGuard = (m_ruleMgr.rule as Protection_Guard_Rule);
			text =
				string.Format(m_descText,
				              ruleGuard.GetProtectedActorHP((int)GUARDED_MONSTER_INDEX.TARGET_ONE),
				              ruleGuard.GetProtectedActorHP((int)GUARDED_MONSTER_INDEX.TARGET_TWO),
				              ruleGuard.GetProtectedActorHP((int)GUARDED_MONSTER_INDEX.TARGET_THREE)
				              );
			break;
		default:
			break;
		}
		
		m_ctrlText.Text = text;
		
		m_setDesc = true;
	}
	
	public void UpdateDesc()
	{
		// UpdateDesc does nothing until ctrlTextSet has fetched the rule manager.
		if(m_ruleMgr == null) return;
		
		MissionType missionType = m_ruleMgr.missoinType;
		string text = m_descText;
		
		switch(missionType) {
		case MissionType.Rescue:
			text =
				string.Format(m_descText,
				              (m_ruleMgr.rule as Collect_Rescue_Rule).rescueCount,
				              (m_ruleMgr.rule as Collect_Rescue_Rule).requireRescueAmount
				              );
			break;
		case MissionType.Collect_Item:
			text =
				string.Format(m_descText,
				              (m_ruleMgr.rule as Collect_Item_Rule).count,
				              (m_ruleMgr.rule as Collect_Item_Rule).require
				              );
			break;
		case MissionType.Escort:
			text =
				string.Format(m_descText,
				              (m_ruleMgr.rule as Protection_Escort_Rule).escortHP
				              );
			break;
		// As in the first pass, the current HP of the three targets, one argument each.
		case MissionType.Guard:
			Protection_Guard_Rule ruleGuard = (m_ruleMgr.rule as Protection_Guard_Rule);
			text =
				string.Format(m_descText,
				              ruleGuard.GetProtectedActorHP((int)GUARDED_MONSTER_INDEX.TARGET_ONE),
				              ruleGuard.GetProtectedActorHP((int)GUARDED_MONSTER_INDEX.TARGET_TWO),
				              ruleGuard.GetProtectedActorHP((int)GUARDED_MONSTER_INDEX.TARGET_THREE)
				              );
			break;
		// Arena ignores the template and shows the remaining time after a fixed prefix.
		case MissionType.Arena:
			Arena_Rule ruleArena = (m_ruleMgr.rule as Arena_Rule);
			text =
				string.Format("RemainTime = " + ruleArena.remainTime,
				              new object[0]
				              );
			break;
		case MissionType.Defeat_Door:
			Defeat_Door_Rule ruleDefeat_Door = (m_ruleMgr.rule as Defeat_Door_Rule);
			text =
				string.Format(m_descText,
				              (int)ruleDefeat_Door.GetTargetHP()
				              );
			break;
		// Unlisted mission types return without touching the label.
		default:
			return;
		}
		
		// The label is assigned only when the text differs, so repeated calls with unchanged
		// numbers leave it alone.
		if(text.CompareTo(m_ctrlText.Text) != 0) 
		{
			m_ctrlText.Text = text;
		}
	}
}
