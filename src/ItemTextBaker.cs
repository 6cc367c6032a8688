/*
 * Builds the display texts for one item and hands them to a callback as a Result: name colour,
 * grade line, description, stat lines and level lines. A one-time static setup caches three DB
 * tables and loads localized labels into TextTable, reloading them whenever the language changes.
 * A request, made by item data or by bare code, resets the per-request flags, looks up the item's
 * table data, queries the info table with ItemTextCB and fills in the job name directly. Once both
 * the info and job flags are set, BakeInformation formats the stats, applying enchant factors only
 * for item data, and invokes the callback.
 */
using UnityEngine;

public class ItemTextBaker
{
  #region Classes
  /// <summary>
  /// Name tint by grade, picked in ItemTextCB; any grade not listed there gets c_normal.
  /// </summary>
  public static class NameColor
  {
    public static readonly Color c_normal = Color.white;
    public static readonly Color c_special = Color.yellow;
    public static readonly Color c_rare = new Color(0f, 1f, 0f);
    public static readonly Color c_legend = new Color(0f, 0.7f, 1f);
    public static readonly Color c_epic = Color.magenta;
    public static readonly Color c_champion = Color.red;
  }
  /// <summary>
  /// Colour tags written into the texts; c_normal follows each highlighted part so the text after
  /// it returns to the normal colour.
  /// </summary>
  public static class TextColorCode
  {
    public static readonly string c_normal = "[#ffffff]";
    public static readonly string c_level = "[#ff0000]";
    public static readonly string c_bonus = "[#3333ff]";
    public static readonly string c_locked = "[#ff0000]";
  }
  /// <summary>
  /// Localized labels, null until SetTextFromTable runs. Stat labels pass through the wildcard
  /// conversion in the BakeInfoString methods before they are used as format strings.
  /// </summary>
  public static class TextTable
  {
    public static string jobLimit = null;
    public static string attackStat = null;
    public static string defenseStat = null;
    public static string healthStat = null;
    public static string manaStat = null;
    public static string rangeStat = null;
    public static string attSpeedStat = null;
    public static string HPStat = null;
    public static string MPStat = null;
    public static string itemGrade = null;
    public static string grade_normal = null;
    public static string grade_special = null;
    public static string grade_rare = null;
    public static string grade_legend = null;
    public static string grade_epic = null;
    public static string grade_champion = null;
    public static string itemLevel = null;
    public static string itemLevel_short = null;
    public static string requiredLevel = null;
    public static string crtChanceStat = null;
    public static string crtDamageStat = null;
    public static string evolutionLocked = null;
  }
  /// <summary>
  /// One instance per request: RequestText and ItemTextCB fill it first, BakeInformation completes
  /// it and passes it to the callback.
  /// </summary>
  public class Result
  {
    public Color nameColor = Color.white;  // 아이템 이름 색
    
    public string name = string.Empty;  // 아이템 이름
    public string desc = string.Empty;  // 아이템 설명(인증서에선 뜨지 않아야 한다고...)
    public string grade = string.Empty; // 아이템 등급
    public string detailedDesc = string.Empty;  // 자세한 설명
    public string detailedDesc2 = string.Empty; // 2번째 칸에는 인증서에서 뜨지 않아야 하는 내용이 있을 수 있음
    public string jobLimit = string.Empty;  // 착용가능한 직업
    public string charLevelLimit = string.Empty;  // 착용가능한 캐릭 레벨
    public string itemLevel = string.Empty; // 아이템 강화 수치
  }
  #endregion
  
  /// <summary>
  /// Sections for positive, negative and zero: 12.34 gives "+12.3", -4 gives "-4", 0 gives "0".
  /// </summary>
  public const string c_StatValueFormat = "{0:+0.#;-0.#;0}";
  
  /// <summary>
  /// Shared by every instance; the first constructor call in play mode triggers StaticInit.
  /// </summary>
  private static bool s_init = false;

