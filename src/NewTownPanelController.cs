/*
 * Runs the town-migration dialog, which charges a fixed price and then moves the player to another
 * town. Popup shows the price and brings the panel in. The migrate button checks the player's
 * balance, sends a TownChange request, and on success applies the server's balance and reloads the
 * game through the Loading scene.
 */
using UnityEngine;
using System;

using RecvPacketType;

public class NewTownPanelController : BaseNetworkPanel 
{
	#region editor field
	[SerializeField] private UIStateToggleBtn m_migrationCost;
	#endregion
	
	#region public methods
	public void Popup()
	{
		Activate();

		// The label shows the same constant that OnMigrateBtn checks the balance against.
		m_migrationCost.Text = SystemConstants.ItemPrice.townMigration.ToString();
		
		gameUIManager.activePanel = this;
		gameUIManager.SetInvisiblePanelForMenu(false, this);
		
		UIPanelManager.instance.BringIn(m_mainPanel);
	}
	#endregion

	#region private methods
	private void DoRequestNewTown()
	{
		if(IsOkToRequest)
		{
			PacketDef packet;
			if(SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.TownChange, out packet))
			{
				BeginQueryState(true);
				((TownChangeSR)packet).RequestTownChange(new RecvCallBack(RecvNewTown) );
			}
		}
	}
	
	private void RecvNewTown(System.Object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			EndQueryState();
			
			if(resultCode == RECEIVE_RESULT.RESULT_SUCCESS)
			{
				RecvTownChange resultData = (RecvTownChange)recvData; 
				
				// The new balance comes from the server's figure, not from subtracting the price
				// locally. The shop list is marked stale because GetCategorizedList filters items
				// by townCode, which Migrate changes.
				SystemManager.Instance.userInfo.caramel = (int)resultData.dbCash;
				SystemManager.Instance.shopItemList.SetListToBeReloaded();
				
				Migrate(); 
			}
			else
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
			}
		}
	}
	
	private void Migrate()
	{
		GlobalUIManager.instance.SpinnerPanel.StartSpinner();
		
		SystemManager.Instance.userInfo.townCode = 1;
		SystemMessageRepository.Instance.Push( SystemMessageType.NewTown );
		SceneController.Instance.GotoScene(SCENE_ID.Loading);
	}

	private void OnMigrateBtn()
	{
		// If the balance is short, a Yes/No box opens with the charge popup as the Yes handler,
		// and no request is sent.
		if( SystemManager.Instance.userInfo.caramel >= SystemConstants.ItemPrice.townMigration )
		{
			DoRequestNewTown();
		}
		else
		{
			var ui = GlobalUIManager.instance;

			ui.MessageBox.Popup(9101, MSG_BTN_STYLE.Yes_No, ui.ChargePanel.PopupCaramel, null);
		}
	}

	private void OnCloseBtn()
	{
		DeactivateAfterTransition();
		
		gameUIManager.activePanel = null;
		gameUIManager.SetInvisiblePanelForMenu(true, this);
		
		UIPanelManager.instance.MoveBack();
	}
	#endregion
}
