/*
 * Opens the recommended-items panel, loading the shop list first when it is not ready. On a failed
 * load only a warning is logged and the panel stays closed.
 */
using UnityEngine;

using RecvPacketType;

public class RecommendItemPanelController : BaseNetworkPanel 
{
	#region editor
	[SerializeField] private RecommendItemGroup m_recommendGroup;
	#endregion

	#region public methods
	public void Popup()
	{
		if( SystemManager.Instance.shopItemList.isReady )
		{
			ShowPanel();
		}
		else
		{
			DoRequestShopList();
		}
	}
	#endregion

	#region private methods
	private void DoRequestShopList()
	{
		if(IsOkToRequest)
		{
			BeginQueryState(true);
			SystemManager.Instance.shopItemList.DoRequestShopList(ResponseShopList);
		}
	}

	/// <summary>
	/// Only a successful load opens the panel.
	/// </summary>
	private void ResponseShopList(int resultCode)
	{
		if(IsOkToReceiveData)
		{
			EndQueryState();

			if( resultCode == RECEIVE_RESULT.RESULT_SUCCESS )
			{
				ShowPanel();
			}
			else
			{
				DebugUtil.Warning("Cannot load shop list");
			}
		}
	}

	/// <summary>
	/// The recommend group fills itself before the panel comes in.
	/// </summary>
	private void ShowPanel()
	{
		Activate();

		m_recommendGroup.ShowRecommendedItems();

		gameUIManager.activePanel = this;
		
		UIPanelManager.instance.BringIn(m_mainPanel);
		
		gameUIManager.SetInvisiblePanelForMenu(false, this);
	}

	private void OnCloseBtn()
	{
		DeactivateAfterTransition();

		gameUIManager.activePanel = null;

		UIPanelManager.instance.MoveBack();
		
		gameUIManager.SetInvisiblePanelForMenu(true, this);
	}
	#endregion
}
