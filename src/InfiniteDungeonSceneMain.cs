/*
 * Recolours the infinite dungeon at scene start and undoes the change at the end. Init picks the
 * environment entry indexed by m_dungeonColorType and applies its fog colour to the fog and the
 * camera background. It then saves eight textures from the tile and cliff materials and puts the
 * entry's textures and light map on them. Finite writes all eight saved textures back before the
 * base cleanup, so the materials end as they began.
 */
using UnityEngine;
using System;


[System.Serializable]
public class InfiniteDungeonEnvData
{
	public Texture m_lightMap;
	public Color m_fogColor = Color.white;
	public Texture[] m_textures = new Texture[3];
}

public class InfiniteDungeonSceneMain : MissionSceneMain
{
	[SerializeField] InfiniteDungeonColorType m_dungeonColorType;

	[SerializeField] Material m_tileMaterial;
	[SerializeField] Material m_cliffMaterial;

	/// <summary>
	/// Indexed by the int value of m_dungeonColorType, so the entries must follow that enum's
	/// order.
	/// </summary>
	[SerializeField] InfiniteDungeonEnvData[] m_environmentData = new InfiniteDungeonEnvData[3];
	
	private Texture[] m_backUpTexture = new Texture[8];
	
	protected override void Init()
	{
		base.Init();

		InfiniteDungeonEnvData data = m_environmentData[(int)m_dungeonColorType];

		RenderSettings.fogColor = data.m_fogColor;
		Camera.main.backgroundColor = data.m_fogColor;

		// Slots 0 to 3 hold the tile material's textures and slots 4 to 7 the cliff material's,
		// each in the order _MainTex, _MainTex1, _MainTex2, _LightMap.
		m_backUpTexture[0] = m_tileMaterial.GetTexture("_MainTex");
		m_backUpTexture[1] = m_tileMaterial.GetTexture("_MainTex1");
		m_backUpTexture[2] = m_tileMaterial.GetTexture("_MainTex2");
		m_backUpTexture[3] = m_tileMaterial.GetTexture("_LightMap");
		m_backUpTexture[4] = m_cliffMaterial.GetTexture("_MainTex");
		m_backUpTexture[5] = m_cliffMaterial.GetTexture("_MainTex1");
		m_backUpTexture[6] = m_cliffMaterial.GetTexture("_MainTex2");
		m_backUpTexture[7] = m_cliffMaterial.GetTexture("_LightMap");

		// The tile takes entry textures 0 and 1 and the cliff takes textures 0 and 2; the
		// remaining slot on each material keeps its texture.
		m_tileMaterial.SetTexture("_MainTex", data.m_textures[0]);
		m_tileMaterial.SetTexture("_MainTex1", data.m_textures[1]);
		m_tileMaterial.SetTexture("_LightMap", data.m_lightMap);
		m_cliffMaterial.SetTexture("_MainTex", data.m_textures[0]);
		m_cliffMaterial.SetTexture("_MainTex2", data.m_textures[2]);
		m_cliffMaterial.SetTexture("_LightMap", data.m_lightMap);
	}

	protected override void Finite ()
	{
		m_tileMaterial.SetTexture("_MainTex", m_backUpTexture[0]);
		m_tileMaterial.SetTexture("_MainTex1", m_backUpTexture[1]);
		m_tileMaterial.SetTexture("_MainTex2", m_backUpTexture[2]);
		m_tileMaterial.SetTexture("_LightMap", m_backUpTexture[3]);
		m_cliffMaterial.SetTexture("_MainTex", m_backUpTexture[4]);
		m_cliffMaterial.SetTexture("_MainTex1", m_backUpTexture[5]);
		m_cliffMaterial.SetTexture("_MainTex2", m_backUpTexture[6]);
		m_cliffMaterial.SetTexture("_LightMap", m_backUpTexture[7]);

		base.Finite();
	}
}
