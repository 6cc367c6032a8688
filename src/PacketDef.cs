/*
 * Base class for the request components. A subclass fills a ReqInfoDefault with a gubun and JSON
 * reqData and returns SendPacket's coroutine. SendPacket adds the session key and indices,
 * serializes and DES-encrypts the request, and posts it inside a CryptedPacket to the URL for the
 * current server type. It then decrypts the reply, syncs server time, and passes the reply through
 * checkResult to the subclass's Receive. On a failed connection, each subclass's
 * packetBehaviorOnConnectFailed picks a synthetic error packet, a spinner-driven resend, or
 * nothing. The DES instance, URL override and manager reference are static and shared.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using midetorJson;

public class PacketDef : MonoBehaviour
{
    private const string c_urlTest = "http://203.0.113.10:2012/Jalvizo/";
    private const string c_urlDev = "http://203.0.113.10:3333/Jalvizo/";
    private const string c_urlLive = "http://203.0.113.20:4268/Jalvizo/";
    private const string c_urlGblTest = "http://qa.mobileanimas.example:2012/Jalvizo/";
    private const string c_urlGblLive = "http://live.mobileanimas.example:4258/Jalvizo/";
    private const string c_urlLocal = "http://localhost:3775/Jalvizo/";

    /// <summary>
    /// Used once by StaticInit to build the shared DES instance for all packets.
    /// </summary>
    private const string c_desKey = "DESKEY00";
    private const string c_desVector = "DESIV000";
    
    /// <summary>
    /// When non-empty, this replaces the server-type URL for every packet; it is set through the
    /// url setter.
    /// </summary>
    private static string s_overrideURL = string.Empty;

    /// <summary>
    /// Result code put into the synthetic packet built when a ReturnErrorCode packet cannot
    /// connect.
    /// </summary>
    public const int c_resultCodeConnectFailed = -99000;

    public Packet_id packetId { get { return m_PacketID; } }

    [SerializeField]protected Packet_id m_PacketID;

    /// <summary>
    /// Turns PacketLog output on or off per component.
    /// </summary>
    [SerializeField]
    bool m_loging = true;
    
    /// <summary>
    /// In the editor only, SetupEssentialData applies these test values: a non-empty session key,
    /// which must parse as a long, and indices above 0.
    /// </summary>
    [SerializeField]
    string m_testSessionKey = string.Empty;

    [SerializeField]
    int m_testUidx = -1;
    [SerializeField]
    int m_testCidx = -1;

    [SerializeField]
    private bool m_doNotDestroy;

    /// <summary>
    /// Each component has its own serializer. The code here reads a serialization back with
    /// GetWriterString right after the matching MappingToJson call, so no other mapping should run
    /// between the two.
    /// </summary>
    protected midetorJSON m_midetorJSON = new midetorJSON();

    /// <summary>
    /// The last request after setup, kept so reSendPacket can send it again.
    /// </summary>
    private ReqInfoDefault m_reqInfoDefault;

    private static NetworkSRManager m_networkMgr;
    /// <summary>
    /// Fetches the manager from SystemManager on first use and caches it in a static field shared
    /// by all components.
    /// </summary>
    private static NetworkSRManager networkMgr
    {
        get
        {
            if (m_networkMgr == null)
                m_networkMgr = SystemManager.Instance.networkSRMgr;

            return m_networkMgr;
        }
    }

    /// <summary>
    /// Returns s_overrideURL when it is set; otherwise the URL for networkMgr.connectTo, or an
    /// empty string for a server type not listed.
    /// </summary>
    public static string url
    {
        get
        {
            string str = string.Empty;
            if (string.IsNullOrEmpty(s_overrideURL))
            {
                switch (networkMgr.connectTo)
                {
                    case NetworkSRManager.ServerType.Developer:
                        str = c_urlDev;
                        break;
                    case NetworkSRManager.ServerType.Test:
                        str = c_urlTest;
                        break;
                    case NetworkSRManager.ServerType.Live:
                        str = c_urlLive;
                        break;
                    case NetworkSRManager.ServerType.Global_Test:
                        str = c_urlGblTest;
                        break;
                    case NetworkSRManager.ServerType.Global_Live:
                        str = c_urlGblLive;
                        break;
                    case NetworkSRManager.ServerType.Local:
                        str = c_urlLocal;
                        break;
                }
            }
            else
            {
                str = s_overrideURL;
            }

            return str;
        }
        set
        {
            s_overrideURL = value;
            DebugUtil.Log("URL overrided! : " + s_overrideURL);
        }
    }

    /// <summary>
    /// Builds "Where/&lt;package&gt;-&lt;revision&gt;" under the current server's base URL. The
    /// package code depends on server type, platform and service; for example, Live on iOS gives
    /// "7". This ignores s_overrideURL.
    /// </summary>
    public static string urlAsk
    {
        get
        {
            string url = string.Empty;
            string apppkg = string.Empty;

            // The macOS editor counts as iOS here, so editor runs pick the iOS package codes.
            bool OSIsIOS = (Application.platform == RuntimePlatform.IPhonePlayer ||
                            Application.platform == RuntimePlatform.OSXEditor);
            bool ixtanoOS = SystemManager.Instance.serviceMgr.currentService == ServiceType.IxtaNo;
            switch (SystemManager.Instance.networkSRMgr.connectTo)
            {
                case NetworkSRManager.ServerType.Developer:
                    url = c_urlDev;
                    apppkg = OSIsIOS && ixtanoOS ? "111" : "3";
                    break;
                case NetworkSRManager.ServerType.Test:
                    url = c_urlTest;
                    apppkg = "2";
                    break;
                case NetworkSRManager.ServerType.Live:
                    url = c_urlLive;
                    apppkg = OSIsIOS? "7" : "1";
                    break;
                case NetworkSRManager.ServerType.Global_Test:
                    url = c_urlGblTest;
                    apppkg = OSIsIOS? "112" : "102";
                    break;
                case NetworkSRManager.ServerType.Global_Live:
                    url = c_urlGblLive;
                    apppkg = OSIsIOS ? "111" : "101";
                    break;
                case NetworkSRManager.ServerType.Local:
                    url = c_urlLocal;
                    apppkg = "4";
                    break;
                // For an unlisted server type, url stays empty and only the relative path is
                // returned.
                default:
                    apppkg = "1";
                    break;
            }

            return url + "Where/" + apppkg + "-" + "r88509_140221";
        }
    }

    /// <summary>
    /// Creates the shared DES instance once; Awake and the static Encrypt and Decrypt call this so
    /// the instance exists before first use.
    /// </summary>
    private static void StaticInit()
    {
        if (s_staticInit == false)
        {
            s_des = new Common.Security.DES(c_desKey, c_desVector);
            s_staticInit = true;
        }
    }

    private static bool s_staticInit = false;
    private static Common.Security.DES s_des = null;

    public bool DoNotDestroy { get { return m_doNotDestroy; } }

    /// <summary>
    /// Subclasses override this to choose the failure handling in SendPacket; the base default is
    /// Ignore.
    /// </summary>
    public virtual PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Ignore; } }

    /// <summary>
    /// Static setup runs before Initialize, so subclass initialization can already use the DES
    /// instance.
    /// </summary>
    void Awake()
    {
        StaticInit();
        Initialize();
    }

    // Use this for initialization
    void Start()
    {
    }

    protected virtual void Initialize()
    {
    }

    void OnDestroy()
    {
        Finallize();
    }

    protected virtual void Finallize()
    {
        /* nothing to do */
    }

    /// <summary>
    /// Registers this component under packetId; UnRegistPacket removes it by the same id.
    /// </summary>
    protected void RegistPacket()
    {
        SystemManager.Instance.networkSRMgr.AddPacket(packetId, this);
    }

    protected void UnRegistPacket()
    {
        SystemManager.Instance.networkSRMgr.RemovePacket(packetId);
    }

    /// <summary>
    /// Passing true refreshes uIdx and cIdx from the current session, even if the first send kept
    /// its own indices.
    /// </summary>
    public void reSendPacket()
    {
        StartCoroutine( SendPacket( m_reqInfoDefault, true ) );
    }

    /// <summary>
    /// One request per call; setUserAndCharIdx false keeps the indices the caller put in reqPacket,
    /// as login and funnel requests do.
    /// </summary>
    protected IEnumerator SendPacket(ReqInfoDefault info, bool setUserAndCharIdx = true)
    {
        SystemManager sysMgr = SystemManager.Instance;
        SpinnerPanelCtrler spinner = GlobalUIManager.instance.SpinnerPanel;

        // info is passed by ref, so the filled-in values are what gets stored and serialized
        // below.
        SetupEssentialData( ref info, setUserAndCharIdx );

        m_midetorJSON.MappingToJson(info.reqPacket);
        // Stored after setup, so a resend repeats the completed request.
        m_reqInfoDefault = info;
        string curURL = GetURLforPacket(ref info);
        PacketLog(string.Format("gubun = {0}, curURL = {1}, reqData = {2}", info.reqPacket.gubun, curURL, m_midetorJSON.GetWriterString()));

        UTF8Encoding encoder = new UTF8Encoding(true);
        string sendStr = m_midetorJSON.GetWriterString();
        CryptedPacket cryptPacket = new CryptedPacket();
        // The whole JSON request is DES-encrypted into the pack field, then that wrapper is
        // serialized to JSON again and UTF-8 encoded as the POST body.
        cryptPacket.pack = s_des.Encrypt(sendStr);
        sendStr = m_midetorJSON.MappingToJson(cryptPacket);
        byte[] buf = encoder.GetBytes(sendStr);

        Hashtable header = new Hashtable();
        header["Content-Type"] = "application/json;";

        float sendTime = Time.realtimeSinceStartup;
        WWW www = new WWW(curURL, buf, header);

        bool needRetry = false;
        // Retry packets poll once per frame for up to 10 seconds. The loop leaves early only when
        // the request has finished without an error.
        if (packetBehaviorOnConnectFailed == PacketBehaviorOnConnectFailed.Retry)
        {
            while (Time.realtimeSinceStartup - sendTime <= 10.0f)
            {
                if (www.isDone == true && www.error == null)
                    break;
                
                yield return null;
            }

            // needRetry is true only if the request still had not finished at the time limit; for
            // example, a reply arriving after 12 seconds is treated as failed.
            needRetry = !www.isDone;
        }
        else
        {
            // The other modes wait for the request to finish, however long that takes.
            yield return www;
        }

        float recvTime = Time.realtimeSinceStartup;
        float delayTime = recvTime - sendTime;
        PacketLog(string.Format("send = {0}, recv = {1}, delay = {2}", sendTime, recvTime, delayTime));

        if (www.error != null || needRetry)
        {
            PacketLog(string.Format("Recv Error : {0}, packetBehaviorOnConnectionFailed : {1}", www.error, packetBehaviorOnConnectFailed));
        
            switch (packetBehaviorOnConnectFailed)
            {
                // The synthetic packet carries the request's indices, the current server time and
                // empty data, so the callback still runs. The base checkResult also shows the
                // global error popup for it.
                case PacketBehaviorOnConnectFailed.ReturnErrorCode:
                    spinner.ReconnectCount = -1;
                        
                    RecvDataDefault dummyPacket = new RecvDataDefault();
                    dummyPacket.cIdx = info.reqPacket.cIdx;
                    dummyPacket.uIdx = info.reqPacket.uIdx;
                    dummyPacket.resultCode = c_resultCodeConnectFailed;
                    dummyPacket.serverTime = sysMgr.serverTime.CurrentServerTime;
                    dummyPacket.data = string.Empty;
                    checkResult(dummyPacket, info.recvCB);
                    break;
                // The callback is not called; the spinner panel is given this component instead.
                case PacketBehaviorOnConnectFailed.Retry:
                    spinner.SetReconnectPacket(this);
                    spinner.ReconnectCount = -1;
                    break;
                // The request is dropped and the callback is never called.
                case PacketBehaviorOnConnectFailed.Ignore:
                    spinner.ReconnectCount = -1;
                    break;
            }
        }
        else
        {
            // ReconnectCount is 0 after a success and -1 on every failure path.
            spinner.ReconnectCount = 0;

            // The reply is unwrapped in the reverse order of sending: JSON CryptedPacket, then DES
            // decryption, then RecvDataDefault.
            CryptedPacket cryptedRecv = m_midetorJSON.MappingToObject<CryptedPacket>(www.text);
            string decStr = s_des.Decrypt(cryptedRecv.pack);
            RecvDataDefault packet = m_midetorJSON.MappingToObject<RecvDataDefault>(decStr);
            // Server time is synced from every successful reply before the subclass sees it.
            sysMgr.serverTime.SyncTime(packet);

            PacketLog(string.Format("Time = {0}, gubun = {1}, Data = {2}", Time.realtimeSinceStartup, info.reqPacket.gubun, decStr));
            checkResult(packet, info.recvCB);
        }
    }

    private void PacketLog(object obj)
    {
        if (m_loging)
        {
            DebugUtil.Log("[PacketDef:SendPacket] " + obj);
        }
    }

    /// <summary>
    /// The session key is always copied, and the indices only when setUIdxAndCIdx is true.
    /// </summary>
    private void SetupEssentialData(ref ReqInfoDefault info, bool setUIdxAndCIdx)
    {
        UserInfoSystem user = SystemManager.Instance.userInfo;
        info.reqPacket.sessionKey = user.sessionKey;
        
        if( setUIdxAndCIdx )
        {
            info.reqPacket.uIdx = user.uIdx;
            info.reqPacket.cIdx = user.cIdx;
        }

        if (Application.isEditor)
        {
            // The editor test values override even when setUIdxAndCIdx is false.
            if (m_testSessionKey.Length > 0)
                info.reqPacket.sessionKey = long.Parse(m_testSessionKey);
            if (m_testUidx > 0)
                info.reqPacket.uIdx = m_testUidx;
            if (m_testCidx > 0)
                info.reqPacket.cIdx = m_testCidx;
        }

        // A request with no payload, such as a list request, sends an empty string as reqData.
        if ( SystemUtil.StringIsNullOrEmpty( info.reqPacket.reqData ) )
            info.reqPacket.reqData = string.Empty;
    }

    /// <summary>
    /// Only the "testErr" gubun changes the address, by appending "Err" to the base URL.
    /// </summary>
    private string GetURLforPacket(ref ReqInfoDefault info)
    {
        string curURL = url;

        switch (info.reqPacket.gubun)
        {
            case "testErr":
                curURL += "Err";
                break;
        }

        return curURL;
    }

    /// <summary>
    /// 특정 패킷 클래스별로 각각 정의되는 수신처리.
    /// </summary>
    protected virtual void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    { }

    /// <summary>
    /// 서버 에러 메시지 처리를 한 후 각 패킷 클래스의 Receive 함수를 호출함.
    /// Receive 대신 이 함수를 호출해야 됩니다.
    /// </summary>
    protected virtual void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
    {
        // Result 코드가 0이 아니면 에러메시지 안내 표시
        if (packet.resultCode != 0)
        {
            // Subclasses that override checkResult to call Receive directly skip this popup.
            GlobalUIManager.instance.MessageBox.PopupGlobalError(packet.resultCode, true, true);
        }

        // Receive also runs for failed results, so every Receive override gets error packets too,
        // including the synthetic connect-failed one.
        Receive(packet, recvCB);
    }

    /// <summary>
    /// These public wrappers let other code reuse this component's serializer.
    /// </summary>
    public T MappingToObject<T>(string jsonData)
    {
        return m_midetorJSON.MappingToObject<T>(jsonData);
    }

    public string MappingToJson(object srcObject)
    {
        return m_midetorJSON.MappingToJson(srcObject);
    }

    #region static

    /// <summary>
    /// Gives static access to the same DES instance used for packets, creating it on demand.
    /// </summary>
    public static string Encrypt(string plain)
    {
        StaticInit();
        return s_des.Encrypt(plain);
    }

    public static string Decrypt(string cypher)
    {
        StaticInit();
        return s_des.Decrypt(cypher);
    }

    #endregion // static

}
