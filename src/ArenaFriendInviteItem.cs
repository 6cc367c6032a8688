/*
 * Makes one list entry open a dynamic UI when its cover button is tapped. The tap reaches OnClick
 * through the button's named-method callback, which Start sets up.
 */
using UnityEngine;

public class ArenaFriendInviteItem : MonoBehaviour 
{
	[SerializeField] private UIStateToggleBtn	m_btnCover;
   
    
    public ArenaFriendInviteItem()
    {
    }

	///////////////////////////////////////////////////////
	//property //////////////////////////////////////
	private bool UILocked
	{
		get
		{
			return GlobalUIManager.instance.ItemToolTipPanel.PanelActivated;
		}
	}
	
    private void Start()
	{
		m_btnCover.scriptWithMethodToInvoke = this;
		m_btnCover.methodToInvoke = "OnClick";
	}

    private void OnClick()
    {
        // Taps are ignored while the item tooltip panel is open.
        if (!UILocked)
        {
			DynamicUISystem system = UIPanelManager.instance.GetComponent<DynamicUISystem>();
			system.DoLoadUI(12, this, null);
		}
	}
}
