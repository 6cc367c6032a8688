/*
 * Field-only record for one shop entry, holding item code, price fields and filter fields such as
 * level, job, town and category.
 */
using UnityEngine;

public class ShopItemData
{
  public int m_shopIdx;
  public uint m_item_code;
  public int m_pcs;
  public int m_cashType;
  public int m_price;
  public int m_enchantLevel;
  public bool m_isRcmd;
  
  public int m_equipLevel;
  public PC_JOB m_job;
  public int m_town;
  public int m_category;


}
