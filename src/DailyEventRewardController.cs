/*
 * Shows one daily reward and its description text, then returns to the character select panel on
 * OK.
 */
using UnityEngine;

public class DailyEventRewardController : BasePanelController
{
	[SerializeField]
	DailyEventRewardView m_rewardView = null;

	[SerializeField]
	SpriteText m_descText = null;

	ui_stringTbl m_stringTbl = null;

	public void Popup(DailyRewardData data)
	{
		DebugUtil.Log("Popup");
		m_stringTbl = DefaultDBAccessor.Instance.UIStringTable;

		m_rewardView.ShowItem(data);
		m_rewardView.ShowCheck(DailyEventRewardView.CheckState.NotChecked);

		// The panel is brought in only from SetRewardText, after the item names have loaded.
		m_rewardView.LoadItemNames(SetRewardText);
	}

	/// <summary>
	/// String row 4401 is a format string, and the loaded item names fill its first placeholder.
	/// </summary>
	void SetRewardText(string text)
	{
		DebugUtil.Log("SEtRewardText");

		string orgRow = m_stringTbl.GetPreloadedRow(4401).text;
		string itemText = string.Format(orgRow, text);

		PostpositionProcesser.ConvertString(ref itemText);

		m_descText.Text = SystemUtil.RipJalvizoUIStringTags(itemText);

		UIPanelManager.instance.BringIn(m_mainPanel);
	}

	/// <summary>
	/// Brings CharSelectPanel in, which ends the LateStart daily reward path.
	/// </summary>
	void OnOKBtn()
	{
		UIPanelManager.instance.MoveForward();
		UIPanelManager.instance.BringIn("CharSelectPanel");
	}
}
