/*
 * Shows one recommended shop item in the arena: its name, its price with a currency state, its
 * picture and an event marker. Before passing the ShopItemData to itemBuyClicked, it asks the user
 * to confirm. SetData fills the view and requests the localized name through ItemTextBaker. That
 * callback sets the name text and, for long names, turns on per-frame scrolling in Update.
 * OnInfoBtn and OnBuyBtn read the stored data, so they depend on SetData having received a
 * non-null item.
 */
using UnityEngine;

public class ArenaRecommendItemView : MonoBehaviour 
{
	//define//////////////////////////////////
	private const string	c_equipShotPathSuffix = "_pic.png";
	
	//type /////////////////////////////////////////
	public delegate void BuyCB(ShopItemData shopItem);
	
	//field ////////////////////////////////
	[SerializeField] private SpriteText			m_itemName;
    [SerializeField] private SpriteText         m_itemNameGlow;
    [SerializeField] private UIStateToggleBtn	m_cost;
	[SerializeField] private string             m_equipShotPath = "Textures/UI/IMG/Arena/RcmdItems/";
    [SerializeField] private PortraitLoader     m_picture;
    [SerializeField] private GameObject         m_eventUI;
    [SerializeField] private UIScrollList       m_ItemNameList;

    private ShopItemData     m_data;
    private ItemTextBaker   m_textBaker;

    /// <summary>
    /// The scrolling speed in units per second, and the x bound at which the name wraps around.
    /// </summary>
    private float m_moveText = 30.0f;    
    private float m_xPos = 100.0f;
    private bool m_scrollIName = false;

	//callback ////////////////////////////////
	public BuyCB itemBuyClicked;


    ///////////////////////////////////////////////////////
    //property //////////////////////////////////////
    private bool UILocked
    {
        get
        {
            return GlobalUIManager.instance.ItemToolTipPanel.PanelActivated;
        }
    }

    private void Update()
    {
        if (m_scrollIName == true)
            ScrollIName();
    }

    /// <summary>
    /// Moves the first list entry left by speed times frame time. Once it passes -m_xPos, it jumps
    /// to +m_xPos; with the defaults of 30 and 100, one full pass takes about 200/30 ≈ 6.7 seconds.
    /// The glow text copies the name's clip rectangle so both are clipped the same way.
    /// </summary>
    private void ScrollIName()
    {
        Vector3 _pos = m_ItemNameList.GetItem(0).transform.localPosition;
        _pos.x -= (m_moveText * Time.deltaTime);
        m_ItemNameList.GetItem(0).transform.localPosition = _pos;
        if (_pos.x < -(m_xPos))
        {
            _pos.x = m_xPos;
            m_ItemNameList.GetItem(0).transform.localPosition = _pos;
        }
        m_ItemNameList.GetItem(0).UpdateCamera();
        m_itemNameGlow.ClippingRect = m_itemName.ClippingRect;
    }

    public void SetData(ShopItemData data)
	{
        // A null item hides the view instead of clearing it.
        if(data == null)
        {
            this.gameObject.SetActive(false);            
        }
		else
		{
            this.gameObject.SetActive(true);            
            if(m_textBaker == null )
            {
                m_textBaker = new ItemTextBaker();
            }
            
			m_data = data;
			m_cost.Text = data.m_price.ToString();

            string costType = string.Empty;
            // Cash types 0, 1 and 2 select the Leaf, Caramel or Portal state. Any other value
            // passes an empty state name.
            switch (m_data.m_cashType)
            {
                case 0: costType = "Leaf"; break;
                case 1: costType = "Caramel"; break;
                case 2: costType = "Portal"; break;
            }
            m_cost.SetToggleState(costType);
            
            ItemTableXmlLoader table = SystemManager.Instance.itemTbl;
            ItemTableData itemData = table.GetItem(data.m_item_code);
            string imgName = itemData.m_iconDataPath;

			// The picture path is the folder, plus the item table's icon name, plus the _pic.png
			// suffix.
			m_picture.LoadFromResources(m_equipShotPath + imgName + c_equipShotPathSuffix);
            
            m_textBaker.RequestText_Code((int)data.m_item_code, OnRecvItemName);

            this.SetEventUI();
           
		}
	}

    private void SetEventUI()
    {
        // Items with an equip level above 10 show the event marker, when one is assigned.
        bool isEvent = m_data.m_equipLevel > 10;

        if (m_eventUI != null)
            m_eventUI.SetActive(isEvent);
    }
    
    private void OnRecvItemName(ItemTextBaker.Result infotext)
    {
        string itemNameStr = infotext.name + " +" + m_data.m_enchantLevel;
     
		m_itemName.Text = itemNameStr;
        m_itemName.Color = infotext.nameColor;

        
        // 이름의 글자수가 N개 이상일 경우 타이틀을 스크롤 시킨다.
        if (m_itemName.text.Length > 24)
        {
            m_scrollIName = true;
        }
        else
        {
            // A short name snaps the list back to its first entry instead of turning on scrolling.
            m_ItemNameList.ScrollToItem(0, 0.0f);
        }
    }

    private void OnInfoBtn()
    {
        ClientItemData data = new ClientItemData();

        data.code = (int)m_data.m_item_code;
        data.level = m_data.m_enchantLevel;
        GlobalUIManager.instance.ItemToolTipPanel.Popup(data, GlobalItemToolTipController.Style.Basic);
	}

    private void OnBuyBtn()
    {
        if(!UILocked)
        {           
            int msgCode;

            //무조건 확인
            msgCode = (m_data.m_cashType == 1)? 9012 : 9032;
            // Cash type 1 uses message 9012 and every other type uses 9032; both are formatted
            // with the price.
            MessageController messageBox = GlobalUIManager.instance.MessageBox;
            MessageController.BuiltText message = MessageController.BuildFormatMessage(msgCode, m_data.m_price);
            
			messageBox.Popup(message, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(OnBuyConfirmed), null);
        }        
    }

	private void OnBuyConfirmed()
	{
        if (itemBuyClicked != null)
        {
            itemBuyClicked.Invoke(m_data);
        }
	}
}
