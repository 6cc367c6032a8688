/*
 * Splits an array into pages of m_itemPerPage entries and rebuilds a UIScrollList for one page at
 * a time. RefreshPage clears the list, optionally adds a previous-page item, runs the pre-create
 * callback, hands the page's slice of data to the refresh callback (which builds rows through
 * CreateUserItem), runs the post-create callback and optionally adds a next-page item. The extra
 * navigation rows shift list positions, so GetRealIndex and GetUserIndex convert between data rows
 * and list rows. Navigation items call back into this component by method name.
 */
using UnityEngine;
using System;

public class PagedScrollList : MonoBehaviour {

	[SerializeField] UIScrollList m_scrollList;
	[SerializeField] int m_itemPerPage;
	[SerializeField] string m_prevPageItemPath = string.Empty;
	[SerializeField] string m_nextPageItemPath = string.Empty;
	private Array m_listData;
	private int m_currentPage;
	private int m_itemStartIndex;
	private int m_scrollTo = -1;
	private bool m_hasPrevButton;
	private bool m_hasNextButton;

	public int itemPerPage {
		get {
			return m_itemPerPage;
		}
	}

	public int maxPage {
		get {
			int maxPage = 0;
			if(m_listData != null) {
				// Integer division rounds up: 25 items at 10 per page gives (24/10)+1 = 3 pages.
				// An empty array gives (-1/10)+1 = 1.
				maxPage = ((m_listData.Length - 1) / m_itemPerPage) + 1;
			}
			return maxPage;
		}
	}

	public int currentPage {
		get {
			return m_currentPage;
		}
	}

	public int dataCount {
		get {
			if(m_listData == null) {
				return 0;
			}
			else {
				return m_listData.Length;
			}
		}
	}
	
	// Callback method setter
	public delegate void RefreshListCB(object[] datalist);
	/// <summary>
	/// Invoked by RefreshPage without a null check, so it must be set before any setup or refresh
	/// call.
	/// </summary>
	RefreshListCB	 m_refreshListCB;
	public void SetRefreshUserListCB(RefreshListCB callback) {
		m_refreshListCB		= callback;
	}

	public delegate void AfterRefreshCB();
	AfterRefreshCB m_afterRefreshCB;
	public void SetAfterRefreshCB(AfterRefreshCB callback) {
		m_afterRefreshCB = callback;
	}
	
	// Caution! if you use pre/post item create callback, 
	// Index of user list item & index param on RefreshUserItemCB method is incorrect!
	public delegate void ListItemCreateCB(UIScrollList scrollList);
	ListItemCreateCB m_firstItemCreateCB;
	public void SetPreListItemCreateCB(ListItemCreateCB callback) {
		m_firstItemCreateCB	= callback;
	}
	ListItemCreateCB m_lastItemCreateCB;
	public void SetPostListItemCreateCB(ListItemCreateCB callback) {
		m_lastItemCreateCB	= callback;
	}


	public void SetupWithData(Array listData) {
		SetupWithData(listData, 0, -1);
	}

	public void SetupWithData(Array listData, int page, int userIndex = -1) {
		m_listData = listData;
		m_currentPage = page;
		// userIndex is a row within the page; -1 means no scrolling after the refresh.
		m_scrollTo = userIndex;
		RefreshPage();
	}

	public void SetupWithDataAndShowDataAtIndex(Array listData, int dataIndex) {
		m_listData = listData;
		// For example dataIndex 23 with 10 per page opens page 2 and scrolls to row 3.
		CalcUserIndexFromDataIndex(dataIndex, out m_currentPage, out m_scrollTo);
		RefreshPage();
	}
	
	bool m_listRefreshStage = false;
	
	public UIListItemContainer CreateUserItem(GameObject prefab) {
		// Only valid while RefreshPage is inside its callback phase, where rows land between the
		// navigation items.
		if(m_listRefreshStage == false) {
			DebugUtil.Error("you must call this method within User Item Refresh callback");
			return null;
		}
		UIListItemContainer container = (UIListItemContainer)m_scrollList.CreateItem(prefab);
		return container;
	}
	
	void CreatePrevPageItem() {
		CreateSpecialItem(m_prevPageItemPath, "OnPrevPageBtn");
		m_hasPrevButton	= true;
	}
	