  // static DB cache
  private static ItemInfoTbl s_infoTable;
  private static ui_stringTbl s_stringTable;
  private static JobInfoTbl s_jobTable;
  
  /// <summary>
  /// Set once the labels are loaded; both public request paths do nothing until it is true.
  /// </summary>
  private static bool s_stringQueryOver = false;
  private static int s_stringQueryOverCount = 0;
  
  // 작업 정보들
  private bool m_isBaking = false;          // 현재 작업이 끝나지 않은 상태인가
  private bool m_infoQueryOver = false;     // 정보 받기 완료됨
  private bool m_jobQueryOver = false;      // 잡정보 받기 완료됨
  private bool m_simpleMode = false;        // 간단한 모드인가 - 이럴 땐 텍스트를 최소한으로 출력함
  private bool m_usingGUID = false;         // GUID 버전으로 호출했나
  private ClientItemData m_itemData = null; // GUID로 할 경우 정보
  private int m_itemCode = 0;               // 작업중인 템코드
  private ItemTableData m_itemInfo = null;  // 작업중인 템정보
  private ItemTextBakerCallback m_callback = null;  // 콜백
  private Result m_result = null;   // 베이킹 결과용 변수
  
  public ItemTextBaker()
  {
    // Outside play mode the constructor initializes nothing, so requests from such an instance are
    // ignored unless another instance has already run StaticInit.
    if (Application.isPlaying == false)
      return;
    
    if( !s_init )
      StaticInit();
  }

  public bool simpleMode { get { return m_simpleMode; } set { m_simpleMode = value; } }

  private static void StaticInit()
  {
    s_init = true;

    s_infoTable = DefaultDBAccessor.Instance.ItemInfoTable;
    s_stringTable = DefaultDBAccessor.Instance.UIStringTable;
    s_jobTable = DefaultDBAccessor.Instance.JobInfoTable;
    
    SetTextFromTable();
    
    // Subscribing here, behind the s_init guard, registers SetTextFromTable once, so the labels
    // refresh on every language change.
    SystemManager.Instance.multiLanguage.LanguageChanged += SetTextFromTable;
  }
  
  private static void SetTextFromTable()
  {
    // Each label is read from a fixed row of the UI string table, so these rows must be preloaded
    // before the first instance is built.
    TextTable.jobLimit = s_stringTable.GetPreloadedRow(2000).text;
    TextTable.attackStat = s_stringTable.GetPreloadedRow(1001).text;
    TextTable.defenseStat = s_stringTable.GetPreloadedRow(1002).text;
    TextTable.healthStat = s_stringTable.GetPreloadedRow(1003).text;
    TextTable.manaStat = s_stringTable.GetPreloadedRow(1004).text;
    TextTable.rangeStat = s_stringTable.GetPreloadedRow(1005).text;
    TextTable.attSpeedStat = s_stringTable.GetPreloadedRow(1007).text;
    TextTable.HPStat = s_stringTable.GetPreloadedRow(1008).text;
    TextTable.MPStat = s_stringTable.GetPreloadedRow(1009).text;
    
    TextTable.crtChanceStat = s_stringTable.GetPreloadedRow(2001).text;
    TextTable.crtDamageStat = s_stringTable.GetPreloadedRow(2002).text;
    
    TextTable.itemGrade = s_stringTable.GetPreloadedRow(1010).text;
    TextTable.grade_normal = s_stringTable.GetPreloadedRow(1011).text;
    TextTable.grade_special = s_stringTable.GetPreloadedRow(1012).text;
    TextTable.grade_rare = s_stringTable.GetPreloadedRow(1013).text;
    TextTable.grade_legend = s_stringTable.GetPreloadedRow(1014).text;
    TextTable.grade_epic = s_stringTable.GetPreloadedRow(1015).text;
    TextTable.grade_champion = s_stringTable.GetPreloadedRow(1019).text;
    TextTable.itemLevel = s_stringTable.GetPreloadedRow(1016).text;
    TextTable.itemLevel_short = s_stringTable.GetPreloadedRow(3006).text;
    TextTable.requiredLevel = s_stringTable.GetPreloadedRow(1017).text;
    TextTable.evolutionLocked = s_stringTable.GetPreloadedRow(2003).text;
    
    s_stringQueryOver = true;
  }

