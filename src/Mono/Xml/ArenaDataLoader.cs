/*
 * Streams arena wave data out of XML to caller-supplied delegates instead of storing it. The
 * handler reports each Mob_Info as a new type entry at its start tag, and each completed Mob or PC
 * wave entry at its end tag. Child text is routed to the Mob or PC entry by checking which of
 * those encloses it.
 */
using UnityEngine;
using System;
using Mono.Xml;

/// <summary>
/// XmlLoader를 사용하지 않고, BaseXmlHandler을 사용해 XML을 파싱한다.
/// </summary>
public class ArenaDataLoader : BaseXmlLoader<ArenaDataLoaderHandler>
{
    /// <summary>TypeList 정보 한개가 추가되는 시점에 차례대로 delegate Invoke로 호출( - > m_pushMobInfoDelegate ) </summary>
    public ArenaMobTypeDataListRegistDelegate m_registWaveListDelegate;

    /// <summary>Waves/Mob 정보 한개가 추가되는 시점에 차례대로 delegate Invoke로 호출( - > TypeListManager.pushMobInfo ) </summary>
    public ArenaWaveTypeMobPushInfoDelegate m_pushMobInfoDelegate;

    public ArenaWaveTypePcPushInfoDelegate m_pushPcInfoDelegate;

    #region

    /// <summary>
    /// Left empty so the Awake auto-load does nothing; loading only happens through the overload
    /// that supplies the delegates.
    /// </summary>
    public override void Load()
    {
    }

    /// <summary>
    /// 별도의 Load Call Function
    /// </summary>
    /// <param name="registWaveListDelegate"></param>
    /// <param name="pushMobInfoDelegate"></param>
    public void Load(ArenaMobTypeDataListRegistDelegate registWaveListDelegate, ArenaWaveTypeMobPushInfoDelegate pushMobInfoDelegate, ArenaWaveTypePcPushInfoDelegate pushPcInfoDelegate)
    {
        // The delegates must be set before parsing starts, because the handler invokes them while
        // it reads.
        m_registWaveListDelegate = registWaveListDelegate;
        m_pushMobInfoDelegate = pushMobInfoDelegate;
        m_pushPcInfoDelegate = pushPcInfoDelegate;

        if (m_LocalFile && !SystemManager.Instance.bundleLoadSystem.packageMode)
        {
            m_dataText = FileSystemUtil.Load(dataURL) as TextAsset;
            // The local-file branch parses right away, skipping the database wait that the bundle
            // branch goes through.
            ProcessXML(m_dataText.text);
        }
        else if (SystemManager.Instance.bundleLoadSystem.packageMode)
        {
            StartCoroutine(GetXMLFromBundle(dataBundlePath));
        }
        else
        {
            StartCoroutine(GetXML(dataRoot + dataURL));
        }
    }

    /// <summary>
    /// Nothing is kept by this loader, so there is nothing to clear; overriding also avoids the
    /// base warning.
    /// </summary>
    public override void ClearAllData()
    {
    }

    #endregion
}

namespace Mono.Xml
{
    public class ArenaDataLoaderHandler : BaseXmlHandler
    {
        private ArenaDataLoader m_loader;

        private ArenaWaveMobDataInfo m_typeMobInfo;
        private ArenaWavePcDataInfo m_typePcInfo;

        private int m_mobWaveIndex;

        public override void LoadXml(string xml)
        {
            m_loader = (ArenaDataLoader)m_Owner;

            base.LoadXml(xml);
        }

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);

            AttrListImpl attrsImpl = (AttrListImpl)attrs;
            // Starts as 'A' on every call; each loop below steps it through the 26 letters A to Z,
            // one attribute name per letter.
            char Alpha_a = 'A';
            string valueString = string.Empty;

            switch (name)
            {
                case "MobTypeList":
                    break;

                case "Mob_Info":
                    ArenaMobTypeDataInfo typelist = new ArenaMobTypeDataInfo();
                    typelist.m_mobIndex = int.Parse(attrsImpl.GetValue("ID"));
                    m_loader.m_registWaveListDelegate(typelist);
                    break;

                case "Mob":
                    m_typeMobInfo = new ArenaWaveMobDataInfo();
                    // Counts Mob elements across the whole parse, starting at 1 for the first, and
                    // is used only to identify the wave in the mismatch error.
                    m_mobWaveIndex++;
                    break;

                case "MobTypeRate":
                    float rateValue = 0f;
                    // Missing or empty letters are skipped, so attributes A="0.5" C="0.5" give
                    // rates for A and C only.
                    for (int i = 0; i < 26; i++, Alpha_a++)
                    {
                        valueString = attrsImpl.GetValue(Alpha_a.ToString());
                        if (string.IsNullOrEmpty(valueString))
                            continue;

                        rateValue = float.Parse(valueString, System.Globalization.CultureInfo.InvariantCulture);
                        m_typeMobInfo.m_MobTypeRates.Add((char)Alpha_a, rateValue);
                    }
                    break;

                // Each parameter letter is checked against the rates already read, so MobTypeRate
                // must come before MonParam within a Mob for the check to pass. A mismatch is only
                // logged, and the parameter is still kept.
                case "MonParam":
                    int paramValue = 0;
                    for (int i = 0; i < 26; i++, Alpha_a++)
                    {
                        valueString = attrsImpl.GetValue(Alpha_a.ToString());
                        if (string.IsNullOrEmpty(valueString))
                            continue;

                        paramValue = int.Parse(valueString);
                        m_typeMobInfo.m_MonParams.Add((char)Alpha_a, paramValue);

                        if (m_typeMobInfo.m_MobTypeRates.ContainsKey((char)Alpha_a) == false)
                        {
                            DebugUtil.Error("TypeRate and Param is not matched! Mob Wave Index = " + m_mobWaveIndex);
                        }
                    }
                    break;

                case "PC":
                    m_typePcInfo = new ArenaWavePcDataInfo();
                    break;
            }
        }

        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);

            switch (name)
            {
                case "Mob":
                    // The Mob entry is handed over only once its end tag closes, after all its
                    // child data has been filled in.
                    m_loader.m_pushMobInfoDelegate(m_typeMobInfo);
                    break;

                case "PC":
                    m_loader.m_pushPcInfoDelegate(m_typePcInfo);
                    break;
            }
        }

        public override void OnChars(string s)
        {
            switch (m_szReadingTag)
            {
                case "TimeValue":
                    // ContainTag looks at the enclosing elements, so a TimeValue inside Mob fills
                    // the mob entry and one inside PC fills the PC entry; elsewhere it is ignored.
                    if (ContainTag("Mob"))
                        m_typeMobInfo.m_TimeValue = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    else if (ContainTag("PC"))
                        m_typePcInfo.m_TimeValue = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "PositionValue":
                    if (ContainTag("Mob"))
                        m_typeMobInfo.m_PositionValue = int.Parse(s);
                    else if (ContainTag("PC"))
                        m_typePcInfo.m_PositionValue = int.Parse(s);
                    break;

                case "AddTime":
                    m_typePcInfo.m_AddTime = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "RangeSkillRateValue":
                    m_typePcInfo.m_RangeSkillRateValue = int.Parse(s);
                    break;

                case "MeleeSkillRateValue":
                    m_typePcInfo.m_MeleeSkillRateValue = int.Parse(s);
                    break;
            }
        }
    }
}
