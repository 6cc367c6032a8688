/*
 * Drives one reusable message box. Every Popup overload resolves a title and body, either directly
 * or from a popup table row, and passes them to the four-argument Popup, which stores the button
 * callbacks, resets icons and labels, hides the close button and brings the panel in. The OK and
 * cancel handlers dismiss the panel, reset the callback array and run the stored callback; the
 * close handler skips the callback. PopupGlobalError maps result codes to table rows and follow-up
 * actions.
 */
using UnityEngine;

public class MessageController : MonoBehaviour
{
    /// <summary>
    /// Cast to int to pick the icon's toggle state, so this order must match the icon states;
    /// Silver and Gold share the indices of SilverKey and GoldenKey.
    /// </summary>
    public enum ButtonIcon
    {
        Default,
        Caramel,
        SilverKey,
        GoldenKey,
        LevelReset,
        EvolUnlock,
        ItemLevel4,
        ItemLimitBreak,
        Coin,
        Silver = SilverKey,
        Gold = GoldenKey,
    }
    public struct BuiltText
    {
        public string title;
        public string text;
    }

    private PopupTbl m_popupMsgTbl;
    public PopupTbl popupMsgTbl
    {
        get
        {
            if (m_popupMsgTbl == null)
            {
                m_popupMsgTbl = DefaultDBAccessor.Instance.PopupTable;
            }

            return m_popupMsgTbl;
        }
    }

    [SerializeField]
    SpriteText m_msgTitle;
    [SerializeField]
    SpriteText m_msgText;
    [SerializeField]
    UIStateToggleBtn m_Back;
    [SerializeField]
    UIButton[] m_btns;
    [SerializeField]
    DialogComponentAlign m_dialogAlign;

    [SerializeField]
    UIStateToggleBtn m_okBtnIcon;
    [SerializeField]
    UIStateToggleBtn m_cancelBtnIcon;
    [SerializeField]
    UIButton m_closeBtn;

    /// <summary>
    /// Indexed like m_btns, with slot 0 for OK and slot 1 for cancel; the array is replaced on each
    /// close, so a callback fires at most once.
    /// </summary>
    MsgBtnCB[]	m_btnsCB;
	UIPanel		m_mainPanel;
	bool		m_isShown = false;
	
	#region -- 2012/07/19 Added m_mainPanel
	/// <summary>
	/// Resolved lazily from the parent transform, so this component must sit directly under a
	/// UIPanel.
	/// </summary>
	private UIPanel MainPanel
	{
		get
		{
			if (m_mainPanel == null)
				m_mainPanel = transform.parent.GetComponent<UIPanel>();
			return m_mainPanel;
		}
	}
	#endregion
	
	#region -- 2012/07/03 Added m_isShown accessors
	public bool isShown
	{
		get {return m_isShown;}
	}
	#endregion
	
    void Awake()
    {
        m_btnsCB = new MsgBtnCB[m_btns.Length];
    }

    public void Popup(int stringCode, MSG_BTN_STYLE style = MSG_BTN_STYLE.OK)
    {
        // Two null slots let the two-button styles read cbs[0] and cbs[1] without throwing.
        var cbs = new MsgBtnCB[2];
        Popup(stringCode, style, cbs);
    }
    public void Popup(int stringCode, MSG_BTN_STYLE style, params MsgBtnCB[] cbs)
    {
        PopupTblRow popupRow = popupMsgTbl.GetPreloadedRow(stringCode);
        // The row's title is passed on, so a coded popup replaces the title unless that title is
        // null.
        Popup(popupRow.title, popupRow.text, style, cbs);
    }

    public void Popup(string strMsg, MSG_BTN_STYLE style = MSG_BTN_STYLE.OK)
    {
        var cbs = new MsgBtnCB[2];
        // A null title makes ShowMessage keep whatever title the previous popup showed.
        Popup(null, strMsg, style, cbs);
    }
    public void Popup(string strMsg, MSG_BTN_STYLE style, params MsgBtnCB[] cbs)
    {
        Popup(null, strMsg, style, cbs);
    }
    public void Popup(string strTitle, string strMsg, MSG_BTN_STYLE style = MSG_BTN_STYLE.OK)
    {
        var cbs = new MsgBtnCB[2];
        Popup(strTitle, strMsg, style, cbs);
    }

    public void Popup(BuiltText btext, MSG_BTN_STYLE style = MSG_BTN_STYLE.OK)
    {
        var cbs = new MsgBtnCB[2];
        Popup(btext.title, btext.text, style, cbs);
    }

    public void Popup(BuiltText btext, MSG_BTN_STYLE style, params MsgBtnCB[] cbs)
    {
        Popup(btext.title, btext.text, style, cbs);
    }

