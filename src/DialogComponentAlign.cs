using UnityEngine;
using System.Collections;

/// <summary>
/// Simple dialog Component align & layout utility class.
/// Needs to be attached to the main (parent) dialog object
/// </summary>
[ExecuteInEditMode]
public class DialogComponentAlign : MonoBehaviour {

    /// <summary>
    /// This layer value only used in runtime
    /// </summary>
    private const int c_UILayer = 11;
    /// <summary>
    /// Layer used to hide buttons at runtime; a hidden button also has its collider turned off so
    /// it cannot be clicked.
    /// </summary>
    private const int c_InvisibleLayer = 31;

    /// <summary>
    /// Back panel is always needed for auto align
    /// (to calculating size)
    /// </summary>
    [SerializeField] private SpriteRoot m_dialogBackPanel;

    // used Dialog components
    [SerializeField] private SpriteText m_titleText;
    [SerializeField] private SpriteRoot m_patternLeft;
    [SerializeField] private SpriteRoot m_patternRight;
    [SerializeField] private SpriteRoot m_dialogIcon;
    [SerializeField] private UIButton[] m_confirmButtons;
    [SerializeField] private UIButton m_dialogCloseButton;
    [SerializeField] private SpriteRoot m_buttonSeparator;

    [SerializeField] private bool m_autoAlignInEditor = false;
    /// <summary>
    /// Set only in the editor path of OnEnable; nothing shown here reads it.
    /// </summary>
    private bool m_readyToAlign = false;

    [SerializeField] public float m_componentZOffset = -0.5f;

    // title fields
    [SerializeField] private float m_titleYPosFromTop = 10f;
    [SerializeField] private float m_patternPadding = 4f;

    // dialog icon fields
    [SerializeField] private Vector2 m_dialogIconOffset = new Vector2(27f, -2f);

    // confirm button fields
    [SerializeField] private float m_buttonYPosFromBottom = 25f;
    [SerializeField] private float m_buttonXPosFromSide = 43f;

    // close button fields
    [SerializeField] private Vector2 m_closeButtonOffset = new Vector2(-3.97f, -1.66f);

    // separator fields
    [SerializeField] private float m_separatorYOffsetFromButtons = 20f;

    // validator
    private bool UsingTitle {
        get {
            return m_titleText != null;
        }
    }

    private bool UsingTitlePatterns {
        get {
            return UsingTitle && m_patternLeft != null && m_patternRight != null;
        }
    }

    private bool UsingDialogIcon {
        get {
            return m_dialogIcon != null;
        }
    }

    private bool UsingDialogCloseButton {
        get {
            return m_dialogCloseButton != null;
        }
    }

    private bool UsingButtonSeparator {
        get {
            return m_buttonSeparator != null;
        }
    }

    private void OnEnable() {
        if(Application.isPlaying) {
            StartCoroutine(AlignTitlePatterns_delayed());
        }
        else {
            // In edit mode no coroutine runs, so nothing is aligned on enable.
            m_readyToAlign = true;
        }
    }

    private IEnumerator AlignTitlePatterns_delayed() {
        // wait for finish initializing SpriteText (TotalWidth) on game start
        yield return null;
        // Runs one frame after enable, so the title's TotalWidth is ready before the patterns are
        // placed beside it.
        AlignTitlePatterns();
    }

    /// <summary>
    /// Auto align dialog components (automatic calculation of position & sizing)
    /// with very few external requirements.
    /// (but requires dialog back-panel)
    /// </summary>
    public void AlignComponents() {
        if(m_dialogBackPanel == null) {
            DebugUtil.Log("DialogComponentAlign : Backpanel is not set. Any auto alignment will not work.");
            return;
        }

        // Using BackPanel as a standard sizing base, cache its size
        float backPanelWidth = m_dialogBackPanel.width;
        float backPanelHeight = m_dialogBackPanel.height;

        // Title auto alignment
        if(UsingTitle) {
            Transform textTransform = m_titleText.transform;

            // Title use top alignment (little offset from the top : m_titleYPosFromTop)
            textTransform.localPosition = new Vector3(0.0f,
                        backPanelHeight / 2.0f - m_titleYPosFromTop,
                        m_componentZOffset);

            // Align Title Pattern (line pattern for title, if needed)
            AlignTitlePatterns();
        }

        // Dialog Icon auto alignment
        if(UsingDialogIcon) {
            // Dialog Icon use top alignment with X offset config
            float iconX = -backPanelWidth / 2.0f + m_dialogIconOffset.x;
            // Adds the offset to the top edge, so a negative y offset moves the icon down inside
            // the panel.
            float iconY = backPanelHeight / 2.0f + m_dialogIconOffset.y;

            m_dialogIcon.transform.localPosition = new Vector3(iconX, iconY, m_componentZOffset);
        }

        // Dialog exit button auto alignment
        if(UsingDialogCloseButton) {
            // Dialog CLOSE button use top alignment with close button offset
            float closeX = (backPanelWidth - m_dialogCloseButton.width) / 2.0f + m_closeButtonOffset.x;
            float closeY = (backPanelHeight - m_dialogCloseButton.height) / 2.0f + m_closeButtonOffset.y;

            m_dialogCloseButton.transform.localPosition = new Vector3(closeX, closeY, m_componentZOffset);
        }

        // separator align (Very specific at 2-button dialog)
        if(UsingButtonSeparator) {
            // Puts the separator a fixed distance above the button row, using the same bottom base
            // as the buttons.
            float separatorY = (-backPanelHeight / 2.0f) + m_buttonYPosFromBottom + m_separatorYOffsetFromButtons;
            m_buttonSeparator.transform.localPosition = new Vector3(0.0f, separatorY, m_componentZOffset);
        }

        // An empty array means all confirm buttons are laid out in array order.
        AlignConfirmButtons(new int[0]);
    }

