/*
 * Drives one purchase button: it fills the item label, bonus label, price text, payment icon and
 * item image, and reports its shop code when pressed. Data comes either from the inspector,
 * applied once in Start, or from SetupData, which copies a CashItemInfo into the fields and then
 * calls UpdateData. UpdateData shows the price through SetCostViewByRawData when a preformatted
 * price string was supplied, and through SetCostView otherwise.
 */
using UnityEngine;

public class ChargeButton : MonoBehaviour
{
	private string m_currencyCode;
	private string m_rawPrice;
	public event ChargeCB ChargeButtonClicked;

	[SerializeField] UIButton m_button;
	[SerializeField] SpriteText m_bonusText;
	[SerializeField] UIStateToggleBtn m_image;
	[SerializeField] UIStateToggleBtn m_costView;
	[SerializeField] UIStateToggleBtn m_paytypeIcon;

	[SerializeField] ChargeType m_type;
	[SerializeField] int m_chargeAmount;
	[SerializeField] int m_bonusAmount;
	[SerializeField] Currency m_currency;
	[SerializeField] PaymentType m_payType;
	[SerializeField] float m_chargeCost;
	[SerializeField] bool m_autoNaming = true;

	[SerializeField] bool m_getInfoFromServer = true;

	/// <summary>
	/// -1 means no shop item has been assigned. In that case UpdateData leaves the item image
	/// untouched and OnPayBtn reports -1.
	/// </summary>
	int m_shopCode = -1;

	public bool InfoFromServer
	{
		get
		{
			return m_getInfoFromServer;
		}
	}

	void Start()
	{
		// Buttons fed from the server wait for SetupData instead of showing the inspector values.
		if (!m_getInfoFromServer)
		{
			UpdateData();
		}

		// The button calls back by method name, so renaming OnPayBtn silently stops the click from
		// reaching this script.
		m_button.scriptWithMethodToInvoke = this;
		m_button.methodToInvoke = "OnPayBtn";
	}

	public void SetupData( CashItemInfo itemInfo, Currency currency, PaymentPlatform platform,
		string rawPrice = null, float realPrice = 0f, string currencyCode = "")
	{
		m_shopCode = itemInfo.shopCode;
		m_type = itemInfo.type;
		m_chargeAmount = itemInfo.pcs;
		m_payType = itemInfo.cashType;
		// Cash items on Android take the second price and bonus columns; every other platform and
		// payment type takes the first pair.
		if (platform == PaymentPlatform.Android && m_payType == PaymentType.Cash)
		{
			m_chargeCost = itemInfo.Price2;
			m_bonusAmount = itemInfo.bonus2;
		}
		else
		{
			m_chargeCost = itemInfo.Price;
			m_bonusAmount = itemInfo.bonus;
		}
		// A positive price passed in replaces the table price, e.g. realPrice 1.99 overrides
		// Price; 0 keeps the table value.
		if (realPrice > 0)
		{
			m_chargeCost = realPrice;
		}

		m_currencyCode = currencyCode;
		m_rawPrice = rawPrice;

		// Payment types outside these three cases keep whatever m_currency held before.
		switch (itemInfo.cashType)
		{
		case PaymentType.Cash:
			m_currency = currency;
			break;
		case PaymentType.Caramel:
			m_currency = Currency.Gold;
			break;
		case PaymentType.Leaf:
			m_currency = Currency.Leaf;
			break;
		}

		m_autoNaming = true;

		UpdateData();
	}

	void UpdateData()
	{
		var uist = DefaultDBAccessor.Instance.UIStringTable;
		// Set Name
		if (m_autoNaming)
		{
			int id = -1;
			// The charge type picks the string-table row used as the label format; types not
			// listed leave id at -1.
			switch( m_type )
			{
			case ChargeType.Caramel:	id = 4301;break;
			case ChargeType.Leaf:		id = 4302;break;
			case ChargeType.Stamina:	id = 4303;break;
			case ChargeType.Ticket:		id = 4304;break;
			case ChargeType.Key:		id = 4306;break;
			}
			var str = uist.GetPreloadedRow(id).text;
			// The label shows the amount without the bonus: pcs 120 with bonus 20 formats 100 into
			// the row's text.
			m_button.Text = string.Format( str, m_chargeAmount - m_bonusAmount);
		}

		// Set Bonus
		if( m_bonusAmount == 0)
		{
			m_bonusText.Text = string.Empty;
		}
		else
		{
			m_bonusText.Text = string.Format(uist.GetPreloadedRow(4305).text, m_bonusAmount);
		}

		// Set cost
		if( m_rawPrice == null)
		{
			SetCostView();
		}
		else
		{
			SetCostViewByRawData();
		}
		
		if (m_shopCode != -1)
		{
			m_image.SetToggleState(ChargePanelController.GetIconNameFromShopCode(m_shopCode));
		}
	}

	void SetCostView()
	{
		float cost;
		string format = string.Empty;
		// The listed currencies store the price as an integer scaled by 100, so 499 shows as 4.99;
		// all other currencies print as whole numbers, so 1200 shows as 1200.
		switch (m_currency)
		{
		case Currency.KRW:
		case Currency.USD:
		case Currency.EUR:
			cost = (float)m_chargeCost / 100;
			format = "{0:0.00}";
			break;
		default:
			cost = m_chargeCost;
			format = "{0:0.}";
			break;
		}

		m_costView.Text = string.Format(format, cost);

		// Set PaymentIcon
		int iconId = 0;
		// For non-cash payment the enum value itself is the icon toggle state. For cash the
		// currency code string picks the state, e.g. "USD" gives 2, and any unknown code gives -1.
		if (m_payType != PaymentType.Cash)
		{
			iconId = (int)m_payType;
		}
		else
		{
			if (m_currencyCode == "KRW")
			{
				iconId = 3;
			}
			else if (m_currencyCode == "EUR")
			{
				iconId = 4;
			}
			else if (m_currencyCode == "USD")
			{
				iconId = 2;
			}
			else
			{
				iconId = -1;
			}
			
			// On the IxtaNo service the icon is always hidden and the currency code is appended as
			// text.
			if (SystemManager.Instance.serviceMgr.currentService == ServiceType.IxtaNo)
			{
				iconId = -1;
			}
		}
		// A negative state hides the icon, appends the currency code to the price text (e.g.
		// "4.99" becomes "4.99" followed by the code) and moves the text to its local origin.
		if (iconId < 0)
		{
			m_paytypeIcon.gameObject.SetActive(false);
			m_costView.Text += m_currencyCode;
			m_costView.spriteText.transform.localPosition = Vector3.zero;	
		}
		else
		{
			m_paytypeIcon.SetToggleState(iconId);
		}
	}

	/// <summary>
	/// Shows the supplied price string as is, always hides the payment icon and leaves the text at
	/// its local origin.
	/// </summary>
	void SetCostViewByRawData()
	{
		float x = m_costView.transform.localPosition.x;
		float y = m_costView.spriteText.transform.localPosition.y;

		m_costView.Text = "99.99";
		m_costView.spriteText.transform.localPosition = new Vector3(x, y);
		
		m_costView.Text = m_rawPrice;
		
		m_paytypeIcon.gameObject.SetActive(false);
		m_costView.spriteText.transform.localPosition = Vector3.zero;	
	}

	public void OnPayBtn()
	{
		// Passes this button's shop code to the handler subscribed to ChargeButtonClicked.
		ChargeButtonClicked(m_shopCode);
	}
}
