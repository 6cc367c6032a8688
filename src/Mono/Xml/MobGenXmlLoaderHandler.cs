/*
 * Parses nested Mob_Info, Wave, MobType and Mob elements. Objects are created on start tags and
 * attached to their parent on end tags. A Mob joins the current MobType, a MobType joins the
 * current Wave, a finished Wave goes to the loader's wave delegate, and the Mob_Info id goes to
 * the ID delegate. Because each step writes into the object built by its parent, MobType must sit
 * inside a Wave, Mob inside a MobType, and Time, Position, Target, Aggro and Index inside a Mob.
 */
using System;
using Mono.Xml;
using UnityEngine;


namespace Mono.Xml
{
    public class MobGenXmlLoaderHandler : BaseXmlHandler
    {
        private int m_mob_info_id;
        /// <summary>
        /// Only this class can assign this private field, and no code in it does, so the wave
        /// delegate always receives 0 here.
        /// </summary>
        private float m_eventTime;
        private MobGenXmlElementWave m_wave;
        private MobGenXmlElementMobType m_mobType;
        private MobGenXmlElementMob m_mobGen;

        public MobGenXmlLoaderHandler()
        {
        }
        // -----------------------------------------------------------------
        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);
            // Attributes named A, B, C and so on are read in order. c is local, so each MobType or
            // Index element starts again at A.
            char c = 'A';
            SmallXmlParser.AttrListImpl attr = (SmallXmlParser.AttrListImpl)attrs;
            switch (name)
            {
                case "Mob_Info":
                    m_mob_info_id = int.Parse(attr.GetValue("ID"));
                    break;
                case "Wave":
                    m_wave = new MobGenXmlElementWave();
                    m_wave.m_id = int.Parse(attr.GetValue("ID"));
                    m_wave.m_startTime = float.Parse(attr.GetValue("Start"), System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "MobType":
                    m_mobType = new MobGenXmlElementMobType();
                    // The loop reads as many values as the smaller of the array length and the
                    // attribute count. With three attributes and a longer array, it reads A, B and
                    // C, and the remaining slots keep their values.
                    for (int i = 0; i < m_mobType.m_genTypeRates.Length; i++)
                    {
                        if (i >= attr.Length) break;
                        m_mobType.m_genTypeRates[i] = int.Parse(attr.GetValue(c.ToString()));
                        c++;
                    }
                    break;
                case "Mob":
                    m_mobGen = new MobGenXmlElementMob();
                    break;
                case "Time":
                    m_mobGen.m_genTime = float.Parse(attr.GetValue("Value"), System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "Position":
                    m_mobGen.m_position = int.Parse(attr.GetValue("Value"));
                    break;
                case "Target":
                    // All three Tree attributes must be present and numeric, or parsing throws.
                    m_mobGen.m_target1 = float.Parse(attr.GetValue("Tree1"), System.Globalization.CultureInfo.InvariantCulture);
                    m_mobGen.m_target2 = float.Parse(attr.GetValue("Tree2"), System.Globalization.CultureInfo.InvariantCulture);
                    m_mobGen.m_target3 = float.Parse(attr.GetValue("Tree3"), System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "Aggro":
                    m_mobGen.m_Aggro = int.Parse(attr.GetValue("Value"));
                    break;
                case "Index":
                    for (int i = 0; i < m_mobGen.m_ParamIndexs.Length; i++)
                    {
                        if (i >= attr.Length) break;
                        m_mobGen.m_ParamIndexs[i] = int.Parse(attr.GetValue(c.ToString()));
                        c++;
                    }
                    break;
            }
        }

        // -----------------------------------------------------------------
        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);
            MobGenXmlLoader loader = (MobGenXmlLoader)m_Owner;
            switch (name)
            {
                case "Mob_Info":
                    // Both delegates must already be set by Load(registWaveDelegate,
                    // IDRegistDelegate); a null delegate throws NullReferenceException.
                    loader.m_IDRegistDelegate(m_mob_info_id);
                    break;
                case "Wave":
                    loader.m_registWaveDelegate(m_eventTime, m_wave);
                    break;
                case "MobType":
                    // Each entry is keyed by the count before it is added, so MobTypes get keys 0,
                    // 1, 2 in document order. Mobs on the next lines are keyed the same way.
                    m_wave.m_mobtypeList.Add(m_wave.m_mobtypeList.Count, m_mobType);
                    break;
                case "Mob":
                    m_mobType.m_mobList.Add(m_mobType.m_mobList.Count, m_mobGen);
                    break;
            }
        }
    }
}
