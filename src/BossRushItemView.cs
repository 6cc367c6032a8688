/*
 * Shows one boss rush reward item as an icon, a name, a level limit and a class limit, and opens
 * the item's tooltip when the icon is tapped. SetupData fills the row only when the item's job
 * limit is ALL or matches the player's job, and returns whether it did. The texts arrive later
 * through ItemTextBaker's OnBakeComplete callback. Clear empties the texts and the icon so the
 * view can be reused.
 */
using UnityEngine;

public class BossRushItemView : MonoBehaviour 
{
	// component ///////////////////////////
	[SerializeField]	private UIIconSlot	m_iconSlot;
	[SerializeField]	private SpriteText	m_name;
	[SerializeField]	private SpriteText	m_level;
	[SerializeField]	private SpriteText	m_class;
	
	// member //////////////////////////////
	private ItemTextBaker m_textBaker;
	private int m_itemCode;	
	
	// procedure ///////////////////////////
	private void Awake()
	{
		m_iconSlot.scriptWithMethodToInvoke = this;
		m_iconSlot.methodToInvoke = "OnInfo";
	}

	public bool SetupData(int itemCode)
	{
		SystemManager sysMgr = SystemManager.Instance;
		ItemTableXmlLoader itemTableXml = sysMgr.itemTbl;
		
		// Stays false, with nothing loaded, when the job limit rules the item out.
		bool isRewardValid = false;
		
        #region ### Sprite System
        if (m_textBaker == null)
        {
            m_textBaker = new ItemTextBaker();
            // Created once per view in simple mode and reused across SetupData calls.
            m_textBaker.simpleMode = true;
        }
        #endregion
                
		m_itemCode = itemCode;
		ItemTableData itemData = itemTableXml.GetItem((uint)itemCode);
		
		PC_JOB jobLimit = (PC_JOB)itemData.m_job_limit;
		PC_JOB playerJob = sysMgr.userInfo.user.Job;
		
		if(jobLimit == PC_JOB.ALL || jobLimit == playerJob)
		{
			DebugUtil.Log("BossRushItemView code : " + itemCode, false);

            m_textBaker.RequestText_Code(itemCode, OnBakeComplete);
						
			// setup item icon
			string iconPath = FileSystemUtil.itemIconPath;
			string img = itemData.m_iconDataPath;
			
			GameObject obj = null;
			
			#region ### AssetBundle Test Code ###
			BundleLoadSystem bundleLoadSys = SystemManager.Instance.bundleLoadSystem;
			
			string path = iconPath + img;
			
			obj = FileSystemUtil.Load(path) as GameObject;
			
			if(obj == null) DebugUtil.Error("BossRushItemView:LoadIcon error path = " + path, false);

			// In package mode, the material's shader is replaced by the shader that has the same
			// name in the running build.
			if(bundleLoadSys.packageMode && obj != null && obj.renderer && obj.renderer.sharedMaterial)
			{
				obj.renderer.sharedMaterial.shader = Shader.Find(obj.renderer.sharedMaterial.shader.name);
			}			
			#endregion			
			
			m_iconSlot.AttachIcon(obj);
			
			obj = null;
			
			isRewardValid = true;
		}
		
		return isRewardValid;
	}

	private void OnBakeComplete(ItemTextBaker.Result result)
	{
        //m_name
		m_name.Text = result.name;
        
        //m_level
        m_level.Text = result.charLevelLimit;
        
        //m_class
        m_class.Text = result.jobLimit;
        
        //color
        m_name.Color =  result.nameColor;
		// All three texts take the item's name color.
		m_level.Color = result.nameColor;
        m_class.Color = result.nameColor;
	}
	
	public void Clear()
	{
		m_name.Text = string.Empty;
		m_level.Text = string.Empty;
		m_class.Text = string.Empty;
		
		m_iconSlot.Clear();
	}
	
	public void OnInfo()
	{
		GlobalUIManager guiMan = GlobalUIManager.instance;
		
		// Ignored while any global panel is open.
		if(guiMan.AnyPanelIsOpen == false)
		{
			guiMan.ItemToolTipPanel.Popup(m_itemCode, GlobalItemToolTipController.Style.Basic);
		}
	}
}
