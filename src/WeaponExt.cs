using UnityEngine;
using System.Xml.Serialization;

// 무기에 대한 부가 기능 구현
public class WeaponExt : Weapon
{
	/// <summary>
	/// A value of 0 means the material has already been applied, or that the weapon has not been
	/// enabled yet.
	/// </summary>
	float m_initTime; // 패키지 모드에서 shader나 mesh setting하는 타이밍을 딜레이 시키기위함.
	[SerializeField] string m_weaponMatName;
	Material m_weaponMat;
	float m_matSetDelay = 1f;
	
	/// <summary>
	/// Restarts the delay each time the weapon is enabled.
	/// </summary>
	protected override void ProcessEnable()
	{
		base.ProcessEnable();
		m_initTime = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		if(enabled == false)
			return;
		
		// 패키지 모드인 경우 Asset Bundle로부터 머테리얼을 Setting.
		if(SystemManager.Instance.bundleLoadSystem.packageMode && m_modelRenderer != null && m_modelRenderer.enabled == true && m_initTime != 0f)
		{
			float deltaTime = Time.realtimeSinceStartup - m_initTime;
			// Waits m_matSetDelay seconds of real time, then retries every frame until the bundle
			// material is found.
			if(deltaTime > m_matSetDelay)
			{
				SystemManager.Instance.bundleSceneManager.GetLoadedMaterial(m_weaponMatName, ref m_weaponMat);
				if(m_weaponMat != null)
				{
					// sharedMaterial replaces the asset reference for this renderer without
					// creating a copy.
					m_modelRenderer.sharedMaterial = m_weaponMat;
					
					m_initTime = 0f;
				}
			}
		}		
	}
}