	void CreateNextPageItem() {
		CreateSpecialItem(m_nextPageItemPath, "OnNextPageBtn");
		m_hasNextButton	= true;
	}
	
	void CreateSpecialItem(string path, string method) {
		GameObject itemPrefab = FileSystemUtil.Load(path) as GameObject;
		UIListItemContainer itemContainer = m_scrollList.CreateItem(itemPrefab) as UIListItemContainer;
		UIButton itemButton = itemContainer.GetComponentInChildren<UIButton>();
		// The button invokes the method by its string name, so renaming OnPrevPageBtn or
		// OnNextPageBtn breaks these items.
		itemButton.scriptWithMethodToInvoke = this;
		itemButton.methodToInvoke = method;
	}

	public void ClearList()
	{
		m_scrollList.ClearList(true);

		m_hasNextButton	= false;
		m_hasPrevButton	= false;
	}
	
	public void RefreshPage() {
		ClearList();
		m_itemStartIndex	= m_currentPage * m_itemPerPage;
		bool hasPrevPage = false;
		bool hasNextPage = false;
		if(m_currentPage > 0) {
			hasPrevPage	= true;
		}
		if(m_currentPage < (maxPage-1)) {
			hasNextPage	= true;
		}
		
		m_listRefreshStage = true;
		
		// Clipping is off while the batch is built and turned back on before EndBatch.
		m_scrollList.clipContents	= false;
		m_scrollList.BeginBatch();
		
		if(hasPrevPage)
			CreatePrevPageItem();
		
		if(m_firstItemCreateCB != null)
			m_firstItemCreateCB(m_scrollList);
		
		// On the last page this is the remainder: with 25 items, page 2 starts at 20 and holds
		// min(10, 5) = 5 rows.
		int itemCount = Mathf.Min(m_itemPerPage, dataCount - m_itemStartIndex);
		object[] dataList = new object[itemCount];
		for(int i = 0; i < itemCount; i++) {
			dataList[i] = m_listData.GetValue(i + m_itemStartIndex);
		}
		m_refreshListCB(dataList);
		
		if(m_lastItemCreateCB != null)
			m_lastItemCreateCB(m_scrollList);
		
		if(hasNextPage)
			CreateNextPageItem();
		
		m_listRefreshStage = false;
		m_scrollList.clipContents	= true;
		m_scrollList.EndBatch();
		
		// Scrolling happens after EndBatch, once the rows exist, and the target is cleared so
		// later refreshes do not scroll again.
		if(m_scrollTo != -1) {
			int indexForScrollTo = GetRealIndex(m_scrollTo);
			m_scrollTo = -1;
			m_scrollList.ScrollToItem(indexForScrollTo, 0.5f);
		}

		if(m_afterRefreshCB != null)
			m_afterRefreshCB();
	}

	public int GetRealIndex(int userItemIndex) {
		// The previous-page item is row 0 when present, so user rows start at 1.
		int realItemIndex = userItemIndex;
		if(m_hasPrevButton) {
			realItemIndex++;
		}
		return realItemIndex;
	}

	public int GetUserIndex(int realItemIndex) {
		int userItemIndex = realItemIndex;
		if(m_hasPrevButton) {
			userItemIndex--;
		}
		// The next-page item, the last list item, and any index beyond it give -1.
		if(m_hasNextButton && realItemIndex >= m_scrollList.Count - 1) {
			userItemIndex = -1;
		}
		return userItemIndex;
	}

	public void CalcUserIndexFromDataIndex(int dataIndex, out int page, out int userIndex) {
		page = dataIndex / m_itemPerPage;
		userIndex = dataIndex % m_itemPerPage;
	}

	public void JumpToPage(int pagenum)
	{
		// Accepted pages run from 0 to maxPage - 1; anything else logs an error and leaves the
		// list unchanged.
		if(pagenum < 0 || pagenum >= maxPage) {
			DebugUtil.Error("wrong page num  : " + pagenum);
			return;
		}

		m_currentPage = pagenum;
		RefreshPage();
		
	}

	void OnPrevPageBtn()
	{
		if(m_currentPage>0)
		{
			m_currentPage--;
			RefreshPage();
		}
		

	}
	
	void OnNextPageBtn()
	{
		if(m_currentPage<maxPage-1)
		{
			m_currentPage++;
			RefreshPage();
		}
		
	}
	

}
