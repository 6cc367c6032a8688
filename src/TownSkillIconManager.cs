/*
 * Shows a 3-by-3 grid of the player's skills in town. Each slot has a level label and stores its
 * skill code and level in Data. Initialize collects one label per slot and resets the labels and
 * data. AttachSkillIcon fills a slot, and clearing the icons resets everything again. Touching a
 * slot with a positive skill code opens the skill tooltip.
 */
using UnityEngine;

/// <summary>
/// Town 대기방에서 플레이어가 소유한 액티브 스킬 강화 페이지에서 스킬 리스트를 나타내는 아이콘 매니저
/// </summary>
public class TownSkillIconManager : IconManager
{
	#region Constants
	const string c_levelPrefix = "Lv.";
	const string c_emptySkillIconPrefab = "Data/Common/Prefabs/UI/Icons/EmptySkillIcon";
	#endregion

	#region Fields
	[SerializeField]Color m_activeColor;
	[SerializeField]Color m_passiveColor;
	[SerializeField]Color m_unlearnedColor;

	SpriteText[] m_lvlTexts;
	#endregion

	protected override void Initialize()
	{
		base.Initialize();
		
		int slotCount = SlotCount;
		
		m_lvlTexts = new SpriteText[slotCount];
		for (int i=0; i<slotCount; ++i)
		{
			m_lvlTexts[i] = GetSlot(i).GetComponentInChildren<SpriteText>();
		}
		
		ResetLevelText();
		ResetSkillCode();
	}

	#region ResetLevelText
	void ResetLevelText()
	{
		string text = string.Format("{0}{1}", c_levelPrefix, 0);
		
		foreach (SpriteText lvlText in m_lvlTexts)
		{
			lvlText.Text = text;
			lvlText.Color = m_unlearnedColor;
		}
	}
	#endregion

	void ResetSkillCode()
	{
		int slotCount = SlotCount;
		for(int i=0; i<slotCount; ++i)
		{
			// Each slot gets a default SkillData with code 0, so OnIconTouch can unbox Data and
			// ignore the slot.
			GetSlot(i).Data = default(SkillData);
		}
	}

	#region AttachSkillIcon
	public void AttachSkillIcon(int index, int skillCode, string iconPath, int skillLv, bool isActive)
	{
		string fileName = c_emptySkillIconPrefab;


		 BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		 // In package mode, the prefab path is rewritten to its bundle path before loading.
		 if (bundleLoadSystem.packageMode)
		 {
			 FileSystemUtil.MakeBundlePath(ref fileName);
		 }

		 GameObject src = LoadIcon(fileName);
        
        GameObject newIcon = (GameObject)Instantiate(src);
        SkillIconLoader skillIconLoader = newIcon.GetComponent<SkillIconLoader>();
        // The loaded prefab is a template; SkillIconLoader swaps in the real image from iconPath.
        skillIconLoader.LoadAndChange(iconPath);

		GetSlot(index).SimpleAttachIcon(newIcon);

		SpriteText lvlText = m_lvlTexts[index];
		lvlText.Text = c_levelPrefix + skillLv;
		// Active skills use m_activeColor and others m_passiveColor. The unlearned colour comes
		// back only after a reset.
		lvlText.Color = isActive ? m_activeColor : m_passiveColor;
		
		GetSlot(index).Data = new SkillData(skillCode, skillLv);
		
		src = null;
    }
    #endregion

	protected override void OnAfterClearIconObj()
	{
		base.OnAfterClearIconObj();

		ResetLevelText();
		ResetSkillCode();
	}

	private void OnIconTouch(int row, int col)
	{
		// There are three columns per row, so row 3, column 2 gives index 7.
		int index = (row - 1) * 3 + (col - 1);
		SkillData data = (SkillData)GetSlot(index).Data;
		if(data.code > 0)
		{		
			GlobalUIManager.instance.ItemToolTipPanel.PopupSkill(data.code, data.level);
		}
	}
	#region Event Methods
	void OnIcon11()
	{
		OnIconTouch(1,1);
	}
	void OnIcon12()
	{
		OnIconTouch(1,2);
	}
	void OnIcon13()
	{
		OnIconTouch(1,3);
	}
	void OnIcon21()
	{
		OnIconTouch(2,1);
	}
	void OnIcon22()
	{
		OnIconTouch(2,2);
	}
	void OnIcon23()
	{
		OnIconTouch(2,3);
	}
	void OnIcon31()
	{
		OnIconTouch(3,1);
	}
	void OnIcon32()
	{
		OnIconTouch(3,2);
	}
	void OnIcon33()
	{
		OnIconTouch(3,3);
	}
	#endregion

	struct SkillData
	{
		public SkillData(int code, int level)
		{
			this.code = code;
			this.level = level;
		}
		public int code;
		public int level;
	}
}
