using UnityEngine;
using System.Collections;

/// <summary>
/// 친구 정보 클래스
/// </summary>
public class Friend : ClientLoginCharData {

	// 페이스북 유저코드
	public long m_facebookCode = 0;

	// 계정 타입(페이스북, 게스트, 카카오?) enum
	public AccountType m_accountType = AccountType.None;

	// 즐겨찾기 친구체크
	public bool m_favor = false;

	// 이미지 URL
	public string m_imageURL = null;
	// 맵에서 위치함.
	public int m_location;
	// 장착 아이템 콘테이너
	public ItemContainer m_equipItems;
	// 이 캐릭터의 연동 msgPortTran UIdx
	public int m_uIdx     = -1;

	// 이 캐릭터의 DB Board CIdx. 현재 친구 미션 및 타 유저 도전모드 에서 요구됨
	public int m_cIdx     = -1;


	/// <summary>
	/// Cached on first use and shared by every Friend.
	/// </summary>
	static FriendsManager m_frMgr = null;
	static FriendsManager frMgr
	{
		get {
			if( m_frMgr == null )
				m_frMgr = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
			return m_frMgr;
		}
	}

	public class FriendLevelComparer : System.Collections.Generic.IComparer<int>
	{
		/// <summary>
		/// Higher level sorts first. Equal levels return 0, so their relative order depends on the
		/// sort used.
		/// </summary>
		public int Compare(int a, int b)
		{
			Friend fa, fb;

			frMgr.GetFriend(a, out fa);
			frMgr.GetFriend(b, out fb);

			if (fa.level < fb.level) {
				return 1;
			} else if (fa.level > fb.level) {
				return -1;
			}

			return 0;
		}
	}

	public class FriendItemLevelComparer : System.Collections.Generic.IComparer<int>
	{
		public int Compare(int a, int b)
		{
			FriendsManager fMgr = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;

			Friend fa, fb;

			fMgr.GetFriend (a, out fa);
			fMgr.GetFriend (b, out fb);

			if (fa.m_equipItems.levelAmount < fb.m_equipItems.levelAmount) {
				return 1;
			} else if (fa.m_equipItems.levelAmount > fb.m_equipItems.levelAmount) {
				return -1;
			}

			return 0;
		}
	}
	
	public Friend()
	{
	}

	public Friend(RecvFriend data)
	{
		m_uIdx = data.uIdx;
		m_cIdx = data.cIdx;
		nick = data.name;
		job = data.job;
		level = data.level;
		
		m_favor = data.favor;
		
		m_equipItems = new ItemContainer ();
		
		m_facebookCode = 0;
		m_accountType = AccountType.None;
		m_imageURL = data.img;
		m_location = data.location;
	}

	public bool acceptableLevelToPlayWith{
		get {
			bool ret = false;

			// cIdx 0 or below, including the default -1, is always acceptable whatever the level.
			if (this.m_cIdx <= 0) {
				// 게스트캐릭이면 뭐든간에 무조건 나오게
				ret = true;
			} else {
				// Friend level 12 with user level 10 gives 2: allowed for Facebook and Kakao, not
				// for Guest. Both ranges stop at -5.
				int levelGap = this.level - SystemManager.Instance.userInfo.user.Level;

				// Any other type, including None, which the RecvFriend constructor sets, gives
				// false.
				switch(m_accountType)
				{
					case AccountType.Guest:
					case AccountType.KakaoNonfriend:
						// 쪼렙만 표시
						ret = levelGap <= 0 && !(levelGap < -5);
						break;

					case AccountType.Facebook:
					case AccountType.Kakao:
						// 쪼렙만 표시
						ret = levelGap <= 2 && !(levelGap < -5);
						break;
				}
			}

			return ret;
		}
	}
}
