/*
 * Loads billboard prefabs from serialized resource paths once at startup and, on request by index,
 * spawns a copy under this object and plays it at a given position.
 */
using UnityEngine;

public class BillboardManager : MonoBehaviour
{
    [SerializeField]
    string[] m_billboard_Paths;
    GameObject[] m_billboard_instances;

    void Start()
    {
        m_billboard_instances = new GameObject[m_billboard_Paths.Length];
        for (int i = 0; i < m_billboard_Paths.Length; i++)
        {
            m_billboard_instances[i] = FileSystemUtil.Load(m_billboard_Paths[i]) as GameObject;
            // A missing prefab leaves a null slot; the error is logged and loading continues.
            if(m_billboard_instances[i] == null)
            {
                DebugUtil.Error("BillboardManager : file not exist path = " + m_billboard_Paths[i]);
            }
        }
    }
    void OnDestroy()
    {
        for (int i = 0; i < m_billboard_instances.Length; i++)
        {
            // Releases prefab references when this object is destroyed.
            m_billboard_instances[i] = null;
        }
    }

    /// <summary>
    /// billboard 생성
    /// </summary>
    /// <param name="vtPos"></param>
    /// <param name="billboardID"></param>
    public void GenerateBillboard(Vector3 vtPos, int billboardID)
    {
        // An ID is the position of its path in m_billboard_Paths; IDs past the end are logged and
        // ignored.
        if (billboardID >= m_billboard_instances.Length)
        {
            DebugUtil.Error("BillboardManager:GenerateBillboard() is Error! id = " + billboardID);
            return;
        }
        GameObject _bbgo = Instantiate(m_billboard_instances[billboardID]) as GameObject;
        BillboardEffect _bb = _bbgo.GetComponent<BillboardEffect>();
        // Copies are parented here, so they are destroyed along with this manager's object.
        _bb.transform.parent = gameObject.transform;
        _bb.Play(vtPos);
    }
}
