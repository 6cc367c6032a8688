using UnityEngine;

/// <summary>
/// Table view/controller of each daily reward item.
/// </summary>
public class DailyEventRewardView : MonoBehaviour
{
	/// <summary>
	/// Callback delegate type to receive loaded text.
	/// </summary>
	/// <param name="text">Loaded text.</param>
	public delegate void TextCB(string text);

	/// <summary>
	/// Check states of this table about reward.
	/// </summary>
	public enum CheckState
	{
		AlreadyChecked = 0,
		NotChecked,
		JustChecked,
	}
	
	/// <summary>
	/// An external panel to control check icon states.
	/// </summary>
	[SerializeField] private UIPanel m_checkIconPanel = null;

	/// <summary>
	/// The parent Transform to put icon game objects.
	/// </summary>
	[SerializeField] private Transform m_itemIconParent = null;

	/// <summary>
	/// Z depth offset of the first icon and step between icons.
	/// </summary>
	[SerializeField] private float m_itemIconZOffset = -0.1f;
	[SerializeField] private float m_itemIconZStep = 0.05f;
	
	/// <summary>
	/// Area size of which covers the icons inside.
	/// </summary>
	[SerializeField] private float m_itemIconAreaSize = 10.0f;
	
	/// <summary>
	/// Generated item text object to be displayed at desc label.
	/// </summary>
	[SerializeField] private SpriteText m_itemDesc = null;
	
	/// <summary>
	/// Determine whether to generate item text or not.
	/// </summary>
	[SerializeField] private bool m_showItemText = false;
	
	/// <summary>
	/// Determine whether to hide icon if the daily reward is overriden or not.
	/// </summary>
	[SerializeField] private bool m_hideIconWhenOverriden = false;

	/// <summary>
	/// Processed String from received data.
	/// </summary>
	private string m_genDescText = string.Empty;
	public string LoadedString
	{
		get { return m_genDescText; }
	}

	/// <summary>
	/// Setup with DailyRewardData object.
	/// </summary>
	/// <param name="data">DailyRewardData instance.</param>
	public void ShowItem(DailyRewardData data)
	{
		m_data = data;
		// Icons are hidden only when both m_hideIconWhenOverriden is set and the reward list
		// reports an override; otherwise they always show.
		bool showIcon = !m_hideIconWhenOverriden || !SystemManager.Instance.dailyRewardList.dailyRewardOverriden;
		if(showIcon)
		{
			ShowItemIcons();
		}
		if(m_showItemText)
		{
			LoadItemNames(ShowItemDesc);
		}
	}

	/// <summary>
	/// The prefab's path, which contains PortraitLoader component on its root.
	/// </summary>
	private const string c_portraitLoaderClipPath = "Prefabs/UI/Common/PortraitLoaderClip";

	/// <summary>
	/// Set loaded data to table icons
	/// </summary>
	private void ShowItemIcons()
	{
		GameObject portraitLoaderClipPrefab = FileSystemUtil.Load(c_portraitLoaderClipPath) as GameObject;
		
		int itemCount = m_data.iconNames.Length;
	
		// Icons are spread along a diagonal across the area. With size 10 and 3 icons the step is
		// -2.5, so positions run 2.5, 0, -2.5 from a start of 5, never touching either edge.
		float initialLocalPos = m_itemIconAreaSize * 0.5f;
		float localPosStep = -m_itemIconAreaSize / (itemCount+1);
		
		float localPosZ = m_itemIconZOffset;
		
		for(int i = 0 ; i < itemCount ; i++)
		{
			GameObject clipObject = Instantiate(portraitLoaderClipPrefab) as GameObject;
			Transform clipTransform = clipObject.transform;
			clipTransform.parent = m_itemIconParent;
			
			// The step is applied before placing, so the first icon is already one step in from
			// the area edge.
			initialLocalPos += localPosStep;
			
			// X is mirrored from Y, placing icons from top-left toward bottom-right.
			clipTransform.localPosition = new Vector3(-initialLocalPos, initialLocalPos, localPosZ);

			// Each later icon moves further toward the camera so overlapping icons stack in order.
			localPosZ -= m_itemIconZStep;
			
			PortraitLoader portrait = clipObject.GetComponent<PortraitLoader>();
			
			string iconPath = "Textures/UI/IMG/DailyReward/" + m_data.iconNames[i];

			Debug.LogWarning("ShowItemIcons iconPath = "+iconPath);
			
			portrait.LoadFromResources(iconPath);
		}
		
		portraitLoaderClipPrefab = null;
	}
	
	/// <summary>
	/// Set text string to desc label.
	/// </summary>
	/// <param name="text">Text string to set.</param>
	private void ShowItemDesc(string text)
	{
		m_itemDesc.Text = text;
	}
	
