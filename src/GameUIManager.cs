/*
 * Provides scene UI services: per-character speech balloons instantiated from a prefab loaded in
 * Start, dialogue text lookup through a lazily added DialogTbl, and counted hiding of a fixed set
 * of panels while menus are open. It also does panel lookup by name and toggles extra UI cameras.
 * Hide requests are tracked in a queue, so the panels return only after every hide has been
 * matched by a show.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

public class GameUIManager : MonoBehaviour
{
	/// <summary>
	/// Objects whose renderers are switched by the back-quote toggle, and whose renderers and
	/// colliders are both switched by SetInvisiblePanelForMenu.
	/// </summary>
	[SerializeField] private GameObject[] m_invisiblePanelForMenu;
	[SerializeField] private string m_talkBaloon_filePath;
	
	[SerializeField] private ScreenComponentAutoAlign m_screenAlign;
	[SerializeField] private TutorialNotifyer m_tutorialNotifyer;

    [SerializeField] private ResultPanelManager m_resultPanelManager;

	[SerializeField] private Camera[] m_additionalLayerCams;
	
    public ScreenComponentAutoAlign screenAlign { get { return m_screenAlign; } }
	/// <summary>
	/// Falls back to a component on this object when the serialized reference is empty.
	/// </summary>
	public TutorialNotifyer tutorialNotifyer
	{
		get
		{
			if( null == m_tutorialNotifyer)
			{
				m_tutorialNotifyer = GetComponent<TutorialNotifyer>();
			}
			return m_tutorialNotifyer;
		}
	}

    public ResultPanelManager resultPanelMgr
    {
        get
        {
            if (null == m_resultPanelManager)
                m_resultPanelManager = GetComponent<ResultPanelManager>();

            return m_resultPanelManager;
        }
    }

	DialogTbl m_dialogTbl;

	/// <summary>
	/// Created on first use on the DefaultDBAccessor object and destroyed in OnDestroy.
	/// </summary>
	DialogTbl dialogTbl
	{
		get
		{
			if( null == m_dialogTbl)
			{
				m_dialogTbl = DefaultDBAccessor.Instance.gameObject.AddComponent<DialogTbl>();
			}
			return m_dialogTbl;
		}
	}

	MonoBehaviour m_activePanel;

	public MonoBehaviour activePanel
	{
		get{ return m_activePanel; }
		set{ m_activePanel = value; }
	}
	private UIPanelBase[] m_Panels;

	UIPanelBase[] Panels
	{
		// Fetched once from UIPanelManager and then cached; panels registered after the first call
		// are not seen.
		get
		{
			if (m_Panels == null)
			{
				m_Panels = UIPanelManager.instance.GetPanels();
			}
			return m_Panels;
		}

	}

	private GameObject m_talkBaloon_Instance = null;

	void Start ()
	{
		if( !string.IsNullOrEmpty(m_talkBaloon_filePath) )
		{
			// Only the prefab is loaded here; GetTalkbaloon creates the instances for each
			// character.
			m_talkBaloon_Instance = (GameObject)FileSystemUtil.Load(m_talkBaloon_filePath);
			if( null == m_talkBaloon_Instance )
			{
				DebugUtil.Warning("GameUIManager : file not exist path = " + m_talkBaloon_filePath);
			}
		}
	}
	
    private Queue<MonoBehaviour>  m_invisibleQue = new Queue<MonoBehaviour>();
    
    private bool m_visible = true;
    public bool visibleForMenu
    {
        get
        {
            return m_visible;
        }
    }
    
    private bool m_showUI = true;
	void Update ()
    {
        // The back-quote key flips the global showUI flag and applies it to renderers only;
        // colliders keep their state.
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            if (SystemManager.Instance.showUI == true)
            {
                SystemManager.Instance.showUI = false;
            }
            else
            {
                SystemManager.Instance.showUI = true;
            }
            
			foreach( var obj in m_invisiblePanelForMenu)
			{
                if( null != obj )
				{
					var renderers = obj.GetComponentsInChildren<Renderer>();
					foreach( var renderer in renderers)
					{
                        renderer.enabled = SystemManager.Instance.showUI;
					}
				}
			}
		}

	}

    // Á¾·á½Ã¿¡ ÅäÅ©¸ðÀÌ ³²¾ÆÀÖ´Â°É ¹æÁö
    void OnDestroy()
    {
        m_talkBaloon_Instance = null;
        if (m_dialogTbl)
            Destroy(m_dialogTbl);
    }

	public TalkBaloon Talk( BaseCharInfo charInfo, string text)
	{
		var talkBaloon = GetTalkbaloon(charInfo);
		talkBaloon.Talk( charInfo, text);
		return talkBaloon;
	}

	public TalkBaloon Talk( BaseCharInfo charInfo, string text, float lifeTime)
	{
		var talkBaloon = GetTalkbaloon(charInfo);
		talkBaloon.Talk( charInfo, text, lifeTime);
		return talkBaloon;
	}

	public void GetStringFromDB( SelectStringCB selectCB, int dialogID)
	{
		// A dialogue ID of 0 means no dialogue and sends no query.
		if( dialogID == 0)
		{
			return;
		}
		// Reading the dialogTbl property creates the component, so the field passed to the query
		// on the next line is set. The callback stored on it receives the selected row.
		this.dialogTbl.m_selectCB = selectCB;
		DefaultDBAccessor.Instance.SingleSelectWhere( "Dialogue", "id, Dialogue", "id", "=", dialogID.ToString(), m_dialogTbl, 0);
	}

	TalkBaloon GetTalkbaloon( BaseCharInfo charInfo)
	{
		// Reuses a balloon already under the character; otherwise it instantiates the prefab,
		// parents it to the character and names it after the character.
		var talkBaloon = charInfo.transform.GetComponentInChildren<TalkBaloon>();
		if( null == talkBaloon)
		{
			var input = (GameObject)Instantiate(m_talkBaloon_Instance);
			talkBaloon = input.GetComponent<TalkBaloon>();
            
            talkBaloon.transform.parent = charInfo.transform;     // ÆÄÀÎ µÇ¸é¼­ 0 0 0 À¸·Î ¿øÁ¡
			talkBaloon.name = charInfo.name+"'s "+talkBaloon.name;
		}
		return talkBaloon;
	}

	public void RemoveTalkbaloon(Transform talkerTransform)
	{
		var talkBaloon = talkerTransform.GetComponentInChildren<TalkBaloon>();
		if( null != talkBaloon)
		{
            // Destroyed immediately, so a later GetTalkbaloon on the same character creates a
            // fresh balloon.
            DestroyImmediate(talkBaloon.gameObject);
		}
	}

	public void SetInvisiblePanelForMenu(bool bValue, MonoBehaviour caller = null)
	{
		// false queues a hide request and true removes one; the panels become visible only when
		// the queue empties. For example, two hides followed by one show leave a count of 1, so
		// the panels stay hidden. Every true call needs an earlier false, because Dequeue on an
		// empty queue throws.
		bool newvisible = false;

		if (bValue == true)
		{
			m_invisibleQue.Dequeue();
			if (m_invisibleQue.Count == 0)
			{
				newvisible = true;
			}
		}
		else
		{
			m_invisibleQue.Enqueue(caller);
		}

        // When the panels are already hidden and stay hidden, nothing is reapplied.
        if (m_visible == false && newvisible == false)
        {
            return;
        }       
        m_visible = newvisible;
        
		foreach( var obj in m_invisiblePanelForMenu)
		{
			if( null != obj )
			{
				var renderers = obj.GetComponentsInChildren<Renderer>();
				foreach( var renderer in renderers)
				{
					renderer.enabled = m_visible;
				}
				var colliders = obj.GetComponentsInChildren<Collider>();
				foreach( var collider in colliders)
				{
					collider.enabled = m_visible;
				}
			}
		}
	}
    
	public UIPanelBase GetNamedPanel(string findname)
	{
		foreach (var p in this.Panels)
		{
			// Returns the first panel whose name compares equal to findname, or null if none does.
			if (p.name.CompareTo(findname) == 0)
			{
				return p;
			}
		}
		return null;
	}

	public void EnableAdditionalUILayer(bool value)
	{
		// Turns all additional layer cameras on or off together.
		foreach(var cam in m_additionalLayerCams)
		{
			cam.enabled = value;
		}
	}
}
