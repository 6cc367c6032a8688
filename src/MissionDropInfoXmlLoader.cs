/*
 * Keeps the mission and expedition drop lists for each chapter and stage.
 * MissionDropInfoXmlHandler adds one MissionDropInfo per Mission element, and both the add and the
 * lookup turn chapter and stage into a single integer key.
 */
using System.Collections.Generic;

public class MissionDropInfo
{
    public int chapter;
    public int stage;
    public int[] missionDrop;
    public int[] expeditionDrop;
}

public class MissionDropInfoXmlLoader : BaseXmlLoader<Mono.Xml.MissionDropInfoXmlHandler>
    {
        private Dictionary<int, MissionDropInfo> m_missionInfoDict = new Dictionary<int, MissionDropInfo>();

        /// <summary>
        /// Chapter 3, stage 7 gives key 307. The key is unique only while stage stays below 100:
        /// chapter 1, stage 105 and chapter 2, stage 5 both give 205.
        /// </summary>
        private int GenerateKey(int chapter, int stage)
        {
            return chapter*100 + stage;
        }

        public void AddDropInfo(MissionDropInfo info)
        {
            int chapterStage = GenerateKey(info.chapter, info.stage);
            // A second entry for the same chapter and stage is logged and ignored, so the first
            // one read is kept.
            if (m_missionInfoDict.ContainsKey(chapterStage))
            {
                DebugUtil.Error(string.Format("MissionDropInfoXmlLoader error : already has a data for chapter {0}, stage {1}", info.chapter, info.stage));
            return;
            }
            m_missionInfoDict[chapterStage] = info;
        }

        public MissionDropInfo GetDropInfo(int chapter, int stage)
        {
            int chapterStage = GenerateKey(chapter, stage);
            // A missing chapter and stage pair is logged and returns null, so callers must handle
            // null.
            if (!m_missionInfoDict.ContainsKey(chapterStage))
                {
                    DebugUtil.Error(string.Format("MissionDropInfoXmlLoader error : does not have a data for chapter {0}, stage {1}", chapter, stage));
                    return null;
                }
            return m_missionInfoDict[chapterStage];
        }

        public override void ClearAllData()
        {
            m_missionInfoDict.Clear();
        }
    }
