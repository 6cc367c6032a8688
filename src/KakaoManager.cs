/*
 * Kakao implementation of the SNS manager. It exposes the local user's ID, nickname and photo URL,
 * with fallbacks when no user is set. It creates the Kakao portrait cache, converts payment enums
 * to strings, and turns Kakao error strings into popup messages. Guest login, unregister and the
 * string form of the payment send only log warnings here; they are virtual so derived managers can
 * replace them.
 */
using UnityEngine;

public class KakaoManager : BaseSNSManager
{
    [SerializeField]
    protected string CLIENT_ID;

    [SerializeField]
    protected string CLIENT_SECRET;

    [SerializeField]
    protected string CLIENT_REDIRECT_URI;

    [SerializeField]
    protected string PREF_KEY;

    /// <summary>
    /// Null means there is no local user; the user properties below then return empty strings, or
    /// -1 for userLongID.
    /// </summary>
    protected KakaoLocalUser m_localUser = null;

    protected KakaoDataParsor m_parsor = new KakaoDataParsor();

    protected string m_accessToken = string.Empty;
    protected string m_refreshToken = string.Empty;

    public string accessToken
    {
        get { return m_accessToken; }
    }

    public string refreshToken
    {
        get { return m_refreshToken; }
    }

    public virtual KakaoLocalUser localUser
    {
        get
        {
            return m_localUser;
        }
    }

    /// <summary>
    /// Returns the same object as localUser, typed as the base info, so loaders can test it for
    /// null without knowing the Kakao type.
    /// </summary>
    public override SNS_LocalUserInfo localUserInfo
    {
        get
        {
            return m_localUser;
        }
    }

    public override string userID
    {
        get
        {
            if (localUser == null)
                return string.Empty;

            return localUser.strUser_id;
        }
    }

    public override long userLongID
    {
        get
        {
            if (localUser == null)
                return -1;

            return localUser.user_id;
        }
    }

    public override string userNickName
    {
        get
        {
            if (localUser == null)
                return string.Empty;

            return localUser.nickname;
        }
    }

    public override string photoimage_url
    {
        get
        {
            if (localUser == null)
                return string.Empty;

            return localUser.profile_image_url;
        }
    }

    public override LocalPortraitManager CreatePortraitManager()
    {
        return new KakaoLocalPortraitManager();
    }

    public virtual void GuestLogIn()
    {
        DebugUtil.Warning("KakaoManager:GuestLogIn is called! this is not worked");
    }

    public virtual void UnRegist()
    {
        DebugUtil.Warning("KakaoManager:UnRegist is called! this is not worked");
    }

    /// <summary>
    /// A platform or currency with no case stays an empty string. The price uses float.ToString
    /// with the current culture, so 1.5 may become "1,5" in some locales.
    /// </summary>
    public void SendPaymentInfo(PaymentPlatform platform, Currency currency, float price)
    {
        string platformStr = string.Empty;
        string currencyStr = string.Empty;
        string priceStr = price.ToString();

        switch (platform)
        {
            case PaymentPlatform.Google:
                platformStr = "google";
                break;
            case PaymentPlatform.AppStore:
                platformStr = "apple";
                break;
        }

        switch (currency)
        {
            case Currency.USD:
                currencyStr = "USD";
                break;
            case Currency.KRW:
                currencyStr = "KRW";
                break;
            case Currency.JPY:
                currencyStr = "JPY";
                break;
        }

        SendPaymentInfo(platformStr, currencyStr, priceStr);
    }

    protected virtual void SendPaymentInfo(string platformStr, string currencyStr, string priceStr)
    {
        DebugUtil.Warning("KakaoManager:SendPaymentInfo is called! this is not implemented yet");
    }

