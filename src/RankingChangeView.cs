/*
 * Fills one ranking row with a player's name, score, rank, portrait and rank-change arrow.
 * ShowData treats the local user differently from other players: it uses the SNS manager's ID and
 * photo URL for the local user and the friends list for everyone else. The resulting account type
 * then decides how the image downloader, chosen lazily by imgDownLoader, loads the portrait.
 */
using UnityEngine;

public class RankingChangeView : MonoBehaviour
{
	/// <summary>
	/// These values are cast to int and used as the arrow's toggle state, so their order must match
	/// the toggle's states.
	/// </summary>
	public enum Change
	{
		Rise = 0,
		Fall = 1,
		None = 2
	}

	[SerializeField]
	private UIStateToggleBtn m_rankingChangeArrow;

	[SerializeField]
	private UIStateToggleBtn m_ranking;

	[SerializeField]
	private PortraitLoader m_portrait;

	[SerializeField]
	private KakaoImgDownLoader m_kakaoImgDownLoader;

	[SerializeField]
	private FbImgDownLoader m_fbImgDownLoader;

	private ImgDownLoader m_imgDownLoader;

	[SerializeField]
	private SpriteText m_name;

	[SerializeField]
	private SpriteText m_score;

	private ImgDownLoader imgDownLoader
	{
		get
		{
			// Chosen from the SNS setting on first access and cached, so later setting changes are
			// ignored.
			if (this.m_imgDownLoader == null)
			{
				if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
				{
					this.m_imgDownLoader = this.m_kakaoImgDownLoader;
				}
				else
				{
					this.m_imgDownLoader = this.m_fbImgDownLoader;
				}
			}
			return this.m_imgDownLoader;
		}
	}

	public void ShowData(RankingData toShow, int toShowRank, RankingChangeView.Change change)
	{
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		BaseSNSManager snsManager = SystemManager.Instance.socialNetworkSystem.snsManager;
		this.m_name.Text = toShow.name;
		this.m_score.Text = toShow.score.ToString();
		this.m_ranking.Text = toShowRank.ToString();
		// With these defaults, a guest or an unknown uIdx lands in the Guest case with a null URL,
		// so only the portrait ID is set (uIdx 42 gives -42) and nothing is downloaded.
		AccountType accountType = AccountType.Guest;
		string textureURL = null;
		long portraitID = 0L;
		if (toShow.uIdx == userInfo.uIdx)
		{
			if (userInfo.userLoginType != UserLoginType.Guest)
			{
				// The local SNS user takes the URL path, but the URL stays null unless the SNS is
				// KakaoTalk.
				accountType = AccountType.KakaoNonfriend;
				portraitID = snsManager.userLongID;
				if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
				{
					textureURL = snsManager.photoimage_url;
				}
			}
		}
		else
		{
			UserFriendList account = userInfo.charInfoSystem.friendsManager.GetAccount(toShow.uIdx);
			if (account == null)
			{
				DebugUtil.Error("RankingChangeView.ShowData : can't find info from ArenaDataRepository by uIdx = " + toShow.uIdx, false);
			}
			else
			{
				accountType = account.accountType;
				portraitID = account.FacebookID;
				textureURL = account.imageURL;
			}
		}
		switch (accountType)
		{
		case AccountType.Kakao:
			this.imgDownLoader.ApplyPortrait(portraitID);
			break;
		case AccountType.KakaoNonfriend:
			this.imgDownLoader.portraitID = portraitID;
			if (!string.IsNullOrEmpty(textureURL))
			{
				this.imgDownLoader.guestID = toShow.uIdx;
				if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
				{
					this.imgDownLoader.ApplyPortrait(textureURL);
				}
			}
			break;
		case AccountType.Guest:
			this.imgDownLoader.portraitID = -toShow.uIdx;
			if (!string.IsNullOrEmpty(textureURL))
			{
				this.imgDownLoader.guestID = toShow.uIdx;
				this.imgDownLoader.ApplyPortrait(textureURL);
			}
			break;
		}
		this.m_rankingChangeArrow.SetToggleState((int)change);
	}

	public void Disable()
	{
		// ShowData never reactivates the object, so a disabled row stays hidden.
		base.gameObject.SetActive(false);
	}
}
