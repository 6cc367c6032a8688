/*
 * Drives the login screen. It prefills saved credentials and sends a guest login request when
 * online; on success it rebuilds the local character and equipment data, then moves to character
 * select. Offline it goes straight on, or first opens the bundle and reloads every XmlFilter when
 * package mode is on. BeginQueryState and EndQueryState bracket each wait, and the bundle path
 * ends one wait and starts another before the scene change.
 */
using UnityEngine;

public class LoginPanel : BaseNetworkPanel
{
    [SerializeField]
    private LoginSR m_LoginSR;

    [SerializeField]
    private UITextField m_Email;
    [SerializeField]
    private UITextField m_PW;

    [SerializeField]
    private UIButton m_submitBtn;

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        m_Email.Text = PlistReadWriter.GetDecodeString("email", string.Empty);
        m_PW.Text = PlistReadWriter.GetDecodeString("pw", string.Empty);
        m_PW.AddFocusDelegate(initPWDelegate);

        // The login packet handler is fetched from the network manager only when none was assigned
        // in the inspector.
        if (m_LoginSR == null)
        {
            PacketDef packet;
            SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.Login, out packet);
            m_LoginSR = (LoginSR)packet;
        }
    }

    private void initPWDelegate(UITextField tx)
    {
        // Focusing the password field always empties it, so a prefilled password is cleared as
        // soon as the user edits it.
        tx.Text = "";
    }

    public void OnNewBtn()
    {
        DebugUtil.Log("LoginPanel:OnNewBtn");
    }

    public void OnSubmitBtn()
    {
        // An empty email is ignored and nothing else happens.
        if (string.IsNullOrEmpty(m_Email.Text))
            return;

        UIPanelManager.instance.BringIn("");        // none panel

        if (SystemManager.Instance.networkSRMgr.IsOnline)
        {
            PlistReadWriter.SetEncodeString("email", m_Email.Text);
            // The request always goes out as a guest user keyed by the email, with an empty image
            // URL.
            ReqLoginData info = new ReqLoginData();
            info.uid = m_Email.Text;
            info.snsImgURL = "";
            info.userType = (int)UserType.USER_TYPE.GUEST;
            BeginQueryState();
            m_LoginSR.RequestLogin(OnRecvLogin, info);
        }
        else if (SystemManager.Instance.bundleLoadSystem.packageMode)
        {
            StartLoadBundleProc();
        }
        else
        {
            BeginQueryState();
            SceneController.Instance.GotoScene(SCENE_ID.CharSelectAndCreate);
        }
    }

    public void OnRecvTstore(object recvData, int resultCode)
    {
    }

    public void OnRecvLogin(object recvData, int resultCode)
    {
        LoginResult result = (LoginResult)recvData;
        MessageController msg = GlobalUIManager.instance.MessageBox;

        EndQueryState();

        switch (result.resultCode)
        {
            case 0:
                {
                    // 최초 로그인 인지 확인해서, 빠른 로딩을 지원하고자 추가함.

                    string emailInfo = PlistReadWriter.GetDecodeString("email", string.Empty);

                    // When the email differs from the stored one, the stored recent character is
                    // reset to -1.
                    if ( m_Email.Text.CompareTo(emailInfo) != 0)
                    {
                        PlistReadWriter.SetEncodeInt("recentchar", -1);
                    }

                    PlistReadWriter.SetEncodeString("email", m_Email.Text);
                    PlistReadWriter.SetEncodeString("pw", m_PW.Text);

                    // 캐릭터 정보를 초기화.
                    SystemManager.Instance.userInfo.ClearCharData();

                    // 캐릭터 정보를 가져온다.
                    RecvLoginData[] data = result.data;
                    // Character data was cleared just before, so entries from an earlier login do
                    // not mix in; equipment is not cleared here.
                    for (int i = 0; i < data.Length; i++)
                    {
                        SystemManager.Instance.userInfo.InsertCharData(data[i]);
                    }

                    // 계정에 장착중인 장비 정보 셋팅 
                    RecvEquip[] equipData = result.equips;
                    // Equipment is optional in the reply, and a null array just skips it.
                    if(equipData != null)
                    {
                        foreach (RecvEquip equip in equipData)
                        {
                            SystemManager.Instance.userInfo.InsertEquipData(equip);
                        }
                    }
                    SystemManager.Instance.shopItemList.SetListToBeReloaded();

                    if (SystemManager.Instance.bundleLoadSystem.packageMode)
                    {
                        StartLoadBundleProc();
                    }
                    else
                    {
                        BeginQueryState();
                        SceneController.Instance.GotoScene(SCENE_ID.CharSelectAndCreate);
                    }
                }

                // Success returns here, so the submit button is re-enabled only on the failure
                // paths.
                return;
            case -1:
                msg.Popup(5001, MSG_BTN_STYLE.OK);
                break;

            default:
                // Other codes show the global error popup for the callback's resultCode argument.
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
                break;
        }

        m_submitBtn.controlIsEnabled = true;

    }

    public void OnQuitButton()
    {
        SystemUtil.QuitOrStopApp();
    }

    private void StartLoadBundleProc()
    {
        BeginQueryState();
        DebugUtil.Log("StartBundleProc Do Something");
        SystemManager.Instance.bundleLoadSystem.OpenBundle(LoadCommonCB);
    }

    private void LoadCommonCB(WWW d)
    {
        // The WWW argument is not read; every XmlFilter under SystemManager reloads before the
        // scene change.
        XmlFilter[] filters = SystemManager.Instance.GetComponentsInChildren<XmlFilter>();
        foreach (XmlFilter filter in filters)
        {
            filter.Load();
        }

        EndLoadBundleProc();
    }

    private void EndLoadBundleProc()
    {
        // Ending and then restarting the query state keeps the panel busy through the scene
        // change.
        EndQueryState();
        BeginQueryState();
        SceneController.Instance.GotoScene(SCENE_ID.CharSelectAndCreate);
    }
}
