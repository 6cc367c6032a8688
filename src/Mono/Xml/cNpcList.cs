/*
 * Maps NPC ids to file paths. NpcListXmlLoaderHandler creates an NpcListData for each npc element,
 * fills it from the id and filepath child text, and adds it to NpcListLoader when npc closes.
 * NpcListLoader then serves lookups by id.
 */
using System.Collections.Generic;
using Mono.Xml;
using UnityEngine;

public class NpcListData
{
    public string m_filepath;
}

public class NpcListLoader : BaseXmlLoader<NpcListXmlLoaderHandler>
{
    [SerializeField]
    private Dictionary<int, NpcListData> m_datas = new Dictionary<int, NpcListData>();

    void Awake()
    {
        m_Handler = new NpcListXmlLoaderHandler();
        // Loading starts from Awake only when m_loadAtInit is set and no load has begun yet. The
        // handler is assigned first so that the parse has somewhere to deliver its data.
        if (m_loadAtInit && m_loadState == XML_LOAD_STATE.BEGIN)
            Load();
    }

    public bool AddData(int key, NpcListData data)
    {
        // A duplicate id is logged and returns false, and the first entry is kept.
        if (m_datas.ContainsKey(key))
        {
            DebugUtil.Error("NpcListLoader:Add is failed! key = " + key);
            return false;
        }
        else
        {
            m_datas.Add(key, data);
            return true;
        }
    }

    public bool GetData(int id, out NpcListData data)
    {
        // An unknown id returns false with null data and is not logged.
        if (m_datas.ContainsKey(id))
        {
            data = m_datas[id];
            return true;
        }

        data = null;
        return false;
    }

    public override void ClearAllData()
    {
        m_datas.Clear();
    }
}

namespace Mono.Xml
{
    public class NpcListXmlLoaderHandler : BaseXmlHandler
    {
        private NpcListData m_paramData;
        /// <summary>
        /// This id is not reset between npc elements. An npc with no id tag reuses the previous id,
        /// or -1 for the first npc, so AddData then drops it as a duplicate.
        /// </summary>
        private int m_ID = -1;

        public NpcListXmlLoaderHandler()
        {
        }

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);

            switch (name)
            {
                case "npc":
                    m_paramData = new NpcListData();
                    break;
            }
        }

        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);

            switch (name)
            {
                case "npc":
                    {
                        NpcListLoader owner = (NpcListLoader)m_Owner;
                        // The result of AddData is ignored; duplicates are only logged inside
                        // AddData.
                        owner.AddData(m_ID, m_paramData);
                    }
                    break;
            }
        }

        public override void OnChars(string s)
        {
            // Empty text is only logged. It still reaches int.Parse when the tag is id, and that
            // call throws.
            if (s.Length == 0)
                DebugUtil.Log("OnChars : empty data occured! tag = " + m_szReadingTag + " , s = " + s);

            switch (m_szReadingTag)
            {
                case "id":
                    {
                        // The id comes from child element text, not from an attribute.
                        m_ID = int.Parse(s);
                        break;
                    }

                case "filepath":
                    {
                        m_paramData.m_filepath = s;
                        break;
                    }
            }
        }
    }
}
