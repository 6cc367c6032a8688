/*
 * Base for panels that send network requests: BeginQueryState and EndQueryState set or clear the
 * in-request flag and start or stop the spinner. When no spinner is attached yet, both fetch it
 * from the global UI manager, creating that manager if it does not exist. The spinner's Timeout
 * event sets the timeout flag and clears the request flag.
 */
using UnityEngine;
using System;

public abstract class BaseNetworkPanel : BasePanelController {

	protected bool m_onPacketRequest;

	public bool IsOkToRequest
	{
		get { return !m_onPacketRequest; }
	}
	public bool IsOnRequest
	{
		get { return  m_onPacketRequest; }
	}

	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();

		if( GlobalUIManager.Exists )
		{
            var UIMgr = GlobalUIManager.instance;
            SetSpinnerCtrl( UIMgr.SpinnerPanel );
		}
	}

	private bool m_timeout;
	public bool IsOkToReceiveData 
	{
		get { return !m_timeout; }
	}

	private SpinnerPanelCtrler m_spinnerCtrl;

	public void SetSpinnerCtrl( SpinnerPanelCtrler ctrl )
	{
		if( ctrl != null )
		{
			m_spinnerCtrl = ctrl;
			// Subscribes on each call, so passing the same spinner again adds a second handler.
			m_spinnerCtrl.Timeout += this.OnNetworkTimeout;
		}
	}

	private void SetSpinnerCtrlFromGlobalUI()
	{
		if( m_spinnerCtrl == null )
		{
			// Instantiate is tried only when no manager exists yet; its result decides whether the
			// spinner can be linked.
			if( GlobalUIManager.Exists  || GlobalUIManager.Instantiate( false ) )   {
                var UIMgr = GlobalUIManager.instance;
				SetSpinnerCtrl( UIMgr.SpinnerPanel );
			}
		}
	}

	protected void BeginQueryState( bool useTimeout = true )
	{
		SetSpinnerCtrlFromGlobalUI();
		m_onPacketRequest = true;
		if( m_spinnerCtrl != null )
		{
			m_spinnerCtrl.StartSpinner(useTimeout);
		}
	}
	protected void EndQueryState()
	{
		SetSpinnerCtrlFromGlobalUI();
		m_onPacketRequest = false;
		if( m_spinnerCtrl != null )
		{
			m_spinnerCtrl.StopSpinner();
		}
	}

	public virtual void OnNetworkTimeout( object sender, EventArgs args )
	{
		m_timeout = true;
		m_onPacketRequest = false;
	}
}