    private void SetButtonState(UIButton btn, bool enable, int layer) {
        SetLayerRecursively(btn.gameObject, layer);
        if(Application.isPlaying) {
            // Colliders are only switched while playing, so the editor layout never changes click
            // state.
            btn.collider.enabled = enable;
        }
    }

    private void HideAllButtons() {
        foreach(var btn in m_confirmButtons) {
            if(btn != null) SetButtonState(btn, false, c_InvisibleLayer);
        }
    }

    /// <summary>
    /// simple recursive layer changer for UI-related GameObject
    /// </summary>
    /// <param name="obj">root game object to start searching as depth</param>
    /// <param name="layer">layer value to set</param>
    private static void SetLayerRecursively(GameObject obj, int layer) {
        obj.layer = layer;
        // GetComponentsInChildren also returns the root and inactive children, so every object in
        // the tree gets the layer.
        foreach(Transform child in obj.GetComponentsInChildren<Transform>(true)) {
            child.gameObject.layer = layer;
        }
    }

    public void AlignTitlePatterns() {
        if(UsingTitlePatterns) {
            Transform textTransform = m_titleText.transform;
            // Each pattern sits the title's half width plus padding from the centre. Example: a
            // width of 100 and padding 4 puts them at -54 and 54.
            float patternX = (m_titleText.TotalWidth / 2.0f) + m_patternPadding;
            float currentY = textTransform.localPosition.y;
            float currentZ = textTransform.localPosition.z;
            // set patter positions
            m_patternLeft.transform.localPosition = new Vector3(-patternX, currentY, currentZ);
            m_patternRight.transform.localPosition = new Vector3(patternX, currentY, currentZ);
        }
    }

    /// <summary>
    /// Align confirm buttons array. Arguments are given as layouting count of buttons
    /// and needed order (list index)
    /// For example, if you have 3 buttons, then 0, 1, 2 order is most common
    /// </summary>
    public void AlignConfirmButtons(params int[] buttonId) {
        if(buttonId.Length > 0) {
            _AlignConfirmButtons(buttonId);
        }
        else {
            int buttonCount = m_confirmButtons.Length;
            int[] order = new int[buttonCount];
            for(int i = 0; i < buttonCount; i++) {
                order[i] = i;
            }
            _AlignConfirmButtons(order);
            order = null;
        }
    }

    /// <summary>
    /// Indices in buttonId point into m_confirmButtons. Any button left out stays hidden at
    /// runtime.
    /// </summary>
    private void _AlignConfirmButtons(int[] buttonId) {
        if(Application.isPlaying) {
            // in runtime, hide all buttons
            HideAllButtons();
        }

        int btnCnt = buttonId.Length;
        if(btnCnt > 0) {
            float backPanelWidth;
            float backPanelHeight;

            if(m_dialogBackPanel != null) {
                backPanelWidth = m_dialogBackPanel.width;
                backPanelHeight = m_dialogBackPanel.height;
            }
            else {
                // backpanel doesn't exist. just place buttons on the center
                backPanelWidth = 0f;
                backPanelHeight = 0f;
            }

            // conmfirm buttons use bottom alignment with X offset config
            float btnY = (-backPanelHeight / 2.0f) + m_buttonYPosFromBottom;

            // conmfirm buttons align start from ends of specified X offset
            float btnX_Start = (backPanelWidth / 2.0f) - m_buttonXPosFromSide;

            if(btnCnt == 1) {
                // only one button, so just align on the center
                UIButton btn = m_confirmButtons[buttonId[0]];
                SetButtonState(btn, true, c_UILayer);

                btn.transform.localPosition = new Vector3(0.0f, btnY, m_componentZOffset);
            }
            else {
                // Spaces the buttons evenly between the two side limits. Example: width 300, side
                // 43 and 3 buttons gives a start of 107 and a step of 107, so x is -107, 0 and
                // 107.
                float btnX_Term = (btnX_Start * 2.0f) / (btnCnt - 1);

                float btnX_next = -btnX_Start;
                for(int i = 0; i < btnCnt; i++) {
                    UIButton btn = m_confirmButtons[buttonId[i]];
                    // A null entry is skipped but still uses its slot, so the other buttons keep
                    // their places.
                    if(btn != null) {
                        SetButtonState(btn, true, c_UILayer);
                        btn.transform.localPosition = new Vector3(btnX_next, btnY, m_componentZOffset);
                    }

                    btnX_next += btnX_Term;
                }
            }
        }
    }
}
