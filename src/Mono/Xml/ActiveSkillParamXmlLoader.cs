/*
 * Reads skill parameter entries from XML and stores them by skill code. The handler creates an
 * ActiveSkillParam at each skill_param start and fills its fields from child element text as
 * OnChars sees it. On the closing skill_param it hands the entry to AddActiveSkillParam under the
 * parsed code. Lookups go through the loader's dictionary, and a missing key is logged and yields
 * null or false.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Xml;

/// <summary>
/// Damage and MP values for one skill: each formula type is paired with two float parameters read
/// from the XML.
/// </summary>
public class ActiveSkillParam
{
    public int code;
    public SkillDamageFormulaType dmgFormulaType;
    public float dmgParam1;
    public float dmgParam2;
    public SkillMPFormulaType mpFormulaType;
    public float mpParam1;
    public float mpParam2;
}

/// <summary>
/// 스킬 파라미터를 참조하기 위한 xml 로더
/// </summary>
// XmlLoaderHandler을 사용하지 않고, BaseXmlHandler을 사용해 XML을 파싱한다.
public class ActiveSkillParamXmlLoader : BaseXmlLoader<Mono.Xml.ActiveSkillParamXmlLoaderHandler>
{
    /// 스킬 파라미터 데이터를 저장하는 자료구조
    private Dictionary<int, ActiveSkillParam> m_skillDataDict = new Dictionary<int, ActiveSkillParam>();

    //----------------------------------------------------------------------------------------------------------------
    #region public functions

    /// <summary>
    /// 액티브 스킬 추가
    /// </summary>
    public bool AddActiveSkillParam(int skill_ID, ActiveSkillParam data)
    {
        // A repeated code keeps the first entry; the later one is logged and dropped.
        if( m_skillDataDict.ContainsKey(skill_ID) )
        {
            DebugUtil.Error("ActiveSkillParamXmlLoader:AddItem is error! key = " + skill_ID.ToString());
            return false;
        }

        m_skillDataDict.Add( skill_ID, data );

        return true;
    }

    //<summary>
    // 스킬 파라미터 정보를 참조하는 함수, 잘못 참조하는 경우 에러로그를 추가한다.
    //</summary>
    public bool GetActiveSkillParam(int skill_ID, out ActiveSkillParam data)
    {
        if ( false == m_skillDataDict.ContainsKey(skill_ID) )
        {
            DebugUtil.Log("ActiveSkillParamXmlLoader:GetSkillDataInfo 1 is error! key  = " + skill_ID.ToString() );
            data = null;
            return false;
        }

        return m_skillDataDict.TryGetValue( skill_ID, out data );
    }

    //<summary>
    // 스킬 파라미터 정보를 참조하는 함수, 잘못 참조하는 경우 null을 반환한다.
    //</summary>
    public ActiveSkillParam GetActiveSkillParam( int skill_ID )
    {
        if (false == m_skillDataDict.ContainsKey(skill_ID))
        {
            DebugUtil.Log("ActiveSkillParamXmlLoader:GetSkillDataInfo 2 is error! key = " + skill_ID.ToString());
            return null;
        }
        return m_skillDataDict[skill_ID];
    }


    //----------------------------------------------------------------------------------------------------------------
    public override void ClearAllData()
    {
        m_skillDataDict.Clear();
    }

    #endregion public functions


}


namespace Mono.Xml
{
    public class ActiveSkillParamXmlLoaderHandler : BaseXmlHandler
    {
        private ActiveSkillParam m_parsedData;
        /// <summary>
        /// Zero means no code element was read for the current entry; it is reset after each entry.
        /// </summary>
        private int m_key;      ///< 코드.

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);

            switch (name)
            {
                case "skill_param":
                    m_parsedData = new ActiveSkillParam();
                    break;
            }
        }

        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);

            ActiveSkillParamXmlLoader loader = (ActiveSkillParamXmlLoader)m_Owner;

            switch (name)
            {
                case "skill_param":

                    // An entry whose code was never set, or was parsed as 0, is skipped with a
                    // warning instead of stored.
                    if (m_key == 0)
                    {
                        DebugUtil.Warning("An skill entry that has no 'code' tag found(Entry ignored.) Check the skill info xml file.");
                    }
                    else
                    {
                        loader.AddActiveSkillParam(m_key, m_parsedData);
                    }

                    // Resetting makes each skill_param start from a missing code, so an entry
                    // without its own code element is not filed under the previous one's key.
                    m_key = 0;
                    m_parsedData = null;

                    break;
            }
        }

        public override void OnChars(string s)
        {
            // Empty text is only logged; the switch below still runs with it.
            if (s.Length == 0)
            {
                DebugUtil.Log("OnChars : empty data occured! tag = " + m_szReadingTag + " , s = " + s);
            }

            // m_szReadingTag is the innermost open element kept by the base handler, so text is
            // routed by the tag that directly encloses it.
            switch (m_szReadingTag)
            {
                case "code":
                    m_key = int.Parse(s);
                    break;

                case "damage_fomula":
                    // The integer in the XML is cast straight to the enum, e.g. 2 becomes the
                    // member whose value is 2.
                    m_parsedData.dmgFormulaType = (SkillDamageFormulaType)int.Parse(s);
                    break;

                case "mp_fomula":
                    m_parsedData.mpFormulaType = (SkillMPFormulaType)int.Parse(s);
                    break;

                case "dam_param_01":
                    // InvariantCulture makes the decimal point a period whatever the device
                    // locale, so "1.5" reads as 1.5.
                    m_parsedData.dmgParam1 = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "dam_param_02":
                    m_parsedData.dmgParam2 = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "mp_param_01":
                    m_parsedData.mpParam1 = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "mp_param_02":
                    m_parsedData.mpParam2 = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;
            }
        }
    }
}
