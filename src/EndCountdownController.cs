/*
 * Pops up a panel that counts down whole seconds from a given number, formats each value into a
 * popup table string, and closes on request.
 */
using UnityEngine;
using System.Collections;

public class EndCountdownController : BasePanelController
{
	//
	// Inspector Exposed Fields
	//
	[SerializeField] SpriteText m_message;
	
	
	//
	// Member variables
	//
	
	private int m_secondsLeft;
	private string m_messageFmtStr;
	
	
	
	
	//
	// Public methods
	//
	
	public void Popup(int second)
	{
		Activate();
		m_mainPanel.BringIn();
		
		PopupTbl popupTable = DefaultDBAccessor.Instance.PopupTable;
		m_messageFmtStr = popupTable.GetPreloadedRow(4002).text;
		
		m_secondsLeft = second;
        
		StartCoroutine("Countdown");
	}
	
	IEnumerator Countdown()
	{
		// Popup(3) shows 3, 2, 1 and 0 one second apart; the loop ends when the count reaches -1.
		while (m_secondsLeft >= 0) {
			m_message.Text = string.Format(m_messageFmtStr, m_secondsLeft);
			yield return new WaitForSeconds(1);
			--m_secondsLeft;
		}
	}
	
	public void Close()
	{
		// Stopping the coroutine by name works because Popup started it under the same name.
		StopCoroutine("Countdown");
		Deactivate();
		
		Vector3 panelPositin = m_mainPanel.transform.position;
		panelPositin.y += 10000;
		m_mainPanel.transform.position = panelPositin;
	}
}
