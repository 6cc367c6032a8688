/*
 * Shows the daily login reward grid with earlier days checked, then marks the current day once the
 * panel's transition ends. On OK it moves back and opens the reward detail panel for that day.
 */
using UnityEngine;

public class DailyEventController : BasePanelController
{
	[SerializeField]
	DailyEventRewardController m_rewardPanel = null;
	[SerializeField]
	DailyEventRewardView[] m_rewardViews = null;

	int m_day;
	string m_itemIconCode;

	/// <summary>
	/// Reward data is numbered from day 1, so view i shows day i + 1.
	/// </summary>
	public void Popup(int day)
	{
		m_day = day;

		int length = m_rewardViews.Length;

		for (int i = 0; i < length; ++i)
		{
			DailyRewardXmlLoader dailyRewardList = SystemManager.Instance.dailyRewardList;
			m_rewardViews[i].ShowItem(dailyRewardList.GetDailyRewardData(i + 1));
		}

		// Example: day 3 marks views 0 to 2 as already checked and the rest as not checked.
		int idx = 0;
		for (; idx < day; ++idx)
		{
			m_rewardViews[idx].ShowCheck(DailyEventRewardView.CheckState.AlreadyChecked);
		}
		for (; idx < length; ++idx)
		{
			m_rewardViews[idx].ShowCheck(DailyEventRewardView.CheckState.NotChecked);
		}
		
		m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
		UIPanelManager.instance.BringIn(m_mainPanel as UIPanelBase);
	}

	/// <summary>
	/// The current day is at view index m_day - 1.
	/// </summary>
	void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
	{
		m_rewardViews[m_day - 1].ShowCheck(DailyEventRewardView.CheckState.JustChecked);
	}

	void OnOKBtn()
	{
		DebugUtil.Log("OnOKBtn");

		DailyRewardXmlLoader dailyRewardList = SystemManager.Instance.dailyRewardList;
		UIPanelManager.instance.MoveBack();
		m_rewardPanel.Popup(dailyRewardList.GetDailyRewardData(m_day));
	}
}
