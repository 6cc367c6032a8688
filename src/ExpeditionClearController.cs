/*
 * Shows the result panel after an expedition and writes the server's result into the local user
 * data. ShowPanel works out how much leaf was gained, starts the XP gauge, fills the drop list,
 * applies the result and brings the panel in. OK either closes the panel directly or, for error
 * -300, first shows a message box whose OK button closes it. The close path hands control to
 * OnEndTransition, which deactivates the panel and can advance the tutorial.
 */
using System;
using UnityEngine;

public class ExpeditionClearController : BaseMissionResultController
{
	[SerializeField] private TownInfoController	m_townInfoPanel;
	private	SearchEndData					m_resultData;
	
	private	int								m_exEndLeaf;

	private	bool							m_doNotDeactive;		
	
	public void ShowPanel(SearchEndData exData)
	{
		if(SystemManager.Instance.tutorialManager.InTutorialMode)
		{
			SystemUtil.SendFunnelCode(19);
		}

	   UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		
		m_resultData	= exData;
		RecvSearchEndData result = exData.result;
		// The gain must be computed before ApplyResult, because ApplyResult overwrites
		// userInfo.leaf with the server total. For example, a server total of 1500 against a local
		// value of 1200 shows +300.
		m_exEndLeaf		= result.leaf - userInfo.leaf;

		m_leafText.Text	= String.Format(formatStr_coinAmount, m_exEndLeaf);
		ShowXPGageGrowUp(result.mEndExp, 0, false);
	
		RefreshListFromSearchDrop(exData.drop);
		ApplyResult();

		Activate();

		m_doNotDeactive	= true;

		UIPanelManager.instance.BringIn(m_mainPanel.name);

		gameUIManager.activePanel = this;
	}

	/// <summary>
	/// Copies level, XP bounds and leaf from the server result into the selected character and
	/// saves it, then tells the town scene to refresh its level and XP display with false.
	/// </summary>
	void ApplyResult()
	{
		RecvSearchEndData result   = m_resultData.result;

		UserInfoSystem userInfo    = SystemManager.Instance.userInfo;
		PcInfo pcInfo              = userInfo.user;
		PcParameter parameter      = (PcParameter)pcInfo.parameter;

		pcInfo.Level               = result.cLevel;
		parameter.minXP            = 0;
		parameter.maxXP            = result.cExpMax;
		parameter.exp              = result.cExp;

		userInfo.leaf              = result.leaf;
		userInfo.WriteSelectedChar(pcInfo);

		((TownSceneMain)SystemManager.Instance.sceneMain).UpdateLevelExpChange(false);
	}
	
	void OnOk()
	{
		// For -300 the panel closes only through the message box callback, and a Mail notice icon
		// is added to the town scene.
		if ( m_resultData.result.ErrorNumber == -300) {
			// show alert. 
			
			GlobalUIManager.instance.MessageBox.Popup( 2003, MSG_BTN_STYLE.OK, new MsgBtnCB( ClosePanel ) );
			
			( (TownSceneMain)SystemManager.Instance.sceneMain ).NoticeIconCtrl.AddIcon( TownNoticeIcon.Mail );
		}
		else {
			ClosePanel();
		}
	}
	
	void ClosePanel()
	{
		GlobalItemToolTipController itemTooltip = GlobalUIManager.instance.ItemToolTipPanel;
		
		if (itemTooltip.PanelActivated == true) {
			itemTooltip.Close( false );
		}
		
		m_mainPanel.AddTempTransitionDelegate(this.OnEndTransition);
		m_doNotDeactive	= false;
			
		UIPanelManager.instance.MoveBack();
		gameUIManager.activePanel = null;
	}
	
	void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		// The flag is false only after ClosePanel, so the transition started by ShowPanel does not
		// deactivate the panel.
		if(m_doNotDeactive == false)
		{
			Deactivate();
		}
		
		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
		if(tutorialManager.InTutorialMode)
		{
			switch (tutorialManager.UserDefinedChunkID)
			{
			// The tutorial advances on this chunk only when the result panel finishes its closing
			// transition.
			case "7-Result":
				tutorialManager.NextState();
				break;
			}
		}
	}
}