  /// <summary>
  /// 아이템 텍스트를 베이킹을 요청한다.
  /// </summary>
  /// <param name="item_guid">아이템 GUID</param>
  /// <param name="callback">베이킹 완료 시 불릴 콜백 함수</param>
  public void RequestText_GUID(int item_guid, ItemTextBakerCallback callback)
  {
    // Resolves the GUID through the main character's item manager, then follows the item-data
    // path.
    RequestText_FromData(SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr.GetItemFromGUID(item_guid), callback);
  }
  
  public void RequestText_FromData(ClientItemData data, ItemTextBakerCallback callback)
  {
    if (m_isBaking == false && s_stringQueryOver == true)
    {
      // Item-data mode: the enchant level and evolution lock of m_itemData feed into ItemTextCB
      // and BakeInformation.
      m_usingGUID = true;
      m_itemData = data;
      RequestText(m_itemData.code, callback);
    }
  }

  /// <summary>
  /// 아이템 텍스트를 베이킹을 요청한다.
  /// </summary>
  /// <param name="itemcode">아이템 코드</param>
  /// <param name="callback">베이킹 완료 시 불릴 콜백 함수</param>
  public void RequestText_Code(int itemcode, ItemTextBakerCallback callback)
  {
    if (m_isBaking == false && s_stringQueryOver == true)
    {
      // Code mode has no per-item data, so stats get no enchant bonus and no level line is
      // produced.
      m_usingGUID = false;
      RequestText(itemcode, callback);
    }
  }
  
  private void RequestText(int itemcode, ItemTextBakerCallback callback)
  {
    m_infoQueryOver = false;
    m_jobQueryOver = false;
    m_callback = callback;
    m_itemCode = itemcode;
    
    // Table data for the item drives grade, class and stats, so it must exist for the code because
    // its fields are read below.
    m_itemInfo = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr.itemTbl.GetItem((uint)m_itemCode);
    
    m_result = new Result();
    s_infoTable.Query(m_itemCode, ItemTextCB, 0);
    
    // Any job other than NP gets its name from the job table here. The label prefix is added
    // later, and only outside simple mode.
    if (m_itemInfo.m_job_limit != PC_JOB.NP)
      m_result.jobLimit = s_jobTable.GetPreloadedRow((int)m_itemInfo.m_job_limit).name;
    
    // Whichever of the two flags is set last triggers baking. If Query calls ItemTextCB
    // synchronously, that callback's check fails because this flag is still false, and the bake
    // happens just below. Otherwise ItemTextCB bakes when it arrives.
    m_jobQueryOver = true;
    
    if (QueryAllOver() == true)
    {
      BakeInformation();
    }
  }
  
