/*
 * Asks the user to type a fixed confirmation text before a deletion goes ahead. Popup stores both
 * callbacks, clears the field and opens the panel. The button compares the typed text exactly and
 * runs the confirm callback only on a match. Confirm and cancel both close the panel and clear the
 * callbacks.
 */
using UnityEngine;
using System.Security.Cryptography;

public class CharDeleteConfirmPanelCtrler : MonoBehaviour
{
	[SerializeField] private UITextField m_inputField;
	[SerializeField] private SpriteText m_inputDesc;
	
	private ConfirmedCB m_confirmedCB;
	private ConfirmedCB m_cancelCB;
	private string m_confrimText;
	
	void Start()
	{
		m_inputField.SetFocusDelegate(initDelegate);
	}
	
	void initDelegate(UITextField tx)
	{
		// Focusing the field moves the hint to another layer; Popup puts it back each time the
		// panel opens.
		m_inputDesc.gameObject.layer = 31;
	}

	public void Popup(ConfirmedCB callback, ConfirmedCB callback_cancel)
	{
		m_confrimText = "€€€";
		m_confirmedCB = callback;
		m_cancelCB = callback_cancel;
		
		m_inputField.Text = string.Empty;
		
		m_inputDesc.gameObject.layer = 11;
		
		UIPanelManager.instance.BringIn("CharDeleteConfirmPanel");
	}
	
	void Close()
	{
		m_confirmedCB = null;
		m_cancelCB = null;
		
		UIPanelManager.instance.MoveBack();
	}
	
	public void OnCreateBtn()
	{
		if(m_confrimText == m_inputField.Text)
		{
			// The callback runs before Close because Close sets it to null.
			m_confirmedCB.Invoke();
			
			Close();
		}
		else
		{
			GlobalUIManager.instance.MessageBox.Popup(1116, MSG_BTN_STYLE.OK);
		}
	}
	
	public void OnCancelBtn()
	{
		m_cancelCB.Invoke();
		Close();
	}
	
	public delegate void ConfirmedCB();
}
