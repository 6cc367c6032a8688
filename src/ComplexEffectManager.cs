/*
 * Loads a list of effect prefabs by path once at Start, then spawns them by index. Generate turns
 * the index into a ComplexEffect pool key, takes a pooled or new instance of that prefab and
 * places it at the given position under this object.
 */
using UnityEngine;

public class ComplexEffectManager : MonoBehaviour
{
	[SerializeField]
	private	string[]			m_effect_Paths;

	private	GameObject[]		m_effect_instances;



	void Start()
	{
		m_effect_instances = new GameObject[ m_effect_Paths.Length];

		for( int i=0 ; i<m_effect_Paths.Length ; ++i )
		{
			m_effect_instances[i] = FileSystemUtil.Load( m_effect_Paths[i] ) as GameObject;
			if( m_effect_instances[i] == null)
				DebugUtil.Error("ComplexEffectManager : file not exist path = "+ m_effect_Paths[i]);
		}
	}


	void OnDestroy()
	{
		for( int i=0 ; i<m_effect_instances.Length ; ++i )
		{
			m_effect_instances[i] = null;
		}
	}


	public void Generate(Vector3 vtPos, int effectID)
	{
		// Indexes at or past the loaded count are logged and ignored; the same index also selects
		// the pool key.
		if( effectID >= m_effect_instances.Length)
		{
			DebugUtil.Error("ComplexEffectManager:Generate() is Error! id = "+effectID);
			return;
		}

        int poolKey = PoolableEffect.GeneratePoolKey<ComplexEffect>(effectID);
        GameObject generatedEffect = PoolableEffect.GetOrCreateEffect(poolKey, m_effect_instances[effectID]);
        generatedEffect.transform.position = vtPos;
        generatedEffect.transform.parent = this.transform;
	}
}
