/*
 * Loads one coin-text prefab per coin type at startup and, on request, shows a pooled
 * CoinTextEffect with a coin value at the screen spot of a world position. The point is projected
 * to the screen through the main camera, then back into world space through the UI ray camera. The
 * text therefore sits on the UI over the world point.
 */
using UnityEngine;

public class CoinTextEffectManager : MonoBehaviour
{
	[SerializeField]
	string[] m_CoinEffects_Paths;
	GameObject[] m_CoinEffects_instances;
	
	void Start()
	{
		m_CoinEffects_instances = new GameObject[m_CoinEffects_Paths.Length];
		for (int i = 0; i < m_CoinEffects_Paths.Length; i++)
		{
            BundleLoadSystem _bundleSystem = SystemManager.Instance.bundleLoadSystem;
            string loadPath = m_CoinEffects_Paths[i];
            m_CoinEffects_instances[i] = FileSystemUtil.Load(loadPath) as GameObject;
            // Missing prefabs are logged and left null.
            if (m_CoinEffects_instances[i] == null)
            {
                DebugUtil.Error("CoinTextEffectManager : file not exist path = " + loadPath);
            }
		}
	}

    void OnDestroy()
    {
        for (int i = 0; i < m_CoinEffects_instances.Length; i++)
        {
            m_CoinEffects_instances[i] = null;
        }
    }

	/// <param name="pos">world좌표</param>
	public void CreateCoinEffect(Vector3 pos, int coinValue, int coinType)
    {
        // world position -> screen position으로 바꿔주고 ngui raycameara에 넣어주어야 한다.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(pos);
        // The pool key is built from the effect type and coinType, which also indexes the prefab
        // array.
        int poolKey = PoolableEffect.GeneratePoolKey<CoinTextEffect>(coinType); 
        GameObject coinEffect = PoolableEffect.GetOrCreateEffect(poolKey, m_CoinEffects_instances[coinType], 1);
        Vector3 p = UIManager.instance.rayCamera.ScreenToWorldPoint(screenPoint);
        // z is reset to 0 to put the text in the UI plane.
        p.z = 0;
        coinEffect.transform.position = p;
        coinEffect.transform.parent = UIManager.instance.transform;
        coinEffect.GetComponent<CoinTextEffect>().Text = coinValue.ToString();
	}
}
