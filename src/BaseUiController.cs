/*
 * Controls the in-mission HUD: scenes can hide or show its panels, the left joystick, the right
 * action button and the NPC life gauges, and it watches the hero for death. Start caches the child
 * panels, the action button and the hero, and Update does nothing until Start has set m_init. Each
 * frame, a dead hero whose animation has stopped opens the fail panel once. The pause button is
 * switched only when the hero changes between alive and dead.
 */
using UnityEngine;


public class BaseUiController : MonoBehaviour
{
	[SerializeField] bool			m_scanPanels = true;
	[SerializeField] UIPanelBase[]	m_childPanels;
	[SerializeField] GameObject 	m_LeftJoyStick;
	[SerializeField] GameObject 	m_RightButton;
	[SerializeField] InfoPanelController	m_infoPanel;
	public bool m_failPanelActive = false;
	[SerializeField] GameObject	m_missionFailPanel;
	
	[SerializeField] private Camera m_3dLayerCam;
	[SerializeField] private Light	m_3dLayerLight;
	
	private BaseCharInfo			m_Hero = null;

	private Button2D m_actionButton;
	
	private bool m_init = false;
	private bool m_heroDeadState = false;

	// properties
	public Camera overlay3DCam {
		get { return m_3dLayerCam; }
	}

	public InfoPanelController infoPanel {
		get { return m_infoPanel; }
	}
	
	void Start()
	{
		if (m_scanPanels) {
			m_childPanels = GetComponentsInChildren<UIPanelBase>();
		}
		m_actionButton = m_RightButton.GetComponentInChildren<Button2D>();
		// The selected job value is shifted down by one to give the button index, so job 1 maps to
		// 0.
		int characterType = (int)SystemManager.Instance.userInfo.m_seletedJob-1;
		m_actionButton.SetButton(characterType);
		m_Hero = SystemManager.Instance.userInfo.user;

		m_init = true;
	}

	void Update()
	{
		if (!m_init) {
			return;
		}

		if (m_Hero == null) {
			m_Hero = SystemManager.Instance.characterSceneMain.mainPC;
		}
		if (m_Hero == null) {
			DebugUtil.Error ("BaseUiController : m_Hero is null!");
		}
		bool heroIsDead = !m_Hero.alive;

		if (heroIsDead)
		{
			bool isPlay = m_Hero.actorCtrler.aniStateController.aniHandler.aniHandle.isPlaying;			

			// m_failPanelActive stops the fail panel from opening again every frame during one
			// death; it is cleared while the hero is alive, so a later death opens it again.
			if (!m_failPanelActive && isPlay == false)
			{
				MissionFailController.ShowFailPanel(true);
				m_failPanelActive = true;
			}
		}
		else
		{
			m_failPanelActive = false;
		}

		if (m_heroDeadState != heroIsDead) {
			m_infoPanel.EnablePauseButton(!heroIsDead);
			m_heroDeadState = heroIsDead;
		}
	}

	// public members
	public void EnableForScenema(bool bValue)
	{
		EnableDefaultPanels(bValue);
		EnableLeftJoystick(bValue);
		EnableRightButton(bValue);
		EnableNpcLifeGage(bValue);
	}
	
	/// <summary>
	/// Hides by turning off every child renderer and collider, so the objects stay active but are
	/// neither drawn nor collidable.
	/// </summary>
	static void EnableUiComponent(GameObject go, bool bValue)
	{
		Renderer[] meshs = go.GetComponentsInChildren<Renderer>();
		foreach (Renderer mesh in meshs)
		{
			mesh.enabled = bValue;
		}

		Collider[] colliders = go.GetComponentsInChildren<Collider>();
		foreach (Collider col in colliders)
		{
			col.enabled = bValue;
		}
	}
	
	
	public void EnableDefaultPanels(bool bValue)
	{
		foreach (UIPanelBase child in m_childPanels)
		{
			EnableUiComponent (child.gameObject, bValue);
		}
	}
	
	public void EnableLeftJoystick(bool bValue)
	{
		EnableUiComponent(m_LeftJoyStick, bValue);
	}
	

	public void EnableRightButton(bool bValue)
	{
		EnableUiComponent(m_RightButton, bValue);
	}
	
	public void EnableNpcLifeGage(bool bValue)
	{
		NpcLifeGage[] npcGages = SystemManager.Instance.characterSceneMain.npcMgr.GetComponentsInChildren<NpcLifeGage>();
		for (int i = 0, num = npcGages.Length; i < num; ++i)
		{
			npcGages[i].EnableRenderer(bValue);
		}
	}

	public void Enable3DLayerCam(bool value)
	{
		if (m_3dLayerCam != null) {
			m_3dLayerCam.enabled = value;
		}
		
		if (m_3dLayerLight != null) {
			m_3dLayerLight.enabled = value;
		}
	}
}