  private void ItemTextCB(ItemTextInfo info)
  {
    m_result.name = info.name;
    
    switch (m_itemInfo.m_grade)
    {
    case cItemGrade.ItemGrade.special: m_result.nameColor = NameColor.c_special; m_result.grade = TextTable.grade_special; break;
    case cItemGrade.ItemGrade.rare: m_result.nameColor = NameColor.c_rare; m_result.grade = TextTable.grade_rare; break;
    case cItemGrade.ItemGrade.legend: m_result.nameColor = NameColor.c_legend; m_result.grade = TextTable.grade_legend; break;
    case cItemGrade.ItemGrade.epic: m_result.nameColor = NameColor.c_epic; m_result.grade = TextTable.grade_epic; break;
    case cItemGrade.ItemGrade.champion: m_result.nameColor = NameColor.c_champion; m_result.grade = TextTable.grade_champion; break;
    default: m_result.nameColor = NameColor.c_normal; m_result.grade = TextTable.grade_normal; break;
    }
    m_result.grade = TextTable.itemGrade + m_result.grade;
    
    // Equipment description is cleared because BakeInformation replaces it with the stat block;
    // other classes keep the table description.
    switch (m_itemInfo.m_class)
    {
    case cItemClass.ItemClass.weapon:
    case cItemClass.ItemClass.armor:
    case cItemClass.ItemClass.accessory:
    case cItemClass.ItemClass.wing:
      m_result.desc = string.Empty;
      break;
    default:
      m_result.desc = info.description;
      break;
    }

    if (m_usingGUID)
    {
      // The lock text goes into both grade and desc. For equipment, desc is later replaced by the
      // stats, so the lock shows there only through the grade line.
      if (m_itemData.IsEvolLocked)
      {
        string lockText = TextColorCode.c_locked + TextTable.evolutionLocked;
        m_result.grade += " " + lockText;
        m_result.desc += "\n" + lockText;
      }
    }
    
    m_infoQueryOver = true;
    
    if (QueryAllOver() == true)
    {
      BakeInformation();
    }
  }
  
  private void BakeInformation()
  {
    bool isEquipment = false;
    switch (m_itemInfo.m_class)
    {
    case cItemClass.ItemClass.weapon:
    case cItemClass.ItemClass.armor:
    case cItemClass.ItemClass.accessory:
    case cItemClass.ItemClass.wing:
      isEquipment = true;
      break;
    }

    // Full mode adds the job and required-level labels as prefixes. Simple mode keeps the bare job
    // name and writes the short label, a space and the number; for example, level 30 becomes
    // itemLevel_short + " 30".
    if (!simpleMode)
    {
      if( !string.IsNullOrEmpty(m_result.jobLimit) )
        m_result.jobLimit = TextTable.jobLimit + m_result.jobLimit;

      if (m_itemInfo.m_level_limit > 0)
        m_result.charLevelLimit = TextTable.requiredLevel + m_itemInfo.m_level_limit;
    }
    else
    {
      if (m_itemInfo.m_level_limit > 0)
        m_result.charLevelLimit = TextTable.itemLevel_short + " " + m_itemInfo.m_level_limit;
    }
    
    string descstr = TextColorCode.c_normal;
    
    float[] effectTableAtk = null;
    float[] effectTableDef = null;
    
    // Wings use their own enchant tables; every other class uses the general attack and defence
    // tables.
    switch (m_itemInfo.m_class)
    {
    case cItemClass.ItemClass.wing:
      effectTableAtk = Item_Enchant_EffectTable.wingAttackEffect;
      effectTableDef = Item_Enchant_EffectTable.wingDeffenceEffect;
      break;
    default:
      effectTableAtk = Item_Enchant_EffectTable.attackEffect;
      effectTableDef = Item_Enchant_EffectTable.deffenceEffect;
      break;
    }
    
    // A wing counts as both types, so both its attack and its defence get the enchant factor.
    bool weaponType = m_itemInfo.m_class == cItemClass.ItemClass.weapon || m_itemInfo.m_class == cItemClass.ItemClass.wing;
    bool armorType = m_itemInfo.m_class == cItemClass.ItemClass.armor || m_itemInfo.m_class == cItemClass.ItemClass.wing;

    // The factor is looked up by enchant level, so the level must be a valid index into the table.
    // Outside item-data mode it stays 1 and no bonus is shown.
    float factor = (m_usingGUID && weaponType) ? effectTableAtk[m_itemData.level] : 1.0f;
    BakeInfoString_EnchantedStat(ref descstr, TextTable.attackStat, m_itemInfo.m_attack, factor);

    factor = (m_usingGUID && armorType) ? effectTableDef[m_itemData.level] : 1.0f;
    BakeInfoString_EnchantedStat(ref descstr, TextTable.defenseStat, m_itemInfo.m_defense, factor);

    BakeInfoString_NormalStat(ref descstr, TextTable.healthStat, m_itemInfo.m_health);
    BakeInfoString_NormalStat(ref descstr, TextTable.manaStat, m_itemInfo.m_mana);
    BakeInfoString_NormalStat(ref descstr, TextTable.rangeStat, m_itemInfo.m_wea_range);
    BakeInfoString_NormalStat(ref descstr, TextTable.attSpeedStat, m_itemInfo.m_attackspeed);
    BakeInfoString_NormalStat(ref descstr, TextTable.HPStat, m_itemInfo.m_max_hp);
    BakeInfoString_NormalStat(ref descstr, TextTable.MPStat, m_itemInfo.m_max_mp);
    // Crit values are scaled by 100 before formatting, so 0.05 is shown as 5.
    BakeInfoString_NormalStat(ref descstr, TextTable.crtChanceStat, m_itemInfo.m_cri_rate * 100f);
    BakeInfoString_NormalStat(ref descstr, TextTable.crtDamageStat, m_itemInfo.m_cre_dam * 100f);
    
    // For equipment the stat block replaces desc; other items keep their description there.
    if (isEquipment)
    {
      m_result.desc = descstr;
    }
    
    if (m_usingGUID && m_itemData.level > 0)
    {
      // Level 3 gives itemLevel, then "+3" in the level colour, then the normal tag.
      m_result.itemLevel = string.Format(TextTable.itemLevel + TextColorCode.c_level + "+{0}" + TextColorCode.c_normal, m_itemData.level);
    }
    
    // Equipment gets the grade line, then the level line; other items get the level line, then
    // desc. detailedDesc2 holds the stat block for every class.
    m_result.detailedDesc = TextColorCode.c_normal;
    
    if (isEquipment)
      m_result.detailedDesc += m_result.grade + "\n";
    
    if (m_result.itemLevel.Length > 0)
      m_result.detailedDesc += m_result.itemLevel + "\n";
    
    if (!isEquipment)
      m_result.detailedDesc += m_result.desc;
    
    m_result.detailedDesc2 = descstr;
    
    // The callback runs inside whichever call set the second flag, and it must not be null.
    m_callback(m_result);
  }
  
