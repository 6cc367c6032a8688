/*
 * Holds monster stats keyed by their index. NpcParameterListXmlLoaderHandler starts a new
 * MonsterParamData for each mob element, fills fields from child tag text in OnChars, and adds the
 * record to NpcParameterListXmlLoader under the index value when mob closes. GetParam then returns
 * a record by that index.
 */
using System.Collections.Generic;
using Mono.Xml;

public class MonsterParamData
{
    /// <summary>
    /// These four fields default to 0 when their tags are missing.
    /// </summary>
    public int m_xp;
    public int m_PoketDropRate;
    public int m_coinDroprate;
    public int m_coinCount;
    /// <summary>
    /// These defaults remain for any tag a mob leaves out: level 1, attack range 1 to 1, defense 1,
    /// 1 HP, 1 MP, attack speed 1, and index -1.
    /// </summary>
    public int m_lv = 1;
    public float m_attackmin = 1.0f;
    public float m_attackmax = 1.0f;
    public float m_deffense = 1.0f;
    public int m_maxhp = 1;
    public int m_maxmp = 1;
    public float m_aspeed = 1.0f;
    public int m_Poket_index = -1;
}

public class NpcParameterListXmlLoader : BaseXmlLoader<NpcParameterListXmlLoaderHandler>
{
    private Dictionary<int, MonsterParamData> m_params = new Dictionary<int, MonsterParamData>();

    /// <summary>
    /// A duplicate key is logged at log level, not error level, and returns false; the first record
    /// stays.
    /// </summary>
    public bool AddParam(int key, MonsterParamData data)
    {
        if (m_params.ContainsKey(key))
        {
            DebugUtil.Log("NpcParameterListXmlLoader:Add is failed! key = " + key);
            return false;
        }
        else
        {
            m_params.Add(key, data);
            return true;
        }
    }

    public bool GetParam(int id, out MonsterParamData data)
    {
        // An unknown id makes the indexer throw KeyNotFoundException. When the method does return,
        // it returns true.
        data = m_params[id];
        return true;
    }

    public override void ClearAllData()
    {
        m_params.Clear();
    }
}

namespace Mono.Xml
{
    public class NpcParameterListXmlLoaderHandler : BaseXmlHandler
    {
        private MonsterParamData m_paramData;
        /// <summary>
        /// This index carries over between mob elements. A mob with no index tag reuses the
        /// previous value, or -1 for the first mob, and AddParam then rejects it as a duplicate.
        /// </summary>
        private int m_ID = -1;

        public NpcParameterListXmlLoaderHandler()
        {
        }

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);

            switch (name)
            {
                case "mob":
                    // Each mob starts from the defaults in MonsterParamData, so earlier mobs never
                    // leak values into later ones.
                    m_paramData = new MonsterParamData();
                    break;
            }
        }

        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);

            switch (name)
            {
                case "mob":
                    {
                        NpcParameterListXmlLoader owner = (NpcParameterListXmlLoader)m_Owner;
                        // The result of AddParam is ignored here.
                        owner.AddParam(m_ID, m_paramData);
                    }

                    break;
            }
        }

        public override void OnChars(string s)
        {
            // Empty text is only logged. It still reaches Parse for a numeric tag, and that call
            // throws.
            if (s.Length == 0)
                DebugUtil.Log("OnChars : empty data occured! tag = " + m_szReadingTag + " , s = " + s);

            switch (m_szReadingTag)
            {
                case "index":
                    {
                        m_ID = int.Parse(s);
                        break;
                    }

                case "lv":
                    {
                        m_paramData.m_lv = int.Parse(s);
                        break;
                    }

                case "attackmin":
                    // Floats are read in the invariant culture, so "1.5" parses the same on every
                    // device locale. Integers use the default Parse.
                    m_paramData.m_attackmin = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "attackmax":
                    m_paramData.m_attackmax = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                // The defense tag fills m_deffense.
                case "defense":
                    m_paramData.m_deffense = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "maxhp":
                    m_paramData.m_maxhp = int.Parse(s);
                    break;

                case "maxmp":
                    m_paramData.m_maxmp = int.Parse(s);
                    break;

                case "aspeed":
                    m_paramData.m_aspeed = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "xp":
                    m_paramData.m_xp = int.Parse(s);
                    break;

                // The tag names differ from the field names: poketindex fills m_Poket_index,
                // poketper fills m_PoketDropRate, coinDroprate fills m_coinDroprate and coinCnt
                // fills m_coinCount.
                case "poketindex":
                    m_paramData.m_Poket_index = int.Parse(s);
                    break;

                case "poketper":
                    m_paramData.m_PoketDropRate = int.Parse(s);
                    break;

                case "coinDroprate":
                    m_paramData.m_coinDroprate = int.Parse(s);
                    break;

                case "coinCnt":
                    m_paramData.m_coinCount = int.Parse(s);
                    break;
            }
        }
    }
}
