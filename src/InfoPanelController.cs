/*
 * Runs the HUD info strip: player name and level, an optional countdown view and the pause button.
 */
using UnityEngine;


public class InfoPanelController : MonoBehaviour
{
	//
	// Inspector Exposed Fields
	//
	[SerializeField] SpriteText		m_charName;
	[SerializeField] SpriteText		m_charLevel;
	[SerializeField] ArenaCountdownView		m_countdown;
	[SerializeField] UIStateToggleBtn		m_pauseBtn;



	void Awake()
	{
		ShowCountdownView(false);
	}

	void Start()
	{
		BaseCharInfo myInfo = SystemManager.Instance.characterSceneMain.mainPC;
		
		// Name and level are filled only when the main PC has a name.
		if (myInfo.charName != null) {
			m_charName.Text = myInfo.charName;
			m_charLevel.Text = "Lv. " + myInfo.Level;
		}
	}
	
	public void EnablePauseButton(bool enable = true)
	{
		m_pauseBtn.gameObject.SetActive(enable);
	}
	
	public void OnPauseBtn()
	{
		UIPanelBase curPause = UIPanelManager.instance.CurrentPanel;
		// The pause panel is found by its name "PausePanel" and is not brought in again if it is
		// already current; either way the button returns to its normal state.
		if ((curPause == null || curPause.name != "PausePanel"))
		{
			UIPanelManager.instance.BringIn("PausePanel");
		}
		m_pauseBtn.SetToggleState((int)PAUSE_FLAG.NNORMAL);
	}

	public void ShowCountdownView(bool value)
	{
		if (m_countdown != null) {
			// Hiding moves the view and its children to the Invisible layer; a null countdown view
			// is ignored here and in SetCountdown.
			SystemUtil.SetLayerRecursively(m_countdown, value ? TagLayerID.UI3D : TagLayerID.Invisible);
		}
	}

	public void SetCountdown(int seconds)
	{
		if (m_countdown != null) {
			m_countdown.ShowTimeLeft(seconds);
		}
	}	
}
