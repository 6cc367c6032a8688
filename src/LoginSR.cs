/*
 * Logs in. It stores the login type and UID on the shared user info, then sends a "login" request
 * with language, device, country and platform details. A reply with data is treated as a session,
 * and its session key, balances, arena, daily-reward and ticket fields are copied into the user
 * info. The character and equipment lists then go to the callback. A failed connection is handed
 * to the spinner panel for resend, and checkResult skips the base error popup, so the callback
 * always sees the raw result code.
 */
using System.Collections;
using UnityEngine;

public class LoginSR : PacketDef {

    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

    ///-------------------------------------------------------------------------------------------
    /// 로그인 SR 요청
    ///--------------------------------------------------------------------------------------------
    public void RequestLogin(RecvCallBack recvCB, ReqLoginData reqData)
    {
        StartCoroutine( Send(recvCB, reqData) );
    }

    private IEnumerator Send(RecvCallBack recvCB, ReqLoginData reqData)
    {
        // The login type is saved before sending because Receive reads userLoginType to decide
        // whether the reply counts as a registration.
        UserInfoSystem user = SystemManager.Instance.userInfo;
        user.userLoginType = reqData.userType;
        user.loginUID = reqData.uid;

        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;
        // These fixed indices survive because SendPacket is called with setUserAndCharIdx false
        // below; outside the editor test overrides, they are what the server receives.
        info.reqPacket.uIdx = 1;
        info.reqPacket.cIdx = 2;
        info.reqPacket.gubun = "login";

        string sysInfo;
        switch( Application.platform )
        {
		case RuntimePlatform.IPhonePlayer:
			sysInfo = "iOS";
			break;
		case RuntimePlatform.Android:
			sysInfo = "Android";
			// Android builds whose m_AndroidTargetType is 2 report "SK" instead of "Android", both
			// inside sysInfo and in the platform field.
			if( SystemManager.Instance.m_AndroidTargetType == 2 )
				sysInfo = "SK";
			break;
		default:
			sysInfo = "etc";
			break;
        }

        // sysInfo has the form "language|deviceModel,platform", so an Android device sends
        // "<language>|<model>,Android".
        reqData.sysInfo = string.Format("{0}|{1},{2}"
            , SystemManager.Instance.multiLanguage.currentLanguage
            , SystemInfo.deviceModel
            , sysInfo);

        reqData.rev = "r88509_140221";
        reqData.countryCode = SystemUtil.getCountryCode();
        reqData.platform = sysInfo;
        reqData.deviceModel = SystemInfo.deviceModel;

        m_midetorJSON.MappingToJson( reqData );
        info.reqPacket.reqData = m_midetorJSON.GetWriterString();

        // false keeps the fixed indices above instead of the stored user indices, which Receive
        // sets from this reply.
        return SendPacket(info, false);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        // The indices are stored even when the reply has no data, and later requests pick them up
        // through SetupEssentialData.
        SystemManager.Instance.userInfo.uIdx = packet.uIdx;
        SystemManager.Instance.userInfo.cIdx = packet.cIdx;

        LoginResult login;
        RecvLoginData[] result;
        RecvEquip[] equipResult;
        // Only a non-empty data payload is treated as a session; otherwise both lists are null and
        // the callback gets just the result code.
        if (string.IsNullOrEmpty(packet.data) == false)
        {
            RecvSession[] session = m_midetorJSON.MappingToObject<RecvSession[]>(packet.data);

            SystemManager sysMgr = SystemManager.Instance;
            UserInfoSystem userInfo = SystemManager.Instance.userInfo;
            ServiceType type = sysMgr.serviceMgr.currentService;

            userInfo.sessionKey = session[0].sessionKey;
            userInfo.caramel = session[0].caramel;
            userInfo.leaf = session[0].leaf;
            userInfo.invenMax = session[0].invenMax;
            userInfo.accountName = session[0].name;
            userInfo.arenaKey = session[0].arenaKey;
            userInfo.townCode = session[0].isNew;
            userInfo.arenaPoint = session[0].ap;
            userInfo.arenaRewardAvailable_Friend = (session[0].rwdFrnd == 1 ? true : false);
            userInfo.arenaRewardAvailable_Global = (session[0].rwdAll == 1 ? true : false);
            userInfo.dailyRewardCheck = (session[0].dailyRwd == 1 ? true : false);
            userInfo.dailyRewardDay = session[0].dailyVisits;

            bool isAccountEmpty = string.IsNullOrEmpty(session[0].name);
            // A registration counts only when the reply has newUser equal to 1 and the login type
            // is not D2Fact.
            bool isRegistered = userInfo.userLoginType != UserDataType.D2Fact && session[0].newUser == 1;
            // 자기 계정이 없는 경우에는 일일 출석 팝업 출력 안 함
			if(type == ServiceType.IxtaNo && isAccountEmpty)
			{
				userInfo.dailyRewardCheck = false;

				// For the IxtaNo service with no account name, a new registration is also reported
				// through the tracking wrapper.
				if( isRegistered )
				{
					DebugUtil.Log("MobileAppTracker : registration (from Unity)" );
					MobileAppTrackerWrapper.trackRegistration();
				}
			}

            userInfo.tempSNSFriendData = session[0].snsFrnd;
            userInfo.userMessage = session[0].msg;
            // Any non-empty img value marks the picture as public.
            userInfo.showPicToPublic = ( string.IsNullOrEmpty(session[0].img) )? false: true;
            userInfo.ticket = session[0].ticket;
            userInfo.ticketReceive_Raw = session[0].ticketYN;

            sysMgr.serverTime.SetTicketCheckServerTime( session[0] );

            TicketRechargeSyncTimer tickerTimer = sysMgr.ticketRechargeTimer;
            tickerTimer.Reset();
            tickerTimer.StartTimer(true);

            // Local per-user data is loaded with the uIdx from this reply, after the session
            // fields above are in place.
            sysMgr.localUserInfo.Load(packet.uIdx);

            DebugUtil.Log("sessionKey received");

            // charList and equip arrive as JSON strings inside the first session record and are
            // decoded in a second pass.
            result = m_midetorJSON.MappingToObject<RecvLoginData[]>(session[0].charList);
            equipResult = m_midetorJSON.MappingToObject<RecvEquip[]>(session[0].equip);
        }
        else
        {
            result = null;
            equipResult = null;
        }

        login.data = result;
        login.equips = equipResult;
        login.resultCode = packet.resultCode;
        // The result code is carried inside the LoginResult and is also passed again as the
        // callback's second argument.
        recvCB(login, packet.resultCode);
    }

    protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
    {
        Receive(packet, recvCB);
    }
}
