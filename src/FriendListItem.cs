/*
 * Fills one friend-list row from a Friend: the portrait, the level and name text, the background
 * state, and then a play status that picks which state panel is shown. m_cIdx drives the cases:
 * positive values are real characters, while -1, -2 and -3 are special entries with fixed names
 * that always count as playable. The final status keeps those negative codes, so IsPlayableNow and
 * PlayStatus can tell them apart from ordinary friends.
 */
using UnityEngine;
using System;

public class FriendListItem : MonoBehaviour
{
	[SerializeField] SpriteText m_levelText;
	[SerializeField] SpriteText m_nameText;
	[SerializeField] UIPanelManager m_stateManager;
	[SerializeField] UIPanel[] m_statePanels;
	[SerializeField] ListItemBackSelector m_back;
	[SerializeField] KakaoImgDownLoader	m_kakaoImgDownLoader;
	[SerializeField] FbImgDownLoader	m_fbImgDownLoader;
	private ImgDownLoader	m_imgDownLoader;

	private ImgDownLoader imgDownLoader
	{
		get
		{
			// The loader is picked on first use from the SNS type, the Kakao loader for KakaoTalk
			// and the Facebook loader otherwise, and it is cached once it is non-null.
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

	Status m_playStatus;

	public bool IsPlayableNow
	{
		get { 
			// True for ReadyToGo and for every negative ReadyToGo_ status; false for
			// LevelNotAcceptable and PlayCooltime.
			return m_playStatus <= Status.ReadyToGo;
		}
	}

	public Status PlayStatus
	{
		get {
			return m_playStatus;
		}
	}

	public void SetData(Friend data)
	{
		JobInfoTbl jobTable	=	DefaultDBAccessor.Instance.JobInfoTable;
		ui_stringTbl stringTbl		=	DefaultDBAccessor.Instance.UIStringTable;

		var LevelFormat	=	stringTbl.GetPreloadedRow(3006).text;
		var NameFormat	=	stringTbl.GetPreloadedRow(3003).text;

		if(imgDownLoader != null)
		{
			switch (data.m_accountType)
			{
				case AccountType.Kakao:
					imgDownLoader.ApplyPortrait(data.m_facebookCode);
					break;
				case AccountType.KakaoNonfriend:
					imgDownLoader.portraitID = data.m_facebookCode;
					if (!string.IsNullOrEmpty(data.m_imageURL))
					{
						imgDownLoader.guestID = data.m_uIdx;
						imgDownLoader.ApplyPortrait(data.m_imageURL);
					}
					break;
				case AccountType.Guest:
					// Guests get the negated user index as their portrait ID, and a download
					// starts only when an image URL is present.
					imgDownLoader.portraitID = -data.m_uIdx;
					if (!string.IsNullOrEmpty(data.m_imageURL))
					{
						imgDownLoader.guestID = data.m_uIdx;
						imgDownLoader.ApplyPortrait(data.m_imageURL);
					}
					break;
			}
		}

		// A positive m_cIdx is a real character. A value of 0 or below -3 matches no branch and
		// leaves the texts and background states as they were.
		if (data.m_cIdx > 0)
		{
			// 레벨 텍스트 : Lv.000
			m_levelText.Text	=	LevelFormat + data.level;

			//  이름 텍스트 : 풀네임(직업)
			string	JobName			=	jobTable.GetPreloadedRow((int)data.job).name;
			m_nameText.Text			=	string.Format(NameFormat, data.nick, JobName);

			SystemUtil.ReduceText(m_nameText, m_nameText.PixelSize.x, 14);

			switch (data.m_accountType)
			{
				case AccountType.Kakao:
				m_back.normalState = "Kakao";
				break;
				
				case AccountType.Guest:
				case AccountType.Facebook:
				case AccountType.KakaoNonfriend:
				default:
				m_back.normalState = "Guest";
				break;
			}
			
			m_back.selectState = "Select";
		}
		else if (data.m_cIdx == -1)
		{
			m_nameText.Text	=	stringTbl.GetPreloadedRow(3005).text;

			m_back.normalState	= "Random";
			m_back.selectState	= "Select";
		}
		else if(data.m_cIdx == -2)
		{
			m_nameText.Text	=	stringTbl.GetPreloadedRow(3206).text;
			m_back.normalState = "Recommend";
			m_back.selectState = "Select";
		}
		else if (data.m_cIdx == -3)
		{
			m_nameText.Text = stringTbl.GetPreloadedRow(3209).text;
			m_back.normalState = "Recommend";
			m_back.selectState = "Select";
		}
		
		m_back.UnSelect();

		UpdateStatus(data);
	}

	public void Select(bool select = true)
	{
		m_back.Select(select);
	}

	void UpdateStatus(Friend data)
	{
		var cIdx		= data.m_cIdx;

		// AI 유저 여부
		var isAIUser	= data.m_cIdx < 0;

		// 레벨
		var acceptableLevel = data.acceptableLevelToPlayWith;

		//----------------------------------------------------------------------------
		// 출력, 실제 가드 처리는 버튼 이벤트에서 담당한다.
		if(isAIUser)
		{
			// AI 유저 (레벨 조건, 지원등 모두 무시한다)
			m_playStatus	=	Status.ReadyToGo;
		}
		else
		{
			// 아래 조건을 차례대로 통과한다.

			if(!acceptableLevel)
			{
				m_playStatus	=	Status.LevelNotAcceptable;
			}else
			{
				m_playStatus	=	Status.ReadyToGo;
			}
		}
		//----------------------------------------------------------------------------
		for(int num = m_statePanels.Length, i = 0; i < num; ++i)
		{
			int state = (int)m_playStatus;

			bool show;

			if (i == state)
			{
				show = true;
			}
			else
			{
				show = false;
			}

			// The panel whose index equals the status is placed at z 0 and all others at z 10000.
			// This runs before the special remapping below, so special entries show panel 0.
			m_statePanels[i].transform.localPosition = new Vector3(0, 0, show ? 0 : 1000 * 10);
		}

		// Only here is ReadyToGo swapped for the special status whose value equals cIdx; for
		// example, cIdx -2 becomes ReadyToGo_RecommendedFriend (-2).
		if (m_playStatus == Status.ReadyToGo)	// 가능 연결 케이스
		{
			if(cIdx == -1)		// 랜덤 연결 케이스
			{
				m_playStatus	=	Status.ReadyToGo_RandomFriend;
			}else if(cIdx == -2){	// 추천 친구 연결
				m_playStatus	=	Status.ReadyToGo_RecommendedFriend;
			}else if(cIdx == -3){	// 3성 추천 친구 연결
				m_playStatus =	Status.ReadyToGo_UberRcmdFriend;
			}
		}

	}

	/// <summary>
	/// Values 0 to 2 index m_statePanels; the negative values mirror the special m_cIdx codes.
	/// </summary>
	public enum Status
	{
		ReadyToGo	= 0,
		LevelNotAcceptable	= 1,
		PlayCooltime	= 2,
		ReadyToGo_RandomFriend	= -1,
		ReadyToGo_RecommendedFriend = -2,
		ReadyToGo_UberRcmdFriend = -3,
	}
}
