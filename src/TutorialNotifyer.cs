/*
 * Sends tutorial events to observers. A TutorialNotifyInfo carries a type, major and minor state
 * numbers and a user-defined chunk ID. TutorialNotifyer hands one such object to each registered
 * observer in the order they were added, and empties its list when destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

//Info pkg that gets sent to tut observers

public class TutorialNotifyInfo {
    private TutorialNotifyInfoType m_type;
    private int m_majorState;
    private int m_minorState;
	private string m_userDefID;

    public TutorialNotifyInfo(TutorialNotifyInfoType type, int majState, int minState, string userDefID)
    {
        m_type = type;
        m_majorState = majState;
        m_minorState = minState;
		m_userDefID = userDefID;
    }

    public TutorialNotifyInfoType Type
    {
        get { return m_type; }
    }
    public int MajorState
    {
        get { return m_majorState; }
    }
    public int MinorState
    {
        get { return m_minorState; }
    }

	public string UserDefinedChunkID
	{
		get { return m_userDefID; }
	}
}

public class TutorialNotifyer : MonoBehaviour {
	private List<ITutorialObserve> m_observers = new List<ITutorialObserve>();
	
	/// <summary>
	/// Duplicates are not checked, so an observer added twice is notified twice.
	/// </summary>
	public void AddObserver(ITutorialObserve ob){
		m_observers.Add(ob);
	}
	
	public void ClearObservers(){
		m_observers.Clear();
	}
	
	public void Notify(TutorialNotifyInfo info){
		
		// The count is read once, so observers added during a notification are skipped in that
		// pass.
		int count = m_observers.Count;
			
		for(int i = 0; i < count; i++){
			m_observers[i].OnTutorialNotify(info);
		}
	}
	
	private void OnDestroy()
	{
		ClearObservers();
	
	}
}//end class
