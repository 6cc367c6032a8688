/*
 * Shows a tooltip panel for an item or a skill. The two item Popup overloads record the style,
 * item code and table row, then ask ItemTextBaker for text. Popup_Common then shows the big icon
 * and, when the item has a base item, that item's icon as well. The text arrives later through
 * OnTextBakingComplete, which fills the labels and only then runs SetBaseItemView to decide which
 * optional groups show. PopupSkill follows a similar path with SkillTextBaker and hides both
 * optional groups. Popup_Common and PopupSkill return early while the charge panel is active.
 */
using UnityEngine;
public class GlobalItemToolTipController : BasePanelController {
	#region Data
	/// <summary>
	/// Evolution enables the base-item and no-evolution views in SetBaseItemView; Skill is set only
	/// by PopupSkill.
	/// </summary>
	public enum Style
	{
		Basic,
		Evolution,
		Skill,
	}

	[SerializeField] UIStateToggleBtn m_titleItemName;
	[SerializeField] SimpleSprite m_bigIcon;
	[SerializeField] SpriteText m_description;
	[SerializeField] SpriteText m_description2;
	[SerializeField] SpriteText m_jobLimitText;
	[SerializeField] SpriteText m_char_lv_Limit_Text;
	[SerializeField] ItemEnchantLevelIcon m_enchantLevel;

	[SerializeField] GameObject m_baseItemViewGroup;
	[SerializeField] SimpleSprite m_baseItemIcon;
	[SerializeField] SpriteText m_baseItemName;
	[SerializeField] SpriteText m_noEvolItemDesc;


	ItemInfoTbl m_infoTbl;

	ClientItemData m_itemData;
	ItemTableData m_tableData;
	int m_itemCode = 0;
	int m_baseItemCode = 0;

	/// <summary>
	/// The bakers and table references below are created or fetched on first use and then kept.
	/// </summary>
	ItemTextBaker m_itemTextBaker = null;
	protected ItemTextBaker ItemTextBaker
	{
		get
		{
			if (m_itemTextBaker == null)
				m_itemTextBaker = new ItemTextBaker();
			return m_itemTextBaker;
		}
	}

	SkillTextBaker m_skillTextBaker = null;
	protected SkillTextBaker SkillTextBaker
	{
		get
		{
			if (m_skillTextBaker == null)
				m_skillTextBaker = new SkillTextBaker();
			return m_skillTextBaker;
		}
	}

	ItemInfoTbl infoTbl
	{
		get
		{
			if (m_infoTbl == null)
			{
				m_infoTbl = DefaultDBAccessor.Instance.ItemInfoTable;
			}
			return m_infoTbl;
		}
	}

	ItemTableXmlLoader m_itemTbl;
	ItemTableXmlLoader ItemTbl
	{
		get
		{
			if(m_itemTbl == null)
			{
				m_itemTbl = SystemManager.Instance.itemTbl;
			}
			return m_itemTbl;
		}
	}

	SkillListXmlLoader m_skillTable;
	protected SkillListXmlLoader SkillTable
	{
		get
		{
			if (m_skillTable == null)
			{
				m_skillTable = SystemManager.Instance.SkillList;
			}
			return m_skillTable;
		}
	}

	Skill_IconTableXmlLoader m_skill_iconTable;
	protected Skill_IconTableXmlLoader sIconTable
	{
		get
		{
			if (m_skill_iconTable == null)
			{
				m_skill_iconTable = SystemManager.Instance.Skill_IconList;
			}
			return m_skill_iconTable;
		}
	}
	#endregion Data

	bool m_closed = true;
	/// <summary>
	/// OnEndTransition deactivates the panel only while this is false; the popup methods set it and
	/// Close clears it before dismissing.
	/// </summary>
	bool m_doNotDeactive = false;

	Style m_style;

	#region Auth Korea
	void Awake()
	{
		ServiceTypeManager serviceTypeManager = SystemManager.Instance.serviceMgr;
		// [z.AuthKorea] special code for IxtaNo
		if(serviceTypeManager.currentService == ServiceType.IxtaNo)
		{
			// Shifts the level-limit label 10 units right, for the IxtaNo service only.
			m_char_lv_Limit_Text.transform.localPosition += new Vector3(10f, 0, 0);
		}


	}
	#endregion Auth Korea



