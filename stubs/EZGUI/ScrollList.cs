// Stand-in for the sprite UI plug-in (EZ GUI style): the scroll list and its list items.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvokeOnSelect = "";
	/// <summary>
	/// clipContents and viewableArea are never read in this stub, so items are not clipped to the
	/// view. EZ GUI clips them when clipContents is set.
	/// </summary>
	public bool clipContents = true;
	public bool scrollLock;
	public Vector2 viewableArea;
	public float itemSpacing;
	readonly List<IUIListObject> m_items = new List<IUIListObject>();
	IUIListObject m_selected;
	float m_scrollPos;
	int m_batch;

	public int Count { get { return m_items.Count; } }

	public IUIListObject SelectedItem
	{
		get { return m_selected; }
		set
		{
			if (m_selected != null && m_selected != value) m_selected.selected = false;
			m_selected = value;
			if (value != null) value.selected = true;
		}
	}

	// 0 = top, 1 = bottom
	public float ScrollPosition
	{
		get { return m_scrollPos; }
		set { ScrollListTo(value); }
	}

	public void ScrollListTo(float pos) { m_scrollPos = Mathf.Clamp01(pos); }

	public void ScrollToItem(int index, float scrollTime)
	{
		// scrollTime is ignored in this stub and the position jumps at once. EZ GUI scrolls to the
		// item over that time.
		ScrollListTo(m_items.Count > 1 ? (float)Mathf.Clamp(index, 0, m_items.Count - 1) / (m_items.Count - 1) : 0f);
	}

	public IUIListObject GetItem(int index)
	{
		return index >= 0 && index < m_items.Count ? m_items[index] : null;
	}

	// instantiates the prefab as the list's last item
	public UIListItemContainer CreateItem(GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.SetActive(true);
		UIListItemContainer item = go.GetComponent<UIListItemContainer>();
		if (item == null) item = go.AddComponent<UIListItemContainer>();
		AddItem(item);
		return item;
	}

	// the same, with the item's text set
	public UIListItemContainer CreateItem(GameObject prefab, string text)
	{
		UIListItemContainer item = CreateItem(prefab);
		item.Text = text;
		return item;
	}

	public void AddItem(IUIListObject item) { InsertItem(item, m_items.Count); }

	public void InsertItem(IUIListObject item, int position)
	{
		item.transform.parent = transform;
		m_items.Insert(Mathf.Clamp(position, 0, m_items.Count), item);
		PositionItems();
	}

	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= m_items.Count) return;
		IUIListObject item = m_items[index];
		m_items.RemoveAt(index);
		if (m_selected == item) m_selected = null;
		if (destroy) Object.Destroy(item.gameObject);
		else item.transform.parent = null;
		PositionItems();
	}

	public void RemoveItem(IUIListObject item, bool destroy) { RemoveItem(m_items.IndexOf(item), destroy); }

	public void ClearList(bool destroy)
	{
		BeginBatch();
		while (m_items.Count > 0) RemoveItem(m_items.Count - 1, destroy);
		EndBatch();
		m_scrollPos = 0f;
	}

	public void SetSelectedItem(int index) { SelectedItem = GetItem(index); }

	public void BeginBatch() { m_batch++; }

	public void EndBatch()
	{
		if (m_batch > 0) m_batch--;
		PositionItems();
	}

	// lays the items out top to bottom, each below the one before by its height (its controls' span, a unit at least) and itemSpacing
	public void PositionItems()
	{
		if (m_batch > 0) return;
		float y = 0f;
		for (int i = 0; i < m_items.Count; i++)
			if (m_items[i] != null && m_items[i].transform != null)
			{
				m_items[i].transform.localPosition = new Vector3(0f, y, 0f);
				float top = float.MinValue, bottom = float.MaxValue;
				foreach (Collider c in m_items[i].transform.GetComponentsInChildren<Collider>(true))
				{
					top = Mathf.Max(top, c.bounds.max.y);
					bottom = Mathf.Min(bottom, c.bounds.min.y);
				}
				y -= Mathf.Max(1f, top - bottom) + itemSpacing;
			}
	}

	public void RepositionItems() { PositionItems(); }

	public void SetupCameraAndSizes() { PositionItems(); }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public bool m_useSelect;
	public bool selected { get; set; }
	object m_data;
	SpriteText m_spriteText;

	public object Data { get { return m_data; } set { m_data = value; } }

	public SpriteText spriteText
	{
		get
		{
			if (m_spriteText == null) m_spriteText = GetComponentInChildren<SpriteText>();
			return m_spriteText;
		}
	}

	public string Text
	{
		get { return spriteText != null ? spriteText.Text : ""; }
		set { if (spriteText != null) spriteText.Text = value; }
	}

	public void UpdateCamera() { }

	// stand-in entry point: a tap on the item selects it in its list, which calls its methodToInvokeOnSelect
	public void Press()
	{
		UIScrollList list = transform.parent != null ? transform.parent.GetComponent<UIScrollList>() : null;
		if (list == null || !gameObject.activeInHierarchy) return;
		list.SelectedItem = this;
		if (list.scriptWithMethodToInvoke != null && list.methodToInvokeOnSelect != "") list.scriptWithMethodToInvoke.SendMessage(list.methodToInvokeOnSelect);
	}
}