    /// <summary>
    /// Expects at least three comma-separated parts, the second being the numeric code. Split is
    /// capped at three so commas in the message stay in the text, e.g. "x,7,a,b" gives code 7 and
    /// text "a,b". Nothing happens while a message box is already showing.
    /// </summary>
    protected void ProcessKakaoError(string param)
    {
        if (GlobalUIManager.instance.MessageBox.isShown)
        {
            return;
        }

        string[] arrStr = param.Split(new char[] { ',' }, 3);
        // int.Parse throws on a non-numeric code, and fewer than three parts throws on the array
        // index; neither case is caught here.
        int errCode = int.Parse(arrStr[1]);
        string errStr = arrStr[2];
        KakaoErrorCode kakaoErr = KakaoErrorCode.SUCCESS;
        
        try
        {
            kakaoErr = (KakaoErrorCode)errCode;
        }
        catch
        {
            DebugUtil.Error("OnKakaoError is failed undefined error : " + errCode );
            return;
        }

        bool isShowMessage = true;

        string errMessage = string.Empty;

        switch (kakaoErr)
        {
            case KakaoErrorCode.NOT_SUPPORTED_IN_GUEST_MODE:
                errMessage = "Guest Login상태에서는 지원하지 않는 기능입니다.";
                break;
            case KakaoErrorCode.SUCCESS_NOT_VERIFIED:
                errMessage = "해당 사용자의 카카오계정은 아직 이메일 인증을 받지 않았습니다.";
                break;
            // A generic error pops up only in debug builds, and even there not when the text
            // contains "Cancel by User"; release builds skip both the popup and the log.
            case KakaoErrorCode.ERROR:
                errMessage = "에러! : " + errStr;
                if ( Debug.isDebugBuild == true && errStr.Contains("Cancel by User") == true )
                    isShowMessage = false;
                if ( Debug.isDebugBuild == false )
                    isShowMessage = false;
                break;
            case KakaoErrorCode.INSUFFICIENT_PERMISSION:
                errMessage = "권한이 없습니다.";
                break;
            case KakaoErrorCode.EXCEED_INVITE_CHAT_LIMIT:
                errMessage = "초대메시지를 보낼 수 없는 사용자입니다.";
                break;
            case KakaoErrorCode.INVITE_MESSAGE_BLOCKED:
                errMessage = "메시지 수신을 차단한 사용자입니다.";
                break;
            case KakaoErrorCode.MESSAGE_BLOCK_USER:
                errMessage = "대상이 메시지 수신을 차단했습니다.";
                break;
            case KakaoErrorCode.CHAT_NOT_FOUND:
                errMessage = "채팅방 정보를 찾을 수 없습니다.";
                break;
            case KakaoErrorCode.UNSUPPORTED_DEVICE:
                errMessage = "대상이 지원되지 않는 기기를 사용하고 있습니다.";
                break;
            case KakaoErrorCode.UNREGISTERD_USER:
                errMessage = "등록되지 않은 사용자입니다.";
                break;
            case KakaoErrorCode.INVALID_REQUEST:
                errMessage = "요청에 필요한 정보가 부족합니다.";
                break;
            case KakaoErrorCode.DEACTIVATED_USER:
                errMessage = "탈퇴한 사용자입니다.";
                break;
            case KakaoErrorCode.NOT_FOUND:
                errMessage = "해당 사용자의 카카오 계정 정보를 찾을 수 없습니다.";
                break;
            case KakaoErrorCode.UNDER_MAINTENANCE:
                errMessage = "인증서버 점검중입니다.";
                break;
            case KakaoErrorCode.LOWER_AGE_LIMIT:
                errMessage = "해당 앱의 이용가능 연령에 미달하는 사용자입니다.";
                break;
            case KakaoErrorCode.INVALID_PUSH_TOKEN:
                errMessage = "올바르지 않은 푸시 토큰입니다.";
                break;
            case KakaoErrorCode.EXCEED_CHAT_LIMIT:
                errMessage = "초대메시지 제한 초과.";
                break;
			case KakaoErrorCode.EXCEED_CHAT_LIMIT_PER_DAY:
                errMessage = "초대 메세지 1일 한도(20회) 초과.";
                break;
            // 액세스 토큰 갱신시 이벤트
            case KakaoErrorCode.KAServerErrorNotAuthorized:
                errMessage = "access token 만료.";
                break;
            case KakaoErrorCode.KAServerErrorInvaildGrant:
                errMessage = "refresh token이 만료.";
                break;
            // Codes with no case, including values not defined in the enum, show a generic message
            // with the raw text.
            default:
                errMessage = "Undefined error! : " + errStr;
                break;
        }

        // Logging and the popup happen together, so a suppressed message leaves no log entry
        // either.
        if (isShowMessage == true)
        {
            DebugUtil.Error("OnKakaoError : " + errMessage + " : " + errStr);
            GlobalUIManager.instance.MessageBox.Popup(errMessage, MSG_BTN_STYLE.OK);
        }
    }

    /// <summary>
    /// Forwards the given text unchanged to SystemManager.PushLog.
    /// </summary>
    public void ShowKakaoRuntimeLog( string param )
    {
        SystemManager.Instance.PushLog(param);
    }
}
