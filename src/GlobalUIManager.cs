/*
 * Holds the panels shared across scenes, such as the message box, spinner, charge, tooltip and
 * story dialog, in one persistent instance loaded from a prefab. The instance property loads the
 * prefab on first use. Awake on the created object registers it and keeps it across scene loads,
 * while any later copy removes its own component. Start hands each direct child to the
 * SystemManager's exclude-material-clear list. LinkObjectsToUIManager and
 * RetrieveObjectsFromUIManager form a pair guarded by one flag, so each acts only after the other
 * has run.
 */
using UnityEngine;

public class GlobalUIManager : MonoBehaviour
{
    private const string c_prefabPath = "Prefabs/Common/GlobalUIManager";

    #region ref
    [SerializeField] private MessageController          m_messageCtrl;
    [SerializeField] private SpinnerPanelCtrler         m_spinnerPanel;
    [SerializeField] private ChargePanelController      m_chargePanel;
    [SerializeField] private GlobalItemToolTipController m_itemToolTip;
    [SerializeField] private TutorialInputBlockController m_inputBlocker;
    [SerializeField] private StoryDialogPanelController m_storyPanel;
    [SerializeField] private DirectionIndicatorController m_directionIndicator;
    [SerializeField] private FriendMessageController    m_friendMessageCtrl;
    [SerializeField] private DownloadProgressPanelCtrler m_downloadProgressCtrl;
    [SerializeField] private LoadingProgressPanelCtrler m_loadingProgressCtrl;
    [SerializeField] private LanguageSelectPanelCtrler  m_languageSelectCtrl;
    #endregion

    static GlobalUIManager m_instance = null;
    System.Collections.Generic.List<Transform> m_subObjects;

    /// <summary>
    /// On first access, loads the prefab with the spinner shown. Returns null if the prefab fails
    /// to load.
    /// </summary>
    public static GlobalUIManager instance
    {
        get
        {
            if (m_instance == null)
            {
                Instantiate(true);
            }

            return m_instance;
        }
    }

    public static bool Exists { get { return m_instance != null; } }

    /// <summary>
    /// Returns false when an instance already exists or the prefab cannot be loaded, and true once
    /// the new object is set up.
    /// </summary>
    public static bool Instantiate(bool showSpinner = false)
    {
        if (Exists)
        {
            DebugUtil.Warning("an instance of GlobalUIManager already exists!");
            return false;
        }
        
        GameObject prefab = FileSystemUtil.Load(c_prefabPath) as GameObject;
        if (prefab == null)
        {
            return false;
        }
        
        DebugUtil.Log("globalUIManager instantiate");
        if (showSpinner) SystemUtil.StartSpinner();
        GameObject go = Object.Instantiate(prefab) as GameObject;
        // Passes the new object to the network manager's additive packet scan while the spinner is
        // still up.
        SystemManager.Instance.networkSRMgr.ScanPacketAdditive(go);
        if (showSpinner) SystemUtil.StopSpinner();

        {
            // m_instance is set by Awake, which Unity runs inside Object.Instantiate for an active
            // prefab, so it is ready here.
            m_instance.LinkObjectsToUIManager();
            m_instance.SpinnerPanel.PrepareForScene();
        }

        go = null;

        return true;
    }

    #region properties
    public MessageController MessageBox
    {
        get
        { 
            return m_messageCtrl;
        }
    }
    public SpinnerPanelCtrler SpinnerPanel            { get { return m_spinnerPanel; } }
    public ChargePanelController ChargePanel { get { return m_chargePanel; } }
    public GlobalItemToolTipController ItemToolTipPanel { get { return m_itemToolTip; } }
    public TutorialInputBlockController TutorialInputBlocker { get { return m_inputBlocker; } }
    public StoryDialogPanelController StoryDialoguePanel { get { return m_storyPanel; } }
    public DirectionIndicatorController DirectionIndicator { get { return m_directionIndicator; } }
    public FriendMessageController FriendMessageCtrl { get { return m_friendMessageCtrl; } }
    public DownloadProgressPanelCtrler DownloadProgress { get { return m_downloadProgressCtrl; } }
    public LoadingProgressPanelCtrler LoadingProgress   { get { return m_loadingProgressCtrl; } }
    public LanguageSelectPanelCtrler LanguageSelect {  get { return m_languageSelectCtrl; } }

    public bool AnyPanelIsOpen
    {
        get
        {
            return m_messageCtrl.isShown ||
                   m_chargePanel.PanelActivated ||
                   m_itemToolTip.PanelActivated ||
                   m_storyPanel.PanelActivated  ||
                   m_friendMessageCtrl.PanelActivated;
        }
    }

    #endregion properties

    void Awake()
    {
        if (m_instance != null)
        {
            DebugUtil.Warning("an instance of GlobalUIManager already exists. another instance is to be destroyed.");
            // Destroy(this) removes only this component; the duplicate GameObject stays.
            Destroy(this);
            return;
        }

        m_instance = this;
        DontDestroyOnLoad(this);

        // Children are captured in Awake so that Start can use the list.
        ScanObjects();
    }

    void Start()
    {
        SystemManager sysMgr = SystemManager.Instance;

        int count = m_subObjects.Count;
        for (int i = 0; i < count; ++i)
        {
            sysMgr.AddObjectToExcludeMaterialClearList(m_subObjects[i].gameObject);
        }
    }

    void ScanObjects()
    {
        m_subObjects = new System.Collections.Generic.List<Transform>();
        
        // Only direct children are collected, not deeper descendants.
        foreach (Transform child in transform)
        {
            m_subObjects.Add(child);
        }
    }

    /// <summary>
    /// True while linked to the UIManager; stops Link and Retrieve from each running twice in a
    /// row.
    /// </summary>
    bool m_needToRetrieve = false;
    public void LinkObjectsToUIManager()
    {
        if (m_needToRetrieve) return;

        Transform target = UIManager.instance.transform;

        // Only the position is copied; the hierarchy stays unchanged.
        transform.position = target.position;

        m_needToRetrieve = true;
    }

    public void RetrieveObjectsFromUIManager()
    {
        if (!m_needToRetrieve)
            return;

        // Clears the spinner's pending reconnect packet before closing panels. The flag is then
        // reset so the next link can run.
        m_spinnerPanel.ClearReconnectPacket();
        CloseAllPanels();
        m_needToRetrieve = false;
    }

    /// <summary>
    /// Closes the charge, tooltip and friend message panels with Close(true) and force-closes the
    /// message box, each only if it is open.
    /// </summary>
    public void CloseAllPanels()
    {
        if (this.ChargePanel.PanelActivated)
        {
            this.ChargePanel.Close(true);
        }

        if (this.ItemToolTipPanel.PanelActivated)
        {
            this.ItemToolTipPanel.Close(true);
        }

        if (this.FriendMessageCtrl.PanelActivated)
        { 
            this.FriendMessageCtrl.Close(true); 
        }

        if (this.MessageBox.isShown)
        {
            this.MessageBox.ForceClose();
        }
    }
}
