/*
 * Drives one mission tile in a mission list, setting its state, scale and glow colour from the
 * mission's state, whether it is selected and whether the list is in expedition mode. Reset stores
 * the mission data on the state button and points the cover at OnCorver. OnCorver forwards taps to
 * the list controller's OnSelect, and the controller answers with DoSelect. Every redraw goes
 * through SetButton. SetButton shows or hides parts by moving them between the UI and Default_UI
 * layers rather than by enabling or disabling them.
 */
using UnityEngine;

public class MissionInfo : MonoBehaviour
{
    private class GlowColor
	{
		public static readonly Color locked = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		public static readonly Color unlocked = new Color(0.05f, 0.36f, 0.04f, 1.0f);
		public static readonly Color boss = new Color(0.46f, 0.05f, 0.04f, 1.0f);
		public static readonly Color selected = new Color(0.46f, 0.46f, 0.04f, 1.0f);
        public static readonly Color exNormal = new Color(0.05f, 0.29f, 0.36f, 1.0f);
        public static readonly Color exSelected = new Color(0.05f, 0.29f, 0.36f, 1.0f);
	}

    private const float c_normalScale = 0.92f;
    private const float c_selectScale = 1f;
    
    /// <summary>
    /// These values are passed as state indexes to m_stateButton.SetState, and they also pick the
    /// glow colour.
    /// </summary>
    private const int c_stateLocked = 0;
    private const int c_stateBoss = 1;
    private const int c_stateUnLocked = 2;
    private const int c_stateSelected = 3;
    private const int c_stateExNormal = 4;
    private const int c_stateExSelected = 5;

    [SerializeField]
    private MissionListPanelController m_ctrler = null;
    [SerializeField]
    private UIStateToggleBtn m_stateButton = null;
    [SerializeField]
    private SpriteText m_missionNumber = null;
    [SerializeField]
	private UIStateToggleBtn m_clearMark = null;
    [SerializeField]
	private UIStateToggleBtn m_newMark = null;
    [SerializeField]
	private UIStateToggleBtn m_lockImg = null;
    [SerializeField]
    private SpriteText m_subDesc = null;
    [SerializeField]
    private UIStateToggleBtn m_cover = null;

    [SerializeField]
    private bool m_isListItem = false;

    private bool m_selected = false;
    private bool m_newmarkEnabled = false;
    private bool m_firstEnable = true; // リストのプレハブ用

    /// <summary>
    /// The data is boxed on the state button, so before Reset has stored anything this returns the
    /// struct's default value.
    /// </summary>
    public RecvMissionListData Data
    {
        get
        {
            object data = m_stateButton.Data;
            if (data == null)
            {
                return default(RecvMissionListData);
            }
            return (RecvMissionListData)data;
        }
    }

    public bool MissionEnabled
    {
        get { return Data.state != StageMissionState.Lock; }
    }

    public bool ExpeditionEnabled
    {
        // Relies on the declaration order of StageMissionState: only states declared after Doing
        // count as enabled.
        get { return Data.state > StageMissionState.Doing; }
    }

    public UIStateToggleBtn CoverBtn
    {
        get { return m_cover; }
    }

    public string Text
    {
        get { return m_missionNumber.text; }
        set
        {
			m_missionNumber.Text = value;
        }
    }

    public string SubDesc
    {
        get { return m_subDesc.text; }
        set
        {
			m_subDesc.Text = value;
        }
    }

    public bool NewMark
    {
        get { return m_newmarkEnabled; }
        set
        {
            m_newmarkEnabled = value;
            UpdateNewMark();
        }
    }

    public void SetMissionListCtrler(MissionListPanelController ctrler)
    {
        m_ctrler = ctrler;
    }

    /// <summary>
    /// The cover is rebound on every reset for list items only. The button state is drawn from the
    /// argument, so storing the data afterwards does not affect this redraw.
    /// </summary>
    public void Reset(RecvMissionListData data)
    {
        if(m_isListItem && m_cover!=null)
        {
            m_cover.scriptWithMethodToInvoke = this;
            m_cover.methodToInvoke = "OnCorver";
        }

        m_selected = false;
        UpdateButtonState(data);
        m_stateButton.Data = data;
    }

    public void OnCorver()
    {
        m_ctrler.OnSelect(this);
    }

    /// <summary>
    /// Redraws from the stored Data, so it expects Reset to have run first.
    /// </summary>
    public void DoSelect(bool selection)
    {
        m_selected = selection;
        UpdateButtonState(Data);
    }

    private void UpdateButtonState(RecvMissionListData data, bool isExpeditionMode)
    {
        if (!isExpeditionMode)
        {
            UpdateButtonState_Mission(data);
        }
        else
        {
            UpdateButtonState_Expedition(data);
        }
    }

