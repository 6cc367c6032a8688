/*
 * Holds a chapter's StageData keyed by each entry's Data.stage, plus an id that is -1 until set.
 */
using System.Collections.Generic;

/// <summary>
/// 챕터정보
/// </summary>
public class ChapterData
{
    private Dictionary<int, StageData> m_dict = new Dictionary<int, StageData>();
    private int m_id = -1;

    public int Count { get { return m_dict.Count; } }
    public int id { get { return m_id; } set { m_id = value; } }

    public StageData GetMission(int missionID)
    {
        // The indexer throws KeyNotFoundException for a stage that was never pushed.
        return m_dict[missionID];
    }

    /// <summary>
    /// 데이터 삽입 함수
    /// </summary>
    /// <param name="data">삽입할 미션데이터</param>
    public bool Push(StageData data)
    {
        // Add throws on a duplicate stage, so Push never returns false.
        m_dict.Add(data.Data.stage, data);
        return true;
    }

    public void Clear()
    {
        m_dict.Clear();
    }
}
