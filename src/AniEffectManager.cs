/*
 * Loads each prefab listed in the inspector-set path array at Start and stores the results in a
 * parallel array, logging every path that loads nothing; OnDestroy clears the stored references.
 */
using UnityEngine;

public class AniEffectManager : MonoBehaviour
{
    [SerializeField] string[] m_aniEffects_Paths;  // 에디터상에서 배열 Size를 지정
    GameObject[] m_aniEffectss_instances;


    void Start()
    {
        m_aniEffectss_instances = new GameObject[ m_aniEffects_Paths.Length ];

        for(int i = 0; i < m_aniEffects_Paths.Length ; ++i)
        {
            // Index i of the instance array always matches index i of the path array, and a failed
            // load leaves that slot null.
            m_aniEffectss_instances[i] = (GameObject)FileSystemUtil.Load( m_aniEffects_Paths[i] );
            if( m_aniEffectss_instances[i] == null)
            {
                DebugUtil.Error("AniEffectManager : file not exist path = " + m_aniEffects_Paths[i], false);
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_aniEffectss_instances.Length; ++i) {
            m_aniEffectss_instances[i] = null;
        }
    }
}
