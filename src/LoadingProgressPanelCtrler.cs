/*
 * Loading overlay: ShowPanel sets preloaded string 4802 and brings the panel in, Progress drives
 * the bar, and HidePanel dismisses it.
 */
using UnityEngine;

public class LoadingProgressPanelCtrler : BasePanelController
{
	[SerializeField] UIProgressBar m_progressBar;
	[SerializeField] SpriteText m_text;

	public float Progress
	{
		set { m_progressBar.Value = value; }
	}

	public void ShowPanel()
	{
		Activate();
		m_text.Text = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(4802).text;

		m_mainPanel.BringIn();
	}

	public void HidePanel()
	{
		DeactivateAfterTransition();
		m_mainPanel.Dismiss();
	}
}
