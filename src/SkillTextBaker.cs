/*
 * Fills a Result with a skill's display strings from the skill list and UI string tables, then
 * hands it to the callback before returning. Name and description fields are filled only when the
 * skill code resolves. Level, required-level text, name colour and the job line are set in either
 * case.
 */
using UnityEngine;

/// <summary>
/// Invoked with the baked text result.
/// </summary>
public delegate void SkillTextBakerCallback(SkillTextBaker.Result result);

// Builds a skill's texts (name, level, descriptions, required level, job) from the skill list.
public class SkillTextBaker
{
	public static readonly Color c_nameNormal = Color.white;
	public static readonly Color c_nameLocked = Color.red;

	public class Result
	{
		public Color nameColor = Color.white;
		public string name = string.Empty;
		public string level = string.Empty;
		public string desc = string.Empty;
		public string descDetail = string.Empty;
		public string descDetail2 = string.Empty;
		public string reqLevel = string.Empty;
		public string levelNext = string.Empty;
		public string descNext = string.Empty;
		public string charClass = string.Empty;
	}

	public void RequestText(int skillCode, int skillLevel, int charLevel, int reqLevel, SkillTextBakerCallback callback)
	{
		Result result = new Result();
		Skill_Info info = SystemManager.Instance.SkillList.GetSkillDataInfo(skillCode);
		if (info != null)
		{
			result.name = info.m_name;
			result.desc = info.m_desc;
			result.descDetail = info.m_detailedDesc;
			// At or past m_levelLimit the next-level fields stay empty. For example, limit 5 at
			// level 5 gives no "Lv.6" line.
			bool maxLevel = (skillLevel >= info.m_levelLimit);
			result.levelNext = maxLevel ? string.Empty : "Lv." + (skillLevel + 1);
			result.descNext = maxLevel ? string.Empty : info.m_desc;
			// At max level levelNext is empty, so descDetail2 stays empty too.
			result.descDetail2 = result.levelNext.Length > 0 ? result.levelNext + "\n" + result.descNext : string.Empty;
		}

		// A level of zero or below shows "(New)".
		result.level = (skillLevel <= 0) ? "(New)" : "Lv." + skillLevel;
		result.reqLevel = (reqLevel > 0) ? DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(1017).text + reqLevel : string.Empty;
		// For example, charLevel 8 with reqLevel 10 turns the name red.
		result.nameColor = (charLevel < reqLevel) ? c_nameLocked : c_nameNormal;

		CharacterSceneMain sceneMain = SystemManager.Instance.characterSceneMain;
		// Without a main character, charClass stays empty.
		if (sceneMain != null && sceneMain.mainPC != null)
			result.charClass = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(2000).text
				+ DefaultDBAccessor.Instance.JobInfoTable.GetPreloadedRow((int)sceneMain.mainPC.Job).name;

		if (callback != null)
			callback(result);
	}
}
