/*
 * Touch trigger that plays a sequence of hero speech balloons from string IDs. While the sequence
 * runs, player control can be frozen and the UI hidden, and both are restored when it ends.
 * UpdateTrigger drives the sequence each frame: a new line is requested when no balloon exists or
 * the current one's lifetime has passed, and OnTalk shows that line and advances the index.
 */
using UnityEngine;

public class HeroTalkBoxtTrigger : BaseContectTrigger
{
	[SerializeField]
	private int[] m_String_IDs;

	[SerializeField]
	private bool m_disalbePcControl = true;

	[SerializeField]
	private bool m_disapearUI = true;

	private GameUIManager m_gameUIMgr;

	private bool m_talkStart = false;
	private int m_curID = 0;

	private TalkBaloon m_heroTalkBaloon;

	private GameUIManager gameUIMgr
	{
		get
		{
			if (m_gameUIMgr == null)
			{
				m_gameUIMgr = ((PickingMovableSceneMain)SystemManager.Instance.sceneMain).GameUIMgr;
			}

			return m_gameUIMgr;
		}
	}

	public override void FireTrigger()
	{
		base.FireTrigger();

		if (m_String_IDs == null || m_String_IDs.Length == 0)
		{
			Destroy(gameObject);
			return;
		}

		if (m_disalbePcControl)
		{
			// The 3600 s disable acts as the hold for the whole talk. DoTalk or OnTriggerEventsEnd
			// re-enables control explicitly.
			SystemManager.Instance.DoPcControlDisable(3600f);
		}

		if (m_disapearUI)
		{
			SystemManager.Instance.DoUiControlEnable(false);
		}

		m_talkStart = true;
	}

	public override void UpdateTrigger()
	{
		base.UpdateTrigger();

		if (!m_talkStart)
			return;

		if (m_heroTalkBaloon && !m_heroTalkBaloon.isPassLifeTime)
			return;

		DoTalk();
	}

	void DoTalk()
	{
		// Runs after the last line. With three IDs, the fourth call sees m_curID equal to 3,
		// restores control and UI, and destroys the trigger.
		if (m_curID >= m_String_IDs.Length)
		{
			m_talkStart = false;

			if (m_disalbePcControl)
			{
				SystemManager.Instance.DoPcControlEnable();
			}

			if (m_disapearUI)
			{
				SystemManager.Instance.DoUiControlEnable(true);
			}

			Destroy(gameObject);
			return;
		}

		m_heroTalkBaloon = null;

		// The string arrives through the OnTalk callback. Until then m_heroTalkBaloon is null.
		gameUIMgr.GetStringFromDB(OnTalk, m_String_IDs[m_curID]);		
	}

	public void OnTalk(string text, int callType)
	{		
		m_heroTalkBaloon = gameUIMgr.Talk(SystemManager.Instance.characterSceneMain.mainPC, text);

		++m_curID;
	}

	/// <summary>
	/// Ends the talk early and restores control and UI, but unlike the normal end it leaves the
	/// object in place.
	/// </summary>
	protected override void OnTriggerEventsEnd()
	{
		if (m_disalbePcControl)
		{
			SystemManager.Instance.DoPcControlEnable();
		}

		if (m_disapearUI)
		{
			SystemManager.Instance.DoUiControlEnable(true);
		}

		m_talkStart = false;
	}
}