	/// <summary>
	/// cbs needs one entry for OK and two for the two-button styles, or indexing throws; an
	/// unlisted style stores no callbacks and leaves the buttons unaligned.
	/// </summary>
	public void Popup(string strTitle, string strMsg, MSG_BTN_STYLE style, params MsgBtnCB[] cbs)
	{
		switch (style)
		{
			case MSG_BTN_STYLE.OK:
				m_btnsCB[0]	= cbs[0];
				m_dialogAlign.AlignConfirmButtons(0);
				break;
			case MSG_BTN_STYLE.OK_Cancel:
			case MSG_BTN_STYLE.Yes_No:
			case MSG_BTN_STYLE.Start_Skip:
				m_btnsCB[0]	= cbs[0];
				m_btnsCB[1]	= cbs[1];
				m_dialogAlign.AlignConfirmButtons(0, 1);
				break;
		}

		// Icons and labels are reset on every popup, so custom styles set through SetOKButtonStyle
		// or SetCancelButtonStyle must come after Popup returns, or they are overwritten.
		SetDefaultIcons();
		SetButtonText(style);
		EnableCloseBtn(false);
        ShowMessage(strTitle, strMsg);
	}

    private void ShowMessage(string title, string messageText)
    {
        if (title != null)
        {
            m_msgTitle.Text = title;
        }

        // Rewrites the message in place through the ref parameter before it reaches the label.
        PostpositionProcesser.ConvertString(ref messageText);
        m_msgText.Text = messageText;


        m_dialogAlign.AlignTitlePatterns();
        MainPanel.BringIn();
        m_isShown = true;

        UISoundManager.instance.PlayUICommonSound(UICommonSoundType.PopUp);
    }

    private void SetButtonText(MSG_BTN_STYLE style)
    {
        ui_stringTbl stringTbl = DefaultDBAccessor.Instance.UIStringTable;

        // default strings
        string okBtnText        = string.Empty;
        string cancelBtnText    = string.Empty;

        // OK shares the OK_Cancel labels, and the cancel label is written too; an unlisted style
        // leaves both labels empty.
        switch (style)
        {
            // OK and CANCEL button setting.
            case MSG_BTN_STYLE.OK:
            case MSG_BTN_STYLE.OK_Cancel:
                okBtnText = stringTbl.GetPreloadedRow(8001).text;
                cancelBtnText = stringTbl.GetPreloadedRow(8002).text;
                break;

            // YES and NO button setting.
            case MSG_BTN_STYLE.Yes_No:
                okBtnText = stringTbl.GetPreloadedRow(8003).text;
                cancelBtnText = stringTbl.GetPreloadedRow(8004).text;
                break;

            case MSG_BTN_STYLE.Start_Skip:
                okBtnText = stringTbl.GetPreloadedRow(8005).text;
                cancelBtnText = stringTbl.GetPreloadedRow(8006).text;
                break;
        }

        m_btns[0].Text = okBtnText;
        m_btns[1].Text = cancelBtnText;
    }

    public bool PopupGlobalError(int resultCode, bool showDefaultError = true, bool showConnectionFailMessage = true)
    {
        bool isUnknownError = true;

        DebugUtil.Warning("Errorcode : " + resultCode);

        // Every positive code shares row 5007, and zero goes to the switch; for example 0 falls to
        // the default branch and shows row 5008 when showDefaultError is set.
        if (resultCode > 0)
        {
            Popup(5007, MSG_BTN_STYLE.OK);
        }
        else
        {
            switch (resultCode)
            {
                case -4444:
                    Popup(5011, MSG_BTN_STYLE.OK, ProcessForBlockedUser);
                    break;

                case -7777:
                    Popup(5004, MSG_BTN_STYLE.OK, ProcessForWrongVersion);
                    break;

                case -7766:
                    Popup(5012, MSG_BTN_STYLE.OK, SystemUtil.QuitOrStopApp);
                    break;

                case -8888:
                    Popup(5005, MSG_BTN_STYLE.OK);
                    break;

                case -9999:
                    Popup(5006, MSG_BTN_STYLE.OK, SystemUtil.QuitOrStopApp);
                    break;

                // Only this code and unlisted codes can be silenced by the caller's flags.
                case -99000:
                    if (showConnectionFailMessage)
                    {
                        Popup(5003, MSG_BTN_STYLE.OK);
                    }
                    break;

                default:
                    if (showDefaultError)
                    {
                        Popup(5008, MSG_BTN_STYLE.OK);
                    }

                    isUnknownError = false;
                    break;
            }
        }

        return isUnknownError;
    }

    private void SetDefaultIcons()
    {
        SetOKButtonStyle(ButtonIcon.Default, 0);
        SetCancelButtonStyle(ButtonIcon.Default, 0);
    }

