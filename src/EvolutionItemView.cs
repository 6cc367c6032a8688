/*
 * Shows one item slot for the evolution screen. A real item, or just an item code wrapped in a
 * temporary ClientItemData, goes through PutItem_Normal, which starts an asynchronous name or text
 * request and an asynchronous big-icon load; their callbacks fill in the name, description, grade
 * and texture when they arrive. Codes missing from the item table go to PutItem_NonInvenItem
 * instead. Apart from the before-level-up text callback, every callback does nothing once m_item
 * is null, so results that arrive after MakeEmpty or RetrieveItem are dropped. TextLoaded turns
 * true only when the last text step for the current item has finished.
 */
using UnityEngine;
using System;

public class EvolutionItemView : MonoBehaviour
{
	[SerializeField]	UIStateToggleBtn 	m_anvilImage;
	[SerializeField]	SimpleSprite				m_itemImage;
	[SerializeField]	SpriteText			m_itemName;
	[SerializeField]	bool								m_advancedView;
	[SerializeField]	SpriteText			m_itemDesc;
	[SerializeField]	ItemEnchantLevelIcon m_enLevel;
	[SerializeField]	bool								m_showDescriptionOnlyForEquip = true;
	[SerializeField]	bool								m_shoInfowLvUpBefore;
	[SerializeField]	SpriteText			m_itemDescBeforeLvUp;

	/// <summary>
	/// Null for items placed by code, because those are temporary copies rather than the caller's
	/// item.
	/// </summary>
	public ClientItemData		ItemData		{	get { return m_realItem ? m_item : null;	}	}
	public int							ItemCode		{	get { return m_item != null ? m_item.code : -1; }	}
	public bool						HasItem			{	get { return m_realItem && m_item != null;	}	}
	public string	LoadedItemName	{	get { return m_itemName.text;	}	}

	public string	LoadedItemGrade	{	get { return m_itemGrade; }	}
	public bool	TextLoaded	{	get { return m_textLoaded; }	}

	private string	m_itemGrade = string.Empty;
	private ClientItemData		m_item;
	private bool				m_realItem;
	private bool				m_showDesc;
	private bool				m_textLoaded = false;

	/// <summary>
	/// Created in Start only when m_advancedView is set, so an advanced-view PutItem needs Start to
	/// have run first.
	/// </summary>
	private ItemTextBaker	m_textBaker;

	// Use this for initialization
	void Start ()
	{
		if(m_advancedView)
		{
			m_textBaker	=	new ItemTextBaker();
		}
	}

	/// <summary>
	/// Shows the anvil placeholder, hides the item image and clears the name, item and enchant
	/// level. m_realItem is left as it is, but ItemData and HasItem still report nothing because
	/// m_item is null.
	/// </summary>
	public void MakeEmpty()
	{
		if(m_anvilImage != null)
		{
			m_anvilImage.renderer.enabled	= true;
		}
		m_itemImage.renderer.enabled	=	false;
		m_itemName.Text					=	string.Empty;
		m_item							=	null;
		if(m_enLevel != null)	m_enLevel.EnchantLevel = 0;

		m_textLoaded	=	false;
	}

	public void PutItem( ClientItemData item )
	{
		m_realItem		=	true;

		PutItem_Normal(item);
	}

	public void PutItem(int itemCode, int enchantLevel = 0, bool evolLocked = false)
	{
		m_realItem	=	false;

		var temp_item = new ClientItemData();

		temp_item.code = itemCode;
		temp_item.level = enchantLevel;
		// An evolution lock is carried as vested 2; otherwise vested is 0.
		temp_item.vested = evolLocked ? 2 : 0;

		PutItem_Normal(temp_item);
	}

	/// <summary>
	/// Resetting m_textLoaded makes callers that poll TextLoaded wait for this item's text rather
	/// than the previous one's.
	/// </summary>
	private void PutItem_Normal( ClientItemData item )
	{
		// 초기화
		m_textLoaded	=	false;

		// 아이템 셋팅
		m_item = item;
		//------------------------------------------------------------
		ItemTableXmlLoader itemTbl		=	SystemManager.Instance.itemTbl;
		if (itemTbl.isValidItemCode((uint)m_item.code) == false) { PutItem_NonInvenItem(item); return; }

		ItemTableData	itemData	=	itemTbl.GetItem((uint)m_item.code);
		//------------------------------------------------------------
		if(m_advancedView)
		{
			// 방어구류
			switch(itemData.m_equip_slot)
			{
				// Arm and body slots always show a description; other slots show one only when
				// m_showDescriptionOnlyForEquip is off.
				case cItemEquipStyle.ItemEquipStyle.arm:
				case cItemEquipStyle.ItemEquipStyle.body:
					m_showDesc	=	true;
					break;

				default:
					m_showDesc	=	!m_showDescriptionOnlyForEquip;
					break;
			}

			// With the before-level-up view, the text is baked from the full item data; otherwise
			// it is baked from the code alone.
			if(m_shoInfowLvUpBefore)
			{
				m_textBaker.RequestText_FromData(item, OnItemTextLoaded);
			}else{
				m_textBaker.RequestText_Code(item.code, OnItemTextLoaded);
			}

		}else{
			// 아이템 정보 테이블에서 아이템 이름만 가져온다
			ItemInfoTbl itemInfoTbl		=	DefaultDBAccessor.Instance.ItemInfoTable;
			
			string q	=	string.Format("SELECT * FROM {0} WHERE code = {1}", itemInfoTbl.TableName, m_item.code);

			// The callback is set on the shared table object just before the query, so the
			// single-row result is routed to this view.
			itemInfoTbl.m_selectCB		=	OnItemNameLoaded;
			DefaultDBAccessor.Instance.BasicQuery(q, itemInfoTbl, 1);
		}


		if(m_enLevel != null)	m_enLevel.EnchantLevel = m_item.level;

		UpdateLockedStateView(item.IsEvolLocked);

		FileSystemUtil fileSystemUtil = FileSystemUtil.Instance;
		
		// big icon 이름을 구해서 load.
		string itemIconPath	= FileSystemUtil.bigItemIconPath + itemData.m_iconDataPath + "_l";

		BundleLoadSystem bundleLoadSystem	= SystemManager.Instance.bundleLoadSystem;
		// In package mode the big icon path gets a PNG extension and the Assets/Resources/ prefix
		// and is loaded as bundle data. Otherwise it is loaded as a texture by path. Both routes
		// end in a callback that sets the image and hides the anvil.
		if(bundleLoadSystem.packageMode)
		{
			FileSystemUtil.AttachPNGExtension(ref itemIconPath);

			bundleLoadSystem.LoadIconData("Assets/Resources/" + itemIconPath, OnIconTextureLoadEnd);
		}
		else
		{
			fileSystemUtil.CoInstanceLoadTexture(itemIconPath, OnLoadIcon, null);
		}
	}