	/// <summary>
	/// Receives the message from controller to change check icon's state.
	/// </summary>
	/// <param name="check">Check state</param>
	public void ShowCheck(CheckState check)
	{
		if(m_checkIconPanel == null)
		{
			DebugUtil.Warning("no m_checkIconPanel!", false);
			return;
		}
		
		UIPanelManager.SHOW_MODE showMode;
		switch(check)
		{
		case CheckState.AlreadyChecked:
			showMode = UIPanelManager.SHOW_MODE.BringInBack;
			break;
		case CheckState.JustChecked:
			showMode = UIPanelManager.SHOW_MODE.BringInForward;
			break;
		default:
			showMode = UIPanelManager.SHOW_MODE.DismissBack;
			break;
		}
		
		m_checkIconPanel.StartTransition(showMode);
	}

	private int m_curChainedItemCode = 0;
	private DailyRewardData m_data = null;
	private TextCB m_callback = null;
	
	private ItemInfoTbl m_itemInfoTbl = null;
	private ui_stringTbl m_stringTbl = null;
	
	/// <summary>
	/// Load all the item's names from DB, which are specified in m_data.
	/// </summary>
	/// <param name="callback">External callback delegate to receive loaded text.</param>
	public void LoadItemNames(TextCB callback)
	{
		m_itemInfoTbl = DefaultDBAccessor.Instance.ItemInfoTable;
		m_stringTbl = DefaultDBAccessor.Instance.UIStringTable;
		m_callback = callback; // e.g. ShowItemDesc

		// With no items the chain is skipped and the text is built at once, so the callback still
		// fires exactly once.
		if(m_data.items.Length > 0)
		{
			m_itemNameList = new System.Collections.Generic.Dictionary<int, string>();
			m_itemEnumerator = m_data.items.GetEnumerator();
			ItemNameLoadChain();
		}
		else
		{
			GenerateRewardText();
		}
	}
	
	/// <summary>
	/// Storage for all item name strings.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, string> m_itemNameList = null;
	
	/// <summary>
	/// Enumerator of all the items to loop through easily.
	/// </summary>
	private System.Collections.IEnumerator m_itemEnumerator = null;

	/// <summary>
	/// A method processes each item by feed next enumerator element as itemCode.
	/// </summary>
	/// <remarks>This method autonomously recalls during all the enumerator processed.</remarks>
	private void ItemNameLoadChain()
	{
		// The chain is sequential: the next query starts only after the previous name arrives, and
		// m_curChainedItemCode tells the callback which item it is for.
		if(m_itemEnumerator.MoveNext())
		{
			DailyRewardData.ItemQtyPair pair = (DailyRewardData.ItemQtyPair)m_itemEnumerator.Current;
			m_curChainedItemCode = pair.itemCode;
			m_itemInfoTbl.Query(m_curChainedItemCode, OnItemNameLoaded, 0);
		}
		else
		{
			GenerateRewardText();
		}
	}

	/// <summary>
	/// Callback when a item name loaded from Query.
	/// </summary>
	/// <param name="info">Loaded info. specifically ItemTextInfo.</param>
	private void OnItemNameLoaded(ItemTextInfo info)
	{
		// A duplicate item code overwrites its earlier name, so one entry serves every pair with
		// that code.
		m_itemNameList[m_curChainedItemCode] = info.name;
		
		// keeps chaining..
		ItemNameLoadChain();
	}

	/// <summary>
	/// Generates the final reward text from resulted item name strings.
	/// </summary>
	private void GenerateRewardText()
	{
		// Currency lines come first in a fixed order, then item lines, all joined by the partition
		// string.
		System.Collections.Generic.List<string> totalList = new System.Collections.Generic.List<string>();
	
		AddFormatStr(4302, m_data.leaf, totalList);
		AddFormatStr(4301, m_data.caramel, totalList);
		AddFormatStr(4303, m_data.stamina, totalList);
		AddFormatStr(4304, m_data.ticket, totalList);
		AddFormatStr(4306, m_data.arenaKey, totalList);

		string itemFormatStr = m_stringTbl.GetPreloadedRow(4403).text;
		foreach(DailyRewardData.ItemQtyPair pair in m_data.items)
		{
			string itemName = m_itemNameList[pair.itemCode] as string;
			string final;
			
			// A quantity of 1 shows just the name; larger quantities use the item format with the
			// count.
			if(pair.quantity > 1)
			{
				final = string.Format(itemFormatStr, itemName, pair.quantity);
			}
			else
			{
				final = itemName;
			}
			
			totalList.Add(final);
		}
		
		string partitionStr = m_stringTbl.GetPreloadedRow(4402).text;
		string finalTipText = string.Join(partitionStr, totalList.ToArray());
		
		m_genDescText = finalTipText;
		
		// The callback is cleared after use so a stale delegate is not kept.
		m_callback(finalTipText);
		m_callback = null;
	}

	/// <summary>
	/// Format the final reward string and add to a list
	/// </summary>
	/// <param name="strCode">String code.</param>
	/// <param name="value">Value receives from controller.</param>
	/// <param name="list">The list to add the processed text line to.</param>
	private void AddFormatStr(int strCode, int value, System.Collections.Generic.List<string> list)
	{
		// Zero or negative amounts add no line.
		if(value > 0)
		{
			string format = m_stringTbl.GetPreloadedRow(strCode).text;
			list.Add(string.Format(format, value));
		}
	}
}
