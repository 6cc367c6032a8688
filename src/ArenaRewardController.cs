/*
 * Shows the arena reward popup and handles the player's choice to keep going or stop. Popup turns
 * off the pause button at once. A coroutine then waits m_popupDelay seconds before it fills the
 * current and next reward views, hides the HUD, pauses the scene and brings in the panel.
 * OnKeepGoing undoes each of those steps, while OnStop passes control to the result panel as a
 * success. Popup caches m_baseUiCtrl and both callbacks use it, so Popup must run before either of
 * them.
 */
using UnityEngine;
using System.Collections;

public class ArenaRewardController : BasePanelController
{
	//
	// Variables
	//
	[SerializeField] private ArenaResultPanelController	m_arenaResultPanel;
	[SerializeField] private GameObject					m_moreRewardGroup;
	[SerializeField] private GameObject					m_fullRewardGroup;
	[SerializeField] private ArenaRewardView			m_curReward;
	[SerializeField] private ArenaRewardView			m_nextReward;
	[SerializeField] private float						m_popupDelay = 1.5f;

	/// <summary>
	/// Looked up once from the UIPanelManager's object on the first Popup.
	/// </summary>
	private BaseUiController							m_baseUiCtrl;
	

	public void Popup(Arena_Rule rule)
	{
		if (m_baseUiCtrl == null) {
			m_baseUiCtrl = UIPanelManager.instance.GetComponent<BaseUiController>();
		}

		m_baseUiCtrl.infoPanel.EnablePauseButton(false);
		StartCoroutine(Popup_delayed(rule));
	}

	IEnumerator Popup_delayed(Arena_Rule rule)
	{
		yield return new WaitForSeconds(m_popupDelay);

		Activate();

		ArenaRewardInfo[] curReward = rule.currentReward;
		ArenaRewardInfo[] nextReward = rule.nextReward;
		// A null nextReward selects the full-reward group; any array, even an empty one, selects
		// the more-reward group.
		bool moreReward = (nextReward != null);

		m_curReward.Setup(curReward);
		m_nextReward.Setup(nextReward);

		SetVisible(m_moreRewardGroup, moreReward);
		SetVisible(m_fullRewardGroup, !moreReward);

		m_baseUiCtrl.EnableForScenema(false);
		SystemManager.Instance.sceneMain.pause = true;
		UIPanelManager.instance.BringIn(m_mainPanel);
	}

	void SetVisible(GameObject obj, bool visible)
	{
		// A visible object takes this controller's own layer; a hidden one moves, with its
		// children, to the Invisible layer.
		int layer = visible ? gameObject.layer : (int)TagLayerID.Invisible;
		SystemUtil.SetLayerRecursively(obj, layer);
	}


	//
	// UI callbacks
	//
	void OnKeepGoing()
	{
		DeactivateAfterTransition();
		UIPanelManager.instance.Dismiss();
		
		m_baseUiCtrl.EnableForScenema(true);
		m_baseUiCtrl.infoPanel.EnablePauseButton(true);
		SystemManager.Instance.sceneMain.pause = false;
	}
	
	void OnStop()
	{
		m_arenaResultPanel.lastActiveMissionState = MissionState.Success;
		m_arenaResultPanel.ShowClearPanel();
	}
}