	public void Popup(ClientItemData itemData, Style style = Style.Basic)
	{
		m_style = style;

		m_itemData = itemData;
		m_itemCode = itemData.code;
		// Must be set before Popup_Common, which builds the icon path from it, and before the text
		// callback, whose SetBaseItemView reads it.
		m_tableData = ItemTbl.GetItem((uint)m_itemCode);

		ItemTextBaker.RequestText_FromData(m_itemData, OnTextBakingComplete);

		Popup_Common(m_itemCode);
	}

	public void Popup(int itemCode, Style style = Style.Basic)
	{
		m_style = style;

		// With no item data, the enchant level shown later is 0.
		m_itemData = null;
		m_itemCode = itemCode;
		m_tableData = ItemTbl.GetItem((uint)m_itemCode);

		ItemTextBaker.RequestText_Code(itemCode , OnTextBakingComplete);

		Popup_Common(itemCode);
	}
	
	public void PopupSkill(int skillCode, int skillLevel)
	{
		// charLevel and reqLevel are both passed as 0.
		PopupSkill(skillCode, skillLevel, 0, 0);
	}

	public void PopupSkill(int skillCode, int skillLevel, int charLevel, int reqLevel)
	{
		if (GlobalUIManager.instance.ChargePanel.PanelActivated)
			return;

		m_style = Style.Skill;

		Skill_Info skillInfo = SkillTable.GetSkillDataInfo(skillCode);
		Skill_IconPathData iconPaths = sIconTable.GetIconPathData(skillInfo.m_icon);

		Activate();

		// A level of 0 or below uses the deactivated icon path.
		string iconPath = skillLevel > 0 ? iconPaths.m_normalPath : iconPaths.m_deactivePath;
		LoadIcon(iconPath, m_bigIcon);
		SkillTextBaker.RequestText(skillCode, skillLevel, charLevel, reqLevel, OnTextBakingComplete);

		m_closed = false;
		m_doNotDeactive = true;

		m_mainPanel.BringIn();
	}
	
	void Popup_Common(int itemCode)
	{
		if (GlobalUIManager.instance.ChargePanel.PanelActivated)
			return;
		
		Activate();

		// Example: an m_iconDataPath of Sword01 gives bigItemIconPath + Sword01_l; LoadIcon adds
		// .png in package mode.
		string iconPath = FileSystemUtil.bigItemIconPath + m_tableData.m_iconDataPath + "_l";
		LoadIcon(iconPath, m_bigIcon);

		// The base item code is looked up here for the current item, because SetBaseItemView runs
		// only later, from the text callback.
		m_baseItemCode = (int)ItemTbl.GetBaseItemFromCode((uint)itemCode);
		// A base code of 0 means no base item, so no base icon is loaded.
		if(m_baseItemCode != 0)
		{
			string baseIconPath = ItemTbl.GetItem((uint)m_baseItemCode).m_iconDataPath;
			string baseItemIconPath = FileSystemUtil.bigItemIconPath + baseIconPath + "_l";
			LoadIcon(baseItemIconPath, m_baseItemIcon);
		}

		m_closed = false;
		m_doNotDeactive = true;

		m_mainPanel.BringIn();
	}

	void SetBaseItemView()
	{
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
		m_baseItemCode = (int)itemTbl.GetBaseItemFromCode((uint)m_itemCode);

		// The base-item group shows only for the Evolution style, a non-equipment item, and a
		// nonzero base code; every other case hides it.
		bool bEvolTab = (m_style == Style.Evolution);
		bool IsNotEquipItem = (m_tableData.m_equip_slot == cItemEquipStyle.ItemEquipStyle.none);
		bool ShowBaseItemCase = IsNotEquipItem && bEvolTab;

		bool bNotBaseItem = (m_baseItemCode == 0);
		bool isNotEvolResItem = (itemTbl.GetItem((uint)m_itemCode).m_evolResultItem == 0);

		if (bNotBaseItem || !ShowBaseItemCase)
		{ 
			SystemUtil.SetLayerRecursively(m_baseItemViewGroup, TagLayerID.Invisible);
		}
		else
		{
			SystemUtil.SetLayerRecursively(m_baseItemViewGroup, TagLayerID.UI);
			// The base item's name arrives in OnBaseItemTextBakingComplete; the baker already
			// exists because the item popups created it.
			m_itemTextBaker.RequestText_Code(m_baseItemCode, OnBaseItemTextBakingComplete);
		}

		// Example: Evolution style with an equipment item whose row has m_evolResultItem 0 shows
		// the no-evolution text; a non-equipment item or any other style hides it.
		bool isShowNoEvolItemDesc = bEvolTab && !IsNotEquipItem && isNotEvolResItem;

		SystemUtil.SetLayerRecursively(m_noEvolItemDesc , isShowNoEvolItemDesc ? TagLayerID.UI : TagLayerID.Invisible);
	}

