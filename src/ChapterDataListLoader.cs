/*
 * Parses a chapter's package list into numbered groups of data paths and answers which group
 * numbers contain given paths. LoadChapterDataList must run first, since the lookups read only the
 * dictionary it fills. It calls the callback synchronously when parsing ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterDataListLoader : MonoBehaviour
{
    public delegate void ChapterDataListLoadCompleatCB();

    [SerializeField]
    TextAsset[] m_textAssets;
    /// <summary>
    /// Keys are group numbers in ascending order; each value holds the data paths listed under that
    /// key.
    /// </summary>
    private SortedDictionary<int, List<string>> m_missionResourceDict = new SortedDictionary<int, List<string>>();

    #region public
    public void LoadChapterDataList(int chapterNum, ChapterDataListLoadCompleatCB cb)
    {
        m_missionResourceDict.Clear();
        string textAssetPath = "Assets/Resources/Xml/Text/c" + chapterNum + "packinfo.txt";
        // The chapter number indexes the inspector array directly, so it must be within its
        // bounds.
        TextAsset textAsset = m_textAssets[chapterNum];
        // Splitting on CR and LF separately leaves an empty entry between each CRLF pair, which
        // the empty-line check skips.
        string[] lines = textAsset.text.Split("\r\n".ToCharArray());
        string keyLabel = "key:";
        int currentKeyNumber = 0;
        foreach (string line in lines)
        {
            // 空行はスキップ
            if (line.Length == 0) { continue; }
            int number = line.IndexOf(keyLabel);
            // The label must open the line, since the number is read from just past the label's
            // length; "key:3" yields 3. A repeated key throws on Add, and a path line before the
            // first key line throws because key 0 was never added.
            if (number >= 0 && number < line.Length)
            {
                // "key:0"を"key:"をカットして"0"を整数として扱う
                currentKeyNumber = int.Parse(line.Substring(keyLabel.Length, line.Length - keyLabel.Length));
                List<string> dataPathList = new List<string>();
                m_missionResourceDict.Add(currentKeyNumber, dataPathList);
            }
            else
            {
                m_missionResourceDict[currentKeyNumber].Add(line);
            }
        }
        cb();
    }
    public void GetAllPackageDataNum(List<string> datapathList, ref Queue<int> rdataIndexQue)
    {
        // Queues, in ascending order, each group number whose list holds at least one of the given
        // paths. For groups {0:[a], 1:[b, c]} and paths [c, a], the queue becomes 0, 1.
        rdataIndexQue.Clear();

		SortedDictionary<int, List<string>>.Enumerator mrdItr = m_missionResourceDict.GetEnumerator();
        while(mrdItr.MoveNext() ) {
            if (rdataIndexQue.Contains(mrdItr.Current.Key)) {
                continue;
            }
            foreach (string datapath in datapathList) {
                if (mrdItr.Current.Value.Contains(datapath)) {
                    rdataIndexQue.Enqueue(mrdItr.Current.Key);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Returns the lowest group number that lists the path, or -1 with a warning.
    /// </summary>
    public int GetPackageDataNumber(string datapath)
    {
        SortedDictionary<int, List<string>>.Enumerator mrdItr = m_missionResourceDict.GetEnumerator();
        while (mrdItr.MoveNext())
        {
            if (mrdItr.Current.Value.Contains(datapath))
            {
                return mrdItr.Current.Key;
            }
        }
        Debug.LogWarning("GetPackageDataNumber: keyNotFound datapath = " + datapath);
        return -1;
    }
    #endregion
}
