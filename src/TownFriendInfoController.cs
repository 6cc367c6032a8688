/*
 * Shows a friend's profile and skills on a slide panel, swapping the main camera for the friend
 * view, and undoes those steps when closed.
 */
using UnityEngine;

public class TownFriendInfoController : BaseFriendInfoPanel
{
	[SerializeField] UIButton	m_closeBtn;

	public void DoRequestFriendInfo(Friend friend, FriendProfile profile, FriendProfileSkill[] skills)
	{
		// Nothing opens while slide menus are not allowed.
		if (!BaseSlideCamMenu.CanShowSlideMenu) return;

		Activate();

		DisableMainCamera();
		EnableFriendView();
		UIPanelManager.instance.BringIn(transform.parent.name);
		gameUIManager.activePanel = this;

		SetupData(friend, profile, skills);
		m_closeBtn.scriptWithMethodToInvoke = this;
		m_closeBtn.methodToInvoke = "OnCloseBtn";
	}

	public void OnCloseBtn()
	{
		ClearFriend();
		DisableFriendView();
		DeactivateAfterTransition();

		EnableMainCamera();
		GlobalUIManager.instance.ItemToolTipPanel.Close(false);
		UIPanelManager.instance.MoveBack();
		gameUIManager.activePanel = null;
	}
}
