/*
 * Loads one prefab per damage type at Start and spawns floating damage or info text. A world
 * position is jittered, projected to the screen by the main camera and brought back through the UI
 * ray camera. The pooled DamageEffect for that type is placed there under the UI manager with its
 * text set.
 */
using System;
using UnityEngine;


public class DamageEffectManager : MonoBehaviour
{
	[SerializeField]
	private	string[]			m_DamageEffects_Paths;

	private	GameObject[]		m_DamageEffects_instances;

    public const float c_effectPosRandomRadius = 0.5f;


	void Start()
	{
		m_DamageEffects_instances = new GameObject[m_DamageEffects_Paths.Length];

		for( int i=0 ; i<m_DamageEffects_Paths.Length ; ++i )
		{
			m_DamageEffects_instances[i] = FileSystemUtil.Load( m_DamageEffects_Paths[i] ) as GameObject;
			if( m_DamageEffects_instances[i] == null)
				DebugUtil.Error("DamageEffectManager : file not exist path = "+ m_DamageEffects_Paths[i]);
		}
	}


	void OnDestroy()
	{
		for( int i=0 ; i<m_DamageEffects_instances.Length ; ++i )
		{
			m_DamageEffects_instances[i] = null;
		}
	}



	public void CreateDamageEffect(Vector3 pos, int nDamage, int nDamageType, float effectPosRadius = 0.5f)
	{
        CreateDamageEffect(pos, nDamage.ToString(), nDamageType, effectPosRadius);
	}



    public void CreateDamageEffect(Vector3 pos, string damageStr, int nDamageType, float effectPosRadius = 0.5f)
    {
        Vector3 posOffset = Vector3.zero;
        if (effectPosRadius > 0.0f)
        {
            // Example: radius 0.5 gives an offset of up to 0.5 units in any direction; a radius of
            // zero or less keeps the exact position.
            posOffset = UnityEngine.Random.insideUnitSphere * effectPosRadius;
        }
        // 무작위의 장소에 이펙트가 생성되도록 한다.
        Vector3 effectPos = pos + posOffset;

        Vector3 scrnPos = Camera.main.WorldToScreenPoint(effectPos);

        // nDamageType indexes the loaded prefabs and also picks the pool, so each type recycles
        // its own instances.
        int poolKey = PoolableEffect.GeneratePoolKey<DamageEffect>(nDamageType);
        GameObject instance = PoolableEffect.GetOrCreateEffect(poolKey, m_DamageEffects_instances[nDamageType]);
		
		Transform instanceTransform = instance.transform;
        UIManager uiManager = UIManager.instance;
        Vector3 scrnToWorldPos = uiManager.rayCamera.ScreenToWorldPoint(scrnPos);
        // The screen point's depth from the main camera is used as the distance from the UI
        // camera, then z is forced to 0 so the text sits flat in UI space.
        scrnToWorldPos.z = 0;
        instanceTransform.position = scrnToWorldPos;
        instanceTransform.parent = uiManager.transform;
		
		instance.GetComponent<DamageEffect>().Text = damageStr;
	}

    public void CreateEffectInfoText(Vector3 pos, string infoText, int damageType)
    {
        // A zero radius places the text exactly at pos.
        CreateDamageEffect(pos, infoText, damageType, 0.0f);
    }
}