	#region API

	public void Close( bool immediate = false )
	{
		// immediate forces the close even when already closed; a normal close while closed does
		// nothing.
		if ( m_closed == false || immediate == true )
		{
			m_closed = true;
			m_doNotDeactive = false;
			if ( immediate == true )
			{
				DebugUtil.Log("Force close");
				Deactivate();
				// Deactivates at once and moves the panel up 1000 units instead of running the
				// dismiss transition.
				m_mainPanel.transform.Translate(Vector3.up*1000f);
			}
			else
			{
				m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
				m_mainPanel.Dismiss();
			}
		}
	}
	#endregion

	#region Events

	public void OnTextBakingComplete(ItemTextBaker.Result result)
	{
		m_titleItemName.Text = result.name;
		m_titleItemName.spriteText.Color = result.nameColor;
		m_description.Text = result.detailedDesc;
		m_description2.Text = result.detailedDesc2;
		m_jobLimitText.Text = result.jobLimit;
		m_char_lv_Limit_Text.Text = result.charLevelLimit;

		// Only the ClientItemData overload supplies an enchant level; code-only popups show 0.
		int enchantLevel = (m_itemData != null) ? m_itemData.level : 0;
		m_enchantLevel.EnchantLevel = enchantLevel;

		SetBaseItemView();
	}

	public void OnBaseItemTextBakingComplete(ItemTextBaker.Result result)
	{
		m_baseItemName.Text = result.name;
	}

	public void OnTextBakingComplete(SkillTextBaker.Result result)
	{
		m_titleItemName.Text = result.name;
		m_titleItemName.spriteText.Color = result.nameColor;
		m_description.Text = result.descDetail;
		m_description2.Text = result.descDetail2;
		m_jobLimitText.Text = result.charClass;
		m_char_lv_Limit_Text.Text = result.reqLevel;

		m_enchantLevel.EnchantLevel = 0;

		// Hides groups that an earlier item tooltip may have left visible.
		SystemUtil.SetLayerRecursively(m_baseItemViewGroup, TagLayerID.Invisible);
		SystemUtil.SetLayerRecursively(m_noEvolItemDesc, TagLayerID.Invisible);
	}

	void OnCloseBtn()
	{
		Close();
	}
	#endregion

	#region Private
	void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		if ( m_doNotDeactive == false )
		{
			Deactivate();
		}
	}
	public void LoadIcon(string iconDataPath, SimpleSprite iconBase )
	{
		FileSystemUtil fileSys = FileSystemUtil.Instance;
		string resourcePath = iconDataPath;
		// Any dot counts as an extension, e.g. Icons/a.b_l, so .png is then not appended.
		bool isExistExt = iconDataPath.Split('.').Length > 1;

		BundleLoadSystem bundleLoadSys = SystemManager.Instance.bundleLoadSystem;
		// Package mode loads from the bundle under an Assets/Resources/ prefix; otherwise the path
		// is loaded as given, and LoadBigIconCB receives the target sprite as its state.
		if (bundleLoadSys.packageMode)
		{	
			if (isExistExt == false)
				resourcePath += ".png";

			// Each load keeps its own target sprite, so two loads in a row (item and base item)
			// land on their own sprites.
			bundleLoadSys.LoadIconData("Assets/Resources/" + resourcePath, loaded => iconBase.SetTexture(loaded as Texture2D));
		}
		else
		{
			fileSys.CoInstanceLoadTexture(resourcePath, LoadBigIconCB, iconBase/* desti texture */, true);
		}
	}

	public void LoadBigIconCB(Texture returnTexture , object loadval )
	{
		// loadval is the SimpleSprite that LoadIcon passed as the load state.
		SimpleSprite getBigIcon = loadval as SimpleSprite;
		getBigIcon.SetTexture(returnTexture as Texture2D);		
	}
	#endregion
}
