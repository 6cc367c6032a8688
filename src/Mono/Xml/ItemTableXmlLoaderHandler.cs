/*
 * Builds one ItemTableData for each item element. The start tag creates the row and reads its code
 * attribute. OnChars then fills a field based on the tag currently being read. The end tag gives
 * the row to the owning ItemTableXmlLoader and resets the state. Tags not named in OnChars are
 * ignored, so their fields keep the defaults set in ItemTableData.
 */
using System;
using System.Globalization;
using Mono.Xml;
using UnityEngine;

namespace Mono.Xml {
    public class ItemTableXmlLoaderHandler : BaseXmlHandler {
        /// <summary>
        /// This is the row being built. It is null between item elements.
        /// </summary>
        private ItemTableData m_itemData;
        /// <summary>
        /// This code is 0 between items. It also appears in the error messages logged while an item
        /// is being parsed.
        /// </summary>
        private uint m_code = 0;

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);
            // The cast requires the parser to pass its AttrListImpl; any other IAttrList throws
            // InvalidCastException.
            SmallXmlParser.AttrListImpl attr = (SmallXmlParser.AttrListImpl)attrs; 
            switch (name)
            {
                case "item":
                    m_itemData = new ItemTableData();
                    // A non-numeric or negative code makes uint.Parse throw, which stops this
                    // item's row from being created.
                    m_code = uint.Parse(attr.GetValue("code"));
                    break;
            }
        }

        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);
            ItemTableXmlLoader owner = (ItemTableXmlLoader)m_Owner;
            switch (name)
            {
                case "item":
                    // The return value of AddItem is ignored, so a duplicate code is only logged
                    // there and the later row is dropped.
                    owner.AddItem(m_code, m_itemData);
                    m_code = 0;
                    m_itemData = null;
                    break;
            }
        }

        /// <summary>
        /// Every numeric tag uses the framework Parse, so an empty or malformed value throws.
        /// Floats are read in the invariant culture, so the data's decimal point holds on every
        /// device.
        /// </summary>
        public override void OnChars(string s)
        {
            if (s.Length == 0)
                DebugUtil.Log("OnChars : empty data occured! tag = " + m_szReadingTag + " , s = " + s);

            switch (m_szReadingTag)
            {
                case "class":
                    // An unknown class name becomes ItemClass.max with no log. Only equip_slot
                    // below reports unknown names.
                    m_itemData.m_class = cItemClass.enumType(s);
                    break;
                case "icon":
                    m_itemData.m_iconDataPath = s;
                    break;
                case "graphic":
                    m_itemData.m_graphicDataPath = s;
                    break;
                case "equip_slot":
                    m_itemData.m_equip_slot = cItemEquipStyle.enumType(s);
					// ItemEquipStyle.max marks a name missing from the list. The error is logged,
					// but max is still stored on the item.
					if (m_itemData.m_equip_slot == cItemEquipStyle.ItemEquipStyle.max)
					{
						 DebugUtil.Error("Undefined quipPos : id = " + m_code + ", string = " + s);
					}
	                break;
                case "grade":
                    m_itemData.m_grade = cItemGrade.enumType(s);
                    break;
                case "job_limit":
                    // The job limit is written as a number and cast to PC_JOB without any range
                    // check.
                    m_itemData.m_job_limit = (PC_JOB)int.Parse(s);
                    break;
                case "level_limit":
                    // byte.Parse accepts 0 to 255; "300" throws OverflowException.
                    m_itemData.m_level_limit = byte.Parse(s);
                    break;
                case "buy_caramel":
                    m_itemData.m_buy_caramel = UInt32.Parse(s);
                    break;
                case "buy_leaf":
                    m_itemData.m_buy_leaf = UInt32.Parse(s);
                    break;
                case "sell_leaf":
                    m_itemData.m_sell_leaf = UInt32.Parse(s);
                    break;
                case "quant":
                    // The quantity must fit UInt16, which means 65535 at most.
                    m_itemData.m_MaxQuantity = UInt16.Parse(s);
                    break;
                case "cooltime":
                    // The value is whole seconds, so "90" becomes a TimeSpan of 1 minute 30
                    // seconds.
                    UInt32 seconds = UInt32.Parse(s);
                    m_itemData.m_cooltime = TimeSpan.FromSeconds(seconds);
                    break;
                case "wea_range":
                    m_itemData.m_wea_range = float.Parse(s, CultureInfo.InvariantCulture);
                    break;
                case "attackspeed":
                    m_itemData.m_attackspeed = float.Parse(s, CultureInfo.InvariantCulture);
                    break;
                case "attack":
                    m_itemData.m_attack = float.Parse(s, CultureInfo.InvariantCulture);
                    break;
                case "defense":
                    m_itemData.m_defense = float.Parse(s, CultureInfo.InvariantCulture);
                    break;
                case "health":
                    m_itemData.m_health = float.Parse(s, CultureInfo.InvariantCulture);
                    break;
                case "mana":
                    m_itemData.m_mana = float.Parse(s, CultureInfo.InvariantCulture);
                    break;
                case "max_hp":
                    m_itemData.m_max_hp = Int32.Parse(s);
                    break;
                case "max_mp":
                    m_itemData.m_max_mp = Int32.Parse(s);
                    break;
                case "cri_rate":
                    m_itemData.m_cri_rate = float.Parse(s, CultureInfo.InvariantCulture);
                    break;
                case "cre_dam":
                    m_itemData.m_cre_dam = float.Parse(s, CultureInfo.InvariantCulture);
                    break;
                case "fill_hp":
                    m_itemData.m_fill_hp = UInt32.Parse(s);
                    break;
                case "fill_mp":
                    m_itemData.m_fill_mp = UInt32.Parse(s);
                    break;
				case "evolSpendItem":
					m_itemData.m_ingredients = ParseIngredientDataString(s);
					break;
				case "evolResultItem":
					// 0 means no evolution result; ItemTableXmlLoader skips such items when it
					// builds the reverse table.
					m_itemData.m_evolResultItem = UInt32.Parse(s);
					break;
				case "evolRate":
					m_itemData.m_evolRate = UInt32.Parse(s);
					break;
				case "evolFrndBonus":
					m_itemData.m_evolRateBonusPerFriend = float.Parse(s, CultureInfo.InvariantCulture);
					break;
				case "evolCoolTime":
					// Unlike cooltime, this value stays a raw number and is not turned into a
					// TimeSpan.
					m_itemData.m_evolCooltime = uint.Parse(s);
					break;
            }
        }
    /// <summary>str = "code1/count1,code2/count2,code3/count3,..."</summary>
    private ItemTableData.Ingredient[] ParseIngredientDataString(string str)
    {
        // Each comma-separated token becomes one entry, so "10/2,20/1" gives two ingredients.
        string[] tokens = str.Split(',');
        int len = tokens.Length;
        // New entries start as c = 0 and n = 0. Any entry the loop does not reach keeps those
        // zeros.
        ItemTableData.Ingredient[] ingredients = new ItemTableData.Ingredient[len];

        // On a parse failure the error is logged and the partly filled array is still returned.
        // For example, "10/2,abc,30/1" gives 10/2, 0/0, 0/0, and "10/2," gives 10/2, 0/0 because
        // the empty last token throws.
        try
        {
            for (int i = 0; i < len; ++i)
            {
                string[] subtokens = tokens[i].Split('/');

                ingredients[i].c = uint.Parse(subtokens[0]);
                // A token with no slash, such as "10", gives c = 10 and n = 0.
                if (subtokens.Length > 1)
                    ingredients[i].n = uint.Parse(subtokens[1]);
                else
                    ingredients[i].n = 0;
            }
        }
        catch
        {
            DebugUtil.Error("ParseIngredientDataString error! - m_code : " + m_code);
        }

        return ingredients;
    }
    }
}
