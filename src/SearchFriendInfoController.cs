/*
 * Shows a friend's profile and skills, opened either from a search result or from the friend list.
 * Each popup rewires the close button to this controller's OnCloseBtn. Closing clears the friend
 * data and registers a one-time end-transition handler that deactivates the panel once the
 * move-back finishes.
 */
using UnityEngine;

using RecvPacketType;

public class SearchFriendInfoController : BaseFriendInfoPanel 
{
	#region editor field
	[SerializeField] private FriendListController m_friendListCtrl;
	[SerializeField] private UIButton m_closeBtn;
	#endregion
	
	#region private value
	private bool m_doNotDeactive = false;
	private bool m_popupFromFriendList = false;
	#endregion
	
	#region public methods
	/// <summary>
	/// The friend view is disabled and re-enabled to restart it on each popup. The panel is brought
	/// in by the name of its parent object.
	/// </summary>
	public void Popup(Friend friend, FriendProfile profile, FriendProfileSkill[] skills)
	{
		m_popupFromFriendList = false;
		
		Activate();
		
		DisableFriendView();
		EnableFriendView();
		
		m_doNotDeactive = true;
		UIPanelManager.instance.BringIn(m_mainPanel.transform.parent.name);
		
		// The given profile is passed through to the view.
		SetupData(friend, profile, skills);
		
		m_closeBtn.scriptWithMethodToInvoke = this;
		m_closeBtn.methodToInvoke = "OnCloseBtn";
	}
	
	public void PopupFromFriendList(Friend friend, FriendProfile profile, FriendProfileSkill[] skills)
	{
		m_popupFromFriendList = true;
		
		Activate();
		
		DisableFriendView();
		EnableFriendView();
		
		m_doNotDeactive = true;
		UIPanelManager.instance.BringIn(m_mainPanel.transform.parent.name);
		
		SetupData(friend, profile, skills);
		
		m_closeBtn.scriptWithMethodToInvoke = this;
		m_closeBtn.methodToInvoke = "OnCloseBtn";
	}
	#endregion
	
	#region private methods
	public void OnCloseBtn()
	{
		GlobalItemToolTipController itemToolTipPanel = GlobalUIManager.instance.ItemToolTipPanel;
		
		if(m_popupFromFriendList)
		{
			// When opened from the friend list, the close press does nothing unless that list
			// reports it is ready for the transition.
			if(m_friendListCtrl.ReadyForPopupTransition())
			{
				ClearFriend();
				m_doNotDeactive = false;
				m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
				
				itemToolTipPanel.Close(false);
				UIPanelManager.instance.MoveBack();
			}
		}
		else
		{
			ClearFriend();
			m_doNotDeactive = false;
			m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
			
			itemToolTipPanel.Close(false);
			UIPanelManager.instance.MoveBack();
		}
	}

	/// <summary>
	/// Registered only in OnCloseBtn, after m_doNotDeactive is cleared, so a close ends in
	/// Deactivate.
	/// </summary>
	void OnEndTransition( UIPanelBase panel, EZTransition transition )
	{
		if( m_doNotDeactive == false )
		{
			Deactivate();
		}
	}
	#endregion
	
}