    /// <summary>
    /// Call after Popup, which resets both buttons to Default; a textCode of -1 keeps the label
    /// that SetButtonText chose.
    /// </summary>
    public void SetOKButtonStyle(ButtonIcon btnIcon, int iconCost, int textCode = -1)
    {
        SetButton(m_btns[0], textCode, m_okBtnIcon, btnIcon, iconCost);
    }

    public void SetCancelButtonStyle(ButtonIcon btnIcon, int iconCost, int textCode = -1)
    {
        SetButton(m_btns[1], textCode, m_cancelBtnIcon, btnIcon, iconCost);
    }

    private void SetButton(UIButton btn, int btnTextCode, UIStateToggleBtn icon, ButtonIcon iconType, int btnIconCost)
    {
        if (btnTextCode != -1)
        {
            ui_stringTbl stringTbl = DefaultDBAccessor.Instance.UIStringTable;
            btn.Text = stringTbl.GetPreloadedRow(btnTextCode).text;
        }

        icon.SetToggleState((int)iconType);

        // A zero cost hides the number; any other cost is printed as is, so a cost of 150 shows
        // "150".
        if (btnIconCost == 0)
        {
            icon.Text = string.Empty;
        }
        else
        {
            icon.Text = btnIconCost.ToString();
        }
    }

    /// <summary>
    /// Toggles both renderer and collider, so a hidden close button can't be tapped either.
    /// </summary>
    public void EnableCloseBtn(bool value)
    {
        m_closeBtn.renderer.enabled = value;
        m_closeBtn.collider.enabled = value;
    }

    /// <summary>
    /// Exchanges only the two buttons' local positions, leaving the callback slots untouched; a
    /// second call restores the layout.
    /// </summary>
    public void SwapButtons()
    {
        Transform okBtn = m_btns[0].transform;
        Transform cancelBtn = m_btns[1].transform;

        Vector3 moveVec = okBtn.localPosition;
        okBtn.localPosition = cancelBtn.localPosition;
        cancelBtn.localPosition = moveVec;
    }

    #region -- 2012/07/06 Added close logic, delayed destruction until message callback is called
    private void OnOKBtn()
    {
        // The callback is taken out before the array is replaced and isShown cleared, so a
        // callback that opens a new popup registers into the fresh array and leaves isShown true.
        MsgBtnCB callback = m_btnsCB[0];
        m_btnsCB = new MsgBtnCB[m_btns.Length];
        MainPanel.Dismiss();
        m_isShown = false;
        if (callback != null)
        {
            callback();
        }
    }

    private void OnCancelBtn()
    {
        MsgBtnCB callback = m_btnsCB[1];
        m_btnsCB = new MsgBtnCB[m_btns.Length];
        MainPanel.Dismiss();
        m_isShown = false;
        if (callback != null)
        {
            callback();
        }
    }

    private void OnCloseBtn()
    {
        // message popup is closed directly, so the callback is not called
        m_btnsCB = new MsgBtnCB[m_btns.Length];
        m_isShown = false;
        MainPanel.Dismiss();
    }

    /// <summary>
    /// Closes with no dismiss transition and no callbacks, moving the panel 1000 units up in world
    /// space; repeated calls move it further.
    /// </summary>
    public void ForceClose()
    {
        m_btnsCB = new MsgBtnCB[m_btns.Length];
        m_isShown = false;
        // Alternative of removing panel
        MainPanel.transform.Translate(Vector3.up * 1000.0f);
    }
    #endregion

    /// <summary>
    /// Formats the row text through string.Format, so "{0} of {1}" with 3 and 5 yields "3 of 5"; a
    /// placeholder beyond the arguments throws FormatException. The title is copied unformatted.
    /// </summary>
    public static BuiltText BuildFormatMessage(int strCode, params object[] param)
    {
        BuiltText text;
        PopupTblRow popup = DefaultDBAccessor.Instance.PopupTable.GetPreloadedRow(strCode);
        text.title = popup.title;
        string format = popup.text;
        text.text = string.Format(format, param);
        return text;
    }
	
	public static void ProcessForWrongVersion()
	{
		SuggestReviewPanelController.OpenReviewURL();
        SystemUtil.QuitOrStopApp();
	}

    /// <summary>
    /// Opens one of two support pages, chosen by the current service type, then stops the app in
    /// either case.
    /// </summary>
    public static void ProcessForBlockedUser()
    {
        if (SystemManager.Instance.serviceMgr.currentService == ServiceType.IxtaNo)
        {
            SystemUtil.OpenURL("http://support.publisher.example/");
        }
        else
        {
            SystemUtil.OpenURL("http://m.developer.example/user/userhelp_from_game/18");
        }

        SystemUtil.QuitOrStopApp();
    }
}
