using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one evolution ingredient: its icon, a count in the chosen format, and a check mark that
/// turns on when enough are held.
/// </summary>
public class EvolutionIngredientView : MonoBehaviour
{
	private const string c_stateOn = "On";
	private const string c_stateOff= "Off";

	[SerializeField]	UIIconSlot	m_iconSlot;
	[SerializeField]	UIStateToggleBtn	m_checkIcon;
	[SerializeField]	SpriteText	m_countText;
	[SerializeField]	QuantityShowMode	m_quantityShowMode;
	[SerializeField]	bool	m_showQuantityCheck = true;

	enum QuantityShowMode
	{
		Both,
		Have,
		Needed,
	}

	int	m_itemCode = -1;
	bool	m_init;

	// Use this for initialization
	public void Start () {
		// MakeEmpty or SetData may run before Start, so the check icon is reset only if neither
		// has marked the view initialized.
		if (m_init == false)
		{
			m_checkIcon.SetToggleState(c_stateOff);
			m_init = true;
		}

		// The slot calls OnClick by name, so renaming that method breaks the tooltip.
		m_iconSlot.scriptWithMethodToInvoke = this;
		m_iconSlot.methodToInvoke = "OnClick";
	}

	public void MakeEmpty()
	{
		m_iconSlot.AutoDetach();
		m_checkIcon.SetToggleState(c_stateOff);
		m_countText.Text = string.Empty;

		// -1 marks an empty slot; OnClick shows no tooltip for it.
		m_itemCode = -1;
		m_init = true;
	}

	public void SetData( int itemCode, int qty, int qtyRequired)
	{
		// Clears the old icon and text first, so the slot never shows two icons.
		MakeEmpty();

		m_itemCode = itemCode;


		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;

		ItemTableData	itemData = itemTbl.GetItem((uint)m_itemCode);

		string	iconPath = FileSystemUtil.itemIconPath + itemData.m_iconDataPath;

		GameObject	icon = null;

		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		if(bundleLoadSystem.packageMode)
		{
			// 리소스 폴더 경로 제거
			iconPath = iconPath.Replace("Assets/Resources/", string.Empty);

			icon = FileSystemUtil.Load(iconPath) as GameObject;
		}
		else
		{
			icon = FileSystemUtil.Load(iconPath) as GameObject;
		}

		if(icon == null)
		{
			DebugUtil.Error("SetData error path = " + iconPath);
		}

		// 이 부분이 있는 이유..	패키지 방식에서 아이템 아이콘 build timeize 로 material assing 시 복잡한 checkin,out 시 material field에 에러가 발생하여  새로 assign 해줌
		if( bundleLoadSystem.packageMode && icon != null && icon.renderer && icon.renderer.sharedMaterial)
		{
			// Finding the shader again by name puts the loaded one back on the material; this runs
			// after the null log, and a missing icon skips this step.
			icon.renderer.sharedMaterial.shader = Shader.Find(icon.renderer.sharedMaterial.shader.name);
		}

		m_iconSlot.AttachIcon(icon);

		switch(m_quantityShowMode)
		{
			case QuantityShowMode.Both:
				m_countText.Text = string.Format("{0}/{1}", qty, qtyRequired);
				break;
			case QuantityShowMode.Have:
				m_countText.Text = qty.ToString();
				break;
			case QuantityShowMode.Needed:
				m_countText.Text = qtyRequired.ToString();
				break;
		}

		// The check stays off when the check is turned off or too few are held, e.g. 2 held of 3
		// needed gives Off and 3 of 3 gives On.
		string	state	= (m_showQuantityCheck == false || qty < qtyRequired) ? c_stateOff : c_stateOn;
		m_checkIcon.SetToggleState(state);
	}

	void OnClick()
	{
		if(m_itemCode != -1)
		{
			GlobalUIManager.instance.ItemToolTipPanel.Popup( m_itemCode, GlobalItemToolTipController.Style.Evolution );
		}
	}

	/// <summary>
	/// 뷰그룹을 받아서 촉매 아이콘들을 세팅한다.
	/// - ingredientDict : ingredient code, have count 로 구성됨
	/// </summary>
	public static bool SetIngredientsOnViewGroup(EvolutionIngredientView[] ingViews, int baseItemCode, Dictionary< int, int > ingredientDict)
	{
		// Fills the views in order from the base item's ingredient list, blanks any views left
		// over, and returns true only when every ingredient shown has enough.
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;

		ItemTableData itemData		=	itemTbl.GetItem((uint)baseItemCode);

		int	ingAvailableCount	=	itemData.m_ingredients.Length;
		int	ingViewCount		=	ingViews.Length;

		int ing_it = 0;

		bool prepared = true;

		// Ingredients beyond the number of views are neither shown nor checked, so they cannot
		// make the result false.
		for(; ing_it < ingAvailableCount && ing_it < ingViewCount; ++ing_it)
		{
			ItemTableData.Ingredient	ingInfo		=	itemData.m_ingredients[ing_it];
			int	itemCodeToCheck	=	(int)ingInfo.c;

			// The dictionary indexer throws when an ingredient code has no entry, so the caller
			// must add every ingredient code, even with a count of 0.
			int	currentCount	=	ingredientDict[itemCodeToCheck];

			ingViews[ing_it].SetData(itemCodeToCheck, currentCount, (int)ingInfo.n);

			if(currentCount < ingInfo.n)
			{
				prepared	=	false;
			}
		}

		for(; ing_it < ingViewCount; ++ing_it)
		{
			ingViews[ing_it].MakeEmpty();
		}

		return prepared;
	}
}
