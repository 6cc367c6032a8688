/*
 * Base for UI panels that shows and hides a panel by toggling each Renderer, SpriteRoot and
 * SpriteText under the main panel. Start links the panel, registers for tutorial notices when
 * asked, runs OnInitPanelCtrl, then at end of frame optionally hides it. The AfterTransition
 * variants defer hiding or camera disabling to the panel's transition end, and a later Activate or
 * EnableMainCamera cancels that pending step. The main camera's saved culling mask is static and
 * shared by all panels, with the disabling mask marking that nothing is saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasePanelController : MonoBehaviour, ITutorialObserve {
	[SerializeField] protected UIPanel m_mainPanel;
	public bool deactiveRendererWhenStart = false;

	public bool PanelActivated { get { return m_panelactive; } }

	protected GameUIManager gameUIManager { get { return SystemManager.Instance.sceneMain.GameUIMgr; } }

	private bool m_panelactive = false;

	private bool m_doNotDeactivateRenderer = false;

	private bool m_doNotDeactivateCamera = false;

    private const int c_cameraDisablingMask = 1 << 10;
    /// <summary>
    /// Static, so a mask saved by one panel's DisableMainCamera can be restored by any other
    /// panel's EnableMainCamera.
    /// </summary>
    private static int s_mainCamCullingMask = c_cameraDisablingMask;

	[SerializeField] protected bool m_receiveTutorialNotify = false;

	protected virtual void OnActivate() { }

	protected virtual void OnDeactivate() { }

	protected virtual void OnInitPanelCtrl() { }

    public virtual void OnTutorialNotify(TutorialNotifyInfo info) { }

	// Use this for initialization
	protected void Start () 
	{
		if (m_mainPanel == null) {
			m_mainPanel = this.transform.parent.GetComponent<UIPanel> ();
			DebugUtil.Warning ( string.Format( "Main panel of {0} has been automatically linked, but It's recommended to link the panel manually.", gameObject.name), /*isCriticalPopup = */ false);
		}

        m_panelactive = true;

		if( m_receiveTutorialNotify )
		{

			TutorialNotifyer notifyer;
			if( ( notifyer = gameUIManager.tutorialNotifyer ) != null)
			{
				notifyer.AddObserver( this );
			}

		}

		OnInitPanelCtrl();


		StartCoroutine( Init_Late() );
	}

	private IEnumerator Init_Late()
	{
		// Waiting to the end of the frame lets this frame's other Start methods run before the
		// panel is hidden.
		yield return new WaitForEndOfFrame();

		if( deactiveRendererWhenStart )
		{
			Deactivate();
		}
	}

	public void Activate()
	{
		if (!m_panelactive) {

			if(m_mainPanel)
			{
				SetRendererEnabled (true);
			}

			m_panelactive = true;

			OnActivate();
		}


		// Set even when already active, so a pending DeactivateAfterTransition callback sees it
		// and skips hiding.
		m_doNotDeactivateRenderer = true;
	}

    public void Deactivate() {
        if (m_panelactive) {

			if(m_mainPanel)
			{
            	SetRendererEnabled(false);
			}

            m_panelactive = false;
            
            OnDeactivate();
        }
    }

	public void DeactivateAfterTransition()
	{
		m_doNotDeactivateRenderer = false;
		m_mainPanel.AddTempTransitionDelegate(this.OnAfterTransition_Deactivate);
	}

	private void OnAfterTransition_Deactivate(UIPanelBase panel, EZTransition transition)
	{
		if(!m_doNotDeactivateRenderer)
			Deactivate();
	}

    protected void EnableMainCamera() {
        // Restores only when a mask was saved, then marks the slot empty again, so a second call
        // does nothing.
        if (s_mainCamCullingMask != c_cameraDisablingMask) {
			m_doNotDeactivateCamera = true;
            Camera.main.cullingMask = s_mainCamCullingMask;
            s_mainCamCullingMask = c_cameraDisablingMask;
        }
    }

    protected void DisableMainCamera() {
        if (s_mainCamCullingMask == c_cameraDisablingMask) {
            s_mainCamCullingMask = Camera.main.cullingMask;

            Camera.main.cullingMask = c_cameraDisablingMask;
        }
    }

	protected void DisableMainCameraAfterTransition()
	{
		m_doNotDeactivateCamera = false;
		m_mainPanel.AddTempTransitionDelegate(this.OnAfterTransition_Camera);
	}

	private void OnAfterTransition_Camera(UIPanelBase panel, EZTransition transition)
	{
		if(!m_doNotDeactivateCamera)
		{
			DisableMainCamera();
		}
	}

	public void ClearMainCameraCullingState()
	{
		s_mainCamCullingMask = c_cameraDisablingMask;
	}

    private void SetRendererEnabled(bool value) {

		foreach(Renderer each in m_mainPanel.GetComponentsInChildren<Renderer>())
		{
			each.enabled = value;
		}
		foreach(SpriteRoot each in m_mainPanel. GetComponentsInChildren<SpriteRoot>())
		{
			each.enabled = value;
		}
		foreach(SpriteText each in m_mainPanel. GetComponentsInChildren<SpriteText>())
		{
			each.enabled = value;
		}
    }

}
