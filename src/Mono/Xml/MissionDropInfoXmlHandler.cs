/*
 * Gathers the item codes inside each Mission element into two lists: the mission list after a
 * Stage tag, or the expedition list after an Explore tag. When Mission closes, both lists are
 * copied into a MissionDropInfo along with the chapter and stage, and that object is handed to the
 * owning MissionDropInfoXmlLoader.
 */
using System.Collections.Generic;
using Mono.Xml;

namespace Mono.Xml
{
    public class MissionDropInfoXmlHandler : BaseXmlHandler
    {
        private int m_chapter;
        private int m_stage;
        private MissionDropInfo m_data;
        /// <summary>
        /// Stage sets this to true and Explore sets it to false. It is not reset when a new Mission
        /// starts, so the mode carries over from the previous section.
        /// </summary>
        private bool m_missionMode;
        /// <summary>
        /// OnChars parses text only while this is true, which means between an item start tag and
        /// its end tag.
        /// </summary>
        private bool m_itemCodeTag;
        private List<int> m_missionDropList = new List<int>();
        private List<int> m_expeditionDropList = new List<int>();

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);
            switch (name)
            {
                case "Mission":
                    // These are attributes on Mission, separate from the Stage child element
                    // handled below.
                    m_chapter = int.Parse(attrs.GetValue("Chapter"));
                    m_stage = int.Parse(attrs.GetValue("Stage"));
                    m_data = new MissionDropInfo();
                    // The two lists are reused for every Mission. ToArray copies them when Mission
                    // ends, so clearing them here leaves earlier stored arrays untouched.
                    m_missionDropList.Clear();
                    m_expeditionDropList.Clear();
                    break;
                case "Stage":
                    m_missionMode = true;
                    break;
                case "Explore":
                    m_missionMode = false;
                    break;
                case "item":
                    m_itemCodeTag = true;
                    break;
            }
        }
        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);
            switch (name)
            {
                case "Mission":
                    {
                        // The owner has to be a MissionDropInfoXmlLoader; with any other owner,
                        // "as" gives null and the call below throws.
                        MissionDropInfoXmlLoader owner = m_Owner as MissionDropInfoXmlLoader;
                        m_data.chapter = m_chapter;
                        m_data.stage = m_stage;
                        m_data.missionDrop = m_missionDropList.ToArray();
                        m_data.expeditionDrop = m_expeditionDropList.ToArray();

                        owner.AddDropInfo(m_data);
                        m_data = null;
                    }
                break;
                
                case "item":
                    m_itemCodeTag = false;
                    break;
            }
        }

        public override void OnChars(string s)
        {
            base.OnChars(s);
            if(m_itemCodeTag)
            {
                // Item text must be an integer; leading or trailing whitespace is accepted, but
                // anything else throws FormatException.
                int itemCode = int.Parse(s);
                // An item that comes before any Stage or Explore tag goes to the expedition list,
                // because m_missionMode starts as false.
                if(m_missionMode)
                {
                    m_missionDropList.Add(itemCode);
                }
                else
                {
                    m_expeditionDropList.Add(itemCode);
                }
            }
        }

    }
}