    private void UpdateButtonState(RecvMissionListData data)
    {
        UpdateButtonState(data, MissionListPanelController.ExpeditionMode);
    }

    private void UpdateButtonState_Mission(RecvMissionListData data)
    {
        int state;
        float scale;
        if (m_selected)
        {
            scale = c_selectScale;
            state = data.state == StageMissionState.Lock
                ? c_stateLocked : c_stateSelected;
        }
        else
        {
            scale = c_normalScale;
            switch (data.state)
            {
                case StageMissionState.Open:
                case StageMissionState.Cleared:
                    // Open or cleared missions on the chapter's last stage use the boss look.
                    if (data.stage == MissionListPanelController.m_stageMaxPerChaper)
                    {
                        state = c_stateBoss;
                    }
                    else
                    {
                        state = c_stateUnLocked;
                    }
                    break;
                case StageMissionState.Lock:
                // Any state other than Open or Cleared is drawn as locked.
                default:
                    state = c_stateLocked;
                    break;
            }
        }

        Color glowColor;
        switch (state)
        {
            case c_stateBoss:
                glowColor = GlowColor.boss;
                break;
            case c_stateUnLocked:
                glowColor = GlowColor.unlocked;
                break;
            case c_stateSelected:
                glowColor = GlowColor.selected;
                break;
            case c_stateLocked:
            default:
                glowColor = GlowColor.locked;
                break;
        }

        // Hiding the number also hides the sub description and shows the lock image in SetButton.
        bool showStateNum = (state != c_stateLocked);
        bool showClear = (data.state == StageMissionState.Cleared);
        SetButton(state, scale, glowColor, showStateNum, showClear);
    }

    private void UpdateButtonState_Expedition(RecvMissionListData data)
    {
        int state;
        float scale;
        if (m_selected)
        {
            scale = c_selectScale;
            state = data.state == StageMissionState.Lock
                ? c_stateLocked : c_stateExSelected;
        }
        else
        {
            scale = c_normalScale;
            switch (data.state)
            {
                case StageMissionState.Cleared:
                    state = c_stateExNormal;
                    break;
                // In expedition mode only cleared missions are shown as available; open ones look
                // locked.
                case StageMissionState.Lock:
                case StageMissionState.Open:
                default:
                    state = c_stateLocked;
                    break;
            }
        }

        Color glowColor;
        switch (state)
        {
            case c_stateExNormal:
                glowColor = GlowColor.exNormal;
                break;
            case c_stateExSelected:
                glowColor = GlowColor.exSelected;
                break;
            case c_stateLocked:
            default:
                glowColor = GlowColor.locked;
                break;
        }

        bool showStateNum = (state != c_stateLocked);
        // The clear mark is never shown in expedition mode.
        bool showClear = false;
        SetButton(state, scale, glowColor, showStateNum, showClear);
    }

    private void UpdateNewMark()
    {
        SetVisible(m_newMark, m_newmarkEnabled);
    }

    private void SetButton(int statenum, float scale, Color glowcolor, bool showStateNum, bool showClear)
    {
		m_stateButton.SetState(statenum);
        // The selected tile is scaled to 1 and the others to 0.92.
        transform.localScale = new Vector3(scale, scale, scale);
		
		m_missionNumber.m_glowColor = glowcolor;
		m_missionNumber.SetupGlow();
        SetVisible(m_missionNumber, showStateNum);

        SetVisible(m_clearMark, showClear);
        // The lock image and sub description are optional, so they are only touched when assigned.
        if (m_lockImg != null)
        {
            SetVisible(m_lockImg, !showStateNum);
        }
        if (m_subDesc != null)
        {
            SetVisible(m_subDesc, showStateNum);
            m_subDesc.m_glowColor = glowcolor;
            m_subDesc.SetupGlow();
        }

        // The new mark is applied again after every state change, so it keeps the last NewMark
        // value.
        UpdateNewMark();
    }

    private void SetVisible(MonoBehaviour obj, bool visible)
    {
        if (obj != null)
        {
            var tag = visible ? TagLayerID.UI : TagLayerID.Default_UI;
            SystemUtil.SetLayerRecursively(obj, tag);
        }
    }

	private void OnEnable()
	{
        if (!m_isListItem)
        {
            return;
        }
        if (m_firstEnable)
        {
            // 起動時に他のオブジェクトにSetDataした値が起動時に表示されることを抑制
            m_firstEnable = false;
        }
        else
        {
            // Later enables redraw with mission mode fixed to false, not the controller's current
            // mode.
            UpdateButtonState(Data, false);
        }
	}
}