	public void OnIconTextureLoadEnd(UnityEngine.Object obj)
	{
		Texture	tex	= obj as Texture;

		if(m_item != null)
		{
			Renderer	render	=	m_itemImage.renderer;

			m_itemImage.SetTexture(tex as Texture2D);
			render.enabled = true;

			if(m_anvilImage != null)
			{
				m_anvilImage.renderer.enabled = false;
			}
		}
	}

	/// <summary>
	/// Only code 999999 is handled. It uses a fixed string-table row as a format string whose {0}
	/// is filled from item.nps, plus a fixed reward texture. Any other code logs an error and
	/// carries on with an empty name and icon path.
	/// </summary>
	void PutItem_NonInvenItem( ClientItemData item )
	{
		ui_stringTbl stringTbl		=	DefaultDBAccessor.Instance.UIStringTable;


		string itemName			=	string.Empty;
		string itemIconPath		=	string.Empty;

		switch(item.code)
		{
			case 999999:
				itemName		=	stringTbl.GetPreloadedRow(4302).text;
				itemIconPath	=	"Textures/UI/IMG/DailyReward/reward_coinpile";
				break;

			default:
				DebugUtil.Error("unidentified item code : " + item.code);
				break;
		}

		m_itemName.Text			= string.Format(itemName , item.nps);
		m_itemName.Color		= Color.white;
		m_itemDesc.Text			= string.Empty;

		if(m_enLevel != null) m_enLevel.EnchantLevel = 0;


		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		if (bundleLoadSystem.packageMode)
		{
			FileSystemUtil.AttachPNGExtension(ref itemIconPath);
			bundleLoadSystem.LoadIconData("Assets/Resources/" + itemIconPath, OnIconTextureLoadEnd);
		}else{
			FileSystemUtil fileSystemUtil	= FileSystemUtil.Instance;
			fileSystemUtil.CoInstanceLoadTexture(itemIconPath, OnLoadIcon, null);
		}
	}

	public void UpdateLockedStateView(bool locked)
	{
		m_itemImage.Color = locked ? EvolutionPanel.c_iconTintcolor_locked : EvolutionPanel.c_iconTintColor_normal;
	}

	private void OnItemNameLoaded(ItemTextInfo info)
	{
		if(m_item != null)
		{
			// 아이템 이름
			m_itemName.Text = info.name;
			m_itemGrade = string.Empty;

			m_textLoaded = true;
		}
	}

	private void OnItemTextLoaded(ItemTextBaker.Result info)
	{
		if(m_item != null)
		{
			// 아이템 이름
			m_itemName.Text = info.name;
			m_itemName.Color = info.nameColor;

			// 아이템 설명 - 장착 무기, 방어구 류만 적용.
			m_itemDesc.Text	= m_showDesc ? info.desc : string.Empty;

			m_itemGrade = info.grade;

			// For example, a level 3 item asks again for its level 2 text, and m_textLoaded waits
			// for that second answer. At level 0 the text is complete at once.
			if(m_shoInfowLvUpBefore && m_item.level > 0)
			{
				ClientItemData	moddedData	=	new ClientItemData();

				moddedData.code		= m_item.code;
				moddedData.level	= m_item.level - 1;

				m_textBaker.RequestText_FromData(moddedData, OnItemTextLoaded_BeforeLvUp);
			}else{
				m_textLoaded = true;
			}
		}
	}

	/// <summary>
	/// Fills only the before-level-up description, then marks the text as finished.
	/// </summary>
	private void OnItemTextLoaded_BeforeLvUp(ItemTextBaker.Result info)
	{
		// 아이템 설명
		m_itemDescBeforeLvUp.Text	=	info.desc;

		m_textLoaded	=	true;
	}

	// 아이템 아이콘 불러오기
	public void OnLoadIcon(Texture returnTexture, object loadval)
	{
		if(m_item != null)
		{
			Renderer	render	=	m_itemImage.renderer;

			m_itemImage.SetTexture(returnTexture as Texture2D);
			render.enabled = true;

			if(m_anvilImage != null)
			{
				m_anvilImage.renderer.enabled = false;
			}
		}
	}

	/// <summary>
	/// ItemData is read before clearing, so a placeholder placed by code returns null while a real
	/// item is handed back.
	/// </summary>
	public ClientItemData RetrieveItem()
	{
		ClientItemData	retVal	=	ItemData;

		m_item	=	null;

		MakeEmpty();

		return retVal;
	}

}