  private static void BakeInfoString_EnchantedStat(ref string descstr, string formatstr, float value, float factor)
  {
    // Zero values add nothing. The label goes through SystemUtil.ConvertIntWildcardCpp2Csharp
    // twice, first with "%d" and c_StatValueFormat, then with its default arguments. The result is
    // the format applied to value.
    if (value != 0)
    {
      string tempstr = SystemUtil.ConvertIntWildcardCpp2Csharp(formatstr, "%d", c_StatValueFormat);
      tempstr = SystemUtil.ConvertIntWildcardCpp2Csharp(tempstr);
      descstr += string.Format(tempstr, value);
      
      // The bonus is value * (factor - 1), shown in the bonus colour: attack 100 with factor 1.2
      // adds "(+20.0)".
      if (factor != 1.0f)
        descstr += string.Format(" " + TextColorCode.c_bonus + "(+{0:F1})" + TextColorCode.c_normal, value * (factor - 1.0f));
      
      descstr += "\n";
    }
  }
  
  private static void BakeInfoString_NormalStat(ref string descstr, string formatstr, float value)
  {
    // Uses the same conversion as the enchanted version but adds no bonus; each non-zero stat ends
    // with a newline.
    if (value != 0)
    {
      string tempstr = SystemUtil.ConvertIntWildcardCpp2Csharp(formatstr, "%d", c_StatValueFormat);
      tempstr = SystemUtil.ConvertIntWildcardCpp2Csharp(tempstr);
      descstr += string.Format(tempstr, value) + "\n";
    }
  }
  
  /// <summary>
  /// Both the info callback and the job lookup must have finished.
  /// </summary>
  private bool QueryAllOver()
  {
    return m_infoQueryOver && m_jobQueryOver;
  }
}
