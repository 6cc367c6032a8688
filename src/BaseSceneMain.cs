/*
 * Base scene controller that runs one-time setup in OnLevelLoaded, then drives the per-frame
 * UpdateSceneMain hook, which Update skips until setup has happened. Setup makes sure the global
 * UI exists, calls the subclass Init, replays queued system messages through ProcessSystemMsg and
 * links the global UI to the UI manager. The pause property pauses or resumes every iTween found
 * in the scene, and Finite runs when the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System;


public class BaseSceneMain : MonoBehaviour {

	public SCENE_ID sceneid { get { return m_sceneID; } }

    private GameUIManager m_GameUIMgr;
    public GameUIManager GameUIMgr
    {
        get
        {
            if( m_GameUIMgr == null )
            {
                // Looked up once and cached; the search repeats only while the field compares
                // equal to null, which for Unity objects includes a destroyed manager.
                m_GameUIMgr = FindObjectOfType(typeof(GameUIManager)) as GameUIManager;
            }
            return m_GameUIMgr;
        }
    }

    [SerializeField] private bool m_pause = false;
    public virtual bool pause 
    { 
        get{ return m_pause;}
        set
        {
			m_pause = value;

			iTween[] itweens = (iTween[]) FindObjectsOfType(typeof(iTween));
			if( itweens.Length > 0 )
			{
				if( value )
				{
					foreach( var each in itweens )
					{
						iTween.Pause(each.gameObject);
					}
				}
				else
				{
					foreach( var each in itweens )
					{
						iTween.Resume(each.gameObject);
					}
				}
			}
        }
    }

	[SerializeField] private SCENE_ID m_sceneID = SCENE_ID.LogoAndLogin;
	private bool m_init = false;
	
	public bool isInitialized { get { return m_init; } }

	void Update()
	{
		if( !this.isInitialized ) return;

		this.UpdateSceneMain();	
	}

    void OnDestroy()
    {
		Finite();
    }

	public virtual void OnLevelLoaded() 
	{
		// Guards against a second call, so Init and the message replay happen once per scene
		// object.
		if( m_init ) return;
		m_init = true;

		GC.Collect();

		if( GlobalUIManager.Exists == false ) { 
			GlobalUIManager.Instantiate( false );
		}

        this.Init();

		SystemMessageRepository msgRepo = SystemMessageRepository.Instance;
		int totalCount = msgRepo.count;

		if(totalCount > 0) {

			// The count is taken before the loop, so each queued message is looked at once:
			// handled ones are popped, the rest moved to the side queue. For example, with 3
			// messages and the second failing, two are popped and one is set aside.
			for(int i = 0; i < totalCount; ++i) {
				bool isProcessSucceed = ProcessSystemMsg(msgRepo.Peek());

				if(isProcessSucceed) {
					msgRepo.Pop();
				} else {
					msgRepo.PopToSideQueue();
				}
			}

			bool flushResult = msgRepo.FlushSideQueue();
			if(flushResult == false) {
				DebugUtil.Warning("MessageQueue flush failed!");
			}
		}

		UIManager uiManager = UIManager.instance;
		if(uiManager != null && GlobalUIManager.Exists) {
			var gui = GlobalUIManager.instance;
			gui.LinkObjectsToUIManager();
			gui.SpinnerPanel.PrepareForScene();
		}
	}

    protected virtual void Init() { }

	protected virtual void UpdateSceneMain() { }

	protected virtual void Finite() { }

	/// <summary>
	/// Writes a sorted list of every loaded object's type and name, appending to
	/// allObjectReport.txt.
	/// </summary>
	private IEnumerator AllObjectReport() {
		yield return null;
		var objects = FindObjectsOfType(typeof(UnityEngine.Object));

		var sortedList = new System.Collections.Generic.List<string>();

		int count = objects.Length;
		for(int i = 0; i < count; ++i) {
			var curObj = objects[i];
			string objname = curObj.GetType().FullName + " - " + curObj.name;
			sortedList.Add(objname);
		}

		sortedList.Sort();

		var strBuilder = new System.Text.StringBuilder();
		strBuilder.AppendLine("AllObjectReport : ");
		strBuilder.AppendLine("SceneName : " + Application.loadedLevelName);

		foreach(var str in sortedList) {
			strBuilder.AppendLine(str);
		}

		System.IO.TextWriter tw = new System.IO.StreamWriter("allObjectReport.txt", true);
		tw.Write(strBuilder.ToString());
		tw.Close();
	}
	

	/// <summary>
	/// The default reports failure, so in a scene that does not override it every message goes to
	/// the side queue.
	/// </summary>
	protected virtual bool ProcessSystemMsg(SystemMessage msg) { return false; }

	protected void MessagePopup_Late(string title, string text, MSG_BTN_STYLE btnstyle, MsgBtnCB[] cbs) {
		StartCoroutine(MessagePopup_Late_Coroutine(title, text, btnstyle, cbs));
	}

	private IEnumerator MessagePopup_Late_Coroutine(string title, string text, MSG_BTN_STYLE btnstyle, MsgBtnCB[] cbs) {
		yield return new WaitForEndOfFrame();

		GlobalUIManager.instance.MessageBox.Popup(title, text, btnstyle, cbs);
	}

	protected void MessagePopup_Late(int code) {
		StartCoroutine(MessagePopup_Late_Coroutine(code));
	}

	private IEnumerator MessagePopup_Late_Coroutine(int code) {
		yield return new WaitForEndOfFrame();

		GlobalUIManager.instance.MessageBox.Popup(code, MSG_BTN_STYLE.OK);
	}
}
