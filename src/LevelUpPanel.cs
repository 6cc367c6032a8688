/*
 * Shows the level-up splash. After m_showingPreDelay seconds the panel comes in with a sound, and
 * after m_showingSeconds more it is dismissed. For logged-in players, the two send-message buttons
 * open a friend message prompt that carries the character's level. For guests, the SNS buttons are
 * hidden instead.
 */
using UnityEngine;
using System.Collections;

public class LevelUpPanel : MonoBehaviour
{
    [SerializeField]	private UIPanel m_lvupPanel;
	[SerializeField]	private float m_showingPreDelay;
	[SerializeField]	private float m_showingSeconds;
	[SerializeField]	private SNSButtonSelector	m_snsButtons;
	[SerializeField]	private UIButton	m_sendMsgBtn;
	[SerializeField]	private UIButton    m_sendMsgBtn_facebook;
	
	
	public void ShowLevelUpSplash()
	{		
		// Without a send-message button, the SNS buttons are not set up at all.
		if(m_sendMsgBtn != null)
			SetMessageBtn();
		
		StartCoroutine( HideLevelUpSplash_Timer() );
	}
	
	private void SetMessageBtn()
	{
		bool	bNotLogined = (SystemManager.Instance.userInfo.userLoginType == UserLoginType.Guest);

        if (bNotLogined)
        {
            m_snsButtons.gameObject.SetActive(false);
        }
		else
		{
			m_sendMsgBtn.scriptWithMethodToInvoke = this;
			m_sendMsgBtn.methodToInvoke = "OnSendMsgBtn";

            m_sendMsgBtn_facebook.scriptWithMethodToInvoke = this;
            m_sendMsgBtn_facebook.methodToInvoke = "OnSendMsgBtn";
		}
	}
	
	private IEnumerator HideLevelUpSplash_Timer()
	{
		yield return new WaitForSeconds(m_showingPreDelay);
        m_lvupPanel.BringIn();
        UISoundManager.instance.PlayUIAdditionalSound(UISoundMenu.Result_11);
		yield return new WaitForSeconds(m_showingSeconds);
		m_lvupPanel.Dismiss();
	}
	
	private void OnSendMsgBtn()
	{
        DebugUtil.Log("OnSendMsgBtn", false);

		m_sendMsgBtn.controlIsEnabled = false;

		ui_stringTbl uiStrTbl = DefaultDBAccessor.Instance.UIStringTable;

        // The message body is string 10002, formatted with the main character's current level.
        string textTitle = uiStrTbl.GetPreloadedRow(10003).text;
        int userLevel = SystemManager.Instance.characterSceneMain.mainPC.Level;
        string levelText = uiStrTbl.GetPreloadedRow(10002).text;
        string textContent = string.Format(levelText, userLevel);

        GlobalUIManager.instance.FriendMessageCtrl.PopupToSelect(textTitle, textContent, SNSMessageType.LevelUp);
	}
}
