/*
 * Shows one searched account's nickname and portrait and lets the user follow or unfollow it.
 * SetData stores the account and two callbacks, loads the portrait through the downloader chosen
 * by the service's SNS type, and sets the buttons from the follow flag. Each button opens a Yes/No
 * message box, and only its confirm handler passes the stored account to the matching callback.
 * SetData must run before either button is pressed, since the handlers read what it stored.
 */
using UnityEngine;
using LitJson;

public class FriendSearchAccountItem : MonoBehaviour
{
	[SerializeField] SpriteText		m_friendNickname;
	[SerializeField] KakaoImgDownLoader m_kakaoImgDownLoader;
	[SerializeField] FbImgDownLoader m_fbImgDownLoader;
	private ImgDownLoader m_imgDownLoader;

	private UserFriendList			m_uflist;
	private UserFriendListCallBack	m_followCB;
	private UserFriendListCallBack	m_unfollowCB;

	[SerializeField] UIButton m_followBtn;
	[SerializeField] UIButton m_unfollowBtn;
	[SerializeField] ButtonSwitch m_followBtnSwitch;

	/// <summary>
	/// The choice is made on first use: the Kakao downloader when the SNS type is KakaoTalk, the
	/// Facebook one otherwise. It is then kept for later calls.
	/// </summary>
	private ImgDownLoader imgDownLoader
	{
		get
		{
			if (m_imgDownLoader == null)
			{
				if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
				{
					m_imgDownLoader  = m_kakaoImgDownLoader;			
				}
				else
				{
					m_imgDownLoader  = m_fbImgDownLoader;
				}
			}

			return  m_imgDownLoader;
		}
	}

	void Start()
	{
		// The buttons call these methods by name.
		m_followBtn.scriptWithMethodToInvoke	=	this;
		m_followBtn.methodToInvoke				=	"OnFollowBtn";

		m_unfollowBtn.scriptWithMethodToInvoke	=	this;
		m_unfollowBtn.methodToInvoke			=	"OnUnFollowBtn";
	}

	public void SetData(UserFriendList uflist, UserFriendListCallBack followCB, UserFriendListCallBack unfollowCB)
	{
		m_uflist		=	uflist;

		m_followCB		=	followCB;
		m_unfollowCB	=	unfollowCB;

		m_friendNickname.Text = m_uflist.UserNickname;

		// Account types without a case here, such as Facebook, get no portrait applied.
		switch (uflist.accountType)
		{
			case AccountType.Kakao:
				imgDownLoader.ApplyPortrait(uflist.FacebookID);
				break;
			case AccountType.KakaoNonfriend:
				// The portrait ID is set even without a URL; a download starts only when a URL is
				// present.
				imgDownLoader.portraitID = uflist.FacebookID;
				if (!string.IsNullOrEmpty(uflist.imageURL))
				{
					imgDownLoader.guestID = uflist.uIdx;
					imgDownLoader.ApplyPortrait(uflist.imageURL);
				}
				break;
			case AccountType.Guest:
				// As in FriendListItem, the negated user index serves as a guest portrait ID.
				imgDownLoader.portraitID = -uflist.uIdx;
				if (!string.IsNullOrEmpty(uflist.imageURL))
				{
					imgDownLoader.guestID = uflist.uIdx;
					imgDownLoader.ApplyPortrait(uflist.imageURL);
				}
				break;
		}

		UpdateFollowButtonState();
	}

	public void UpdateFollowButtonState()
	{
		// The flag is read afresh on each call, so calling this again after the flag changes
		// updates the buttons.
		var following	=	m_uflist.FollowedByCurrentUser;

		// The switch gets index 1 for an account the current user follows and 0 otherwise.
		m_followBtnSwitch.SwitchButton(following ? 1 : 0);

		// Kakao friends cannot be unfollowed from here.
		var notKakaoFriend = m_uflist.accountType != AccountType.Kakao;

		m_unfollowBtn.controlIsEnabled = notKakaoFriend;

	}

	private void OnFollowBtn()
	{
		var mgr	=	GlobalUIManager.instance.MessageBox;

		var userName	=	m_uflist.UserNickname;
		var msgBuilt	=	MessageController.BuildFormatMessage(1403, userName);
		
		mgr.Popup(msgBuilt, MSG_BTN_STYLE.Yes_No,new MsgBtnCB(OnFollowDialogConfirmed), null);
	}

	/// <summary>
	/// The follow or unfollow callback runs only after the user confirms.
	/// </summary>
	private void OnFollowDialogConfirmed()
	{
		m_followCB(m_uflist);
	}

	private void OnUnFollowBtn()
	{
		var mgr	=	GlobalUIManager.instance.MessageBox;

		var userName	=	m_uflist.UserNickname;
		var msgBuilt	=	MessageController.BuildFormatMessage(1404, userName);

		mgr.Popup(msgBuilt, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(OnUnFollowDialogConfirmed), null);
	}

	private void OnUnFollowDialogConfirmed()
	{
		m_unfollowCB(m_uflist);
	}
}
