/*
 * Instance finds the scene's manager or makes one. Awake caches the child managers and loads the
 * particle prefabs listed by path, so a particle effect id is an index into that list. The number,
 * coin, complex and billboard calls forward to a child manager and do nothing when it is missing.
 * The static Generate methods load a prefab under "EffectPrefab/" on each call, make a copy and
 * put it under Instance. Only defence buff prefabs are kept, in a static dictionary by job that
 * outlives the manager.
 */
using System.Collections.Generic;
using UnityEngine;

// The scene's effect hub: makes damage numbers, coin texts, billboards, particle and complex
// effects through the managers under it, and the named effects (stun, level up, enchant ...) from
// their prefabs. Every effect it makes is kept under it.
public class EffectManager : MonoBehaviour
{
	public enum COMPLEX_EFFECT_TYPE
	{
		/// <summary>
		/// Its value is passed as the effect id to the complex effect manager.
		/// </summary>
		GUNBATH = 0,
	}

	const string c_effectRoot = "EffectPrefab/";

	public static string m_hpIncreaseEffectPath = "HP_Increase";
	public static string m_mpIncreaseEffectPath = "MP_Increase";
	public static string m_hmpIncreaseEffectPath = "HMP_Increase";

	static string s_stunPath = "Stun";
	static string s_lvUpPath = "LevelUp";
	static string s_resurrectPath = "Resurrect";
	/// <summary>
	/// The index is appended to these paths, so cat weapon enchant index 3 loads
	/// "EffectPrefab/Enchant/Weapon_Cat_3".
	/// </summary>
	static string s_enchantWeaponCatPath = "Enchant/Weapon_Cat_";
	static string s_enchantWeaponChipmunkPath = "Enchant/Weapon_Chipmunk_";
	static string s_enchantWeaponBearPath = "Enchant/Weapon_Bear_";
	static string s_enchantArmorPath = "Enchant/Armor_";
	/// <summary>
	/// Followed by the job's number: a job whose value is 2 loads "EffectPrefab/DefenseBuf_2".
	/// </summary>
	static string s_defenseBufPath = "DefenseBuf_";

	static EffectManager s_instance;
	static Dictionary<PC_JOB, GameObject> s_defenseBufPrefabs = new Dictionary<PC_JOB, GameObject>();

	[SerializeField]
	private string[] m_particleEffectPaths = new string[0];
	private GameObject[] m_particleEffects;

	private DamageEffectManager m_damageEffectMgr;
	private CoinTextEffectManager m_coinEffectMgr;
	private ComplexEffectManager m_complexEffectMgr;
	private BillboardManager m_billboardMgr;

	// The scene's EffectManager; one is made when the scene has none.
	public static EffectManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = (EffectManager)FindObjectOfType(typeof(EffectManager));
			if (s_instance == null)
				s_instance = new GameObject("EffectManager").AddComponent<EffectManager>();
			return s_instance;
		}
	}

	void Awake()
	{
		s_instance = this;
		// Found on this object or an active child; a missing one leaves its field null.
		m_damageEffectMgr = GetComponentInChildren<DamageEffectManager>();
		m_coinEffectMgr = GetComponentInChildren<CoinTextEffectManager>();
		m_complexEffectMgr = GetComponentInChildren<ComplexEffectManager>();
		m_billboardMgr = GetComponentInChildren<BillboardManager>();

		// Loaded once here; a path that fails to load leaves a null slot, which is reported only
		// when that id is used.
		m_particleEffects = new GameObject[m_particleEffectPaths.Length];
		for (int i = 0; i < m_particleEffectPaths.Length; ++i)
			m_particleEffects[i] = FileSystemUtil.Load(m_particleEffectPaths[i]) as GameObject;
	}

	void OnDestroy()
	{
		// Only the registered instance clears the slot, so a second manager going away does not
		// blank it.
		if (s_instance == this)
			s_instance = null;
	}

	public void CreateDamageEffect(Vector3 pos, int nDamage, int nDamageType)
	{
		if (m_damageEffectMgr != null)
			m_damageEffectMgr.CreateDamageEffect(pos, nDamage, nDamageType);
	}

	public void CreateDamageEffect(Vector3 pos, string damageStr, int nDamageType)
	{
		if (m_damageEffectMgr != null)
			m_damageEffectMgr.CreateDamageEffect(pos, damageStr, nDamageType);
	}

	public void CreateEffectInfoText(Vector3 pos, string infoText, int damageType)
	{
		if (m_damageEffectMgr != null)
			m_damageEffectMgr.CreateEffectInfoText(pos, infoText, damageType);
	}

	public void CreateCoinEffect(Vector3 pos, int coinValue, int coinType)
	{
		if (m_coinEffectMgr != null)
			m_coinEffectMgr.CreateCoinEffect(pos, coinValue, coinType);
	}

	public void CreateComplexEffect(Vector3 pos, int effectID)
	{
		if (m_complexEffectMgr != null)
			m_complexEffectMgr.Generate(pos, effectID);
	}

	public void CreateComplexEffect(Vector3 pos, COMPLEX_EFFECT_TYPE type)
	{
		CreateComplexEffect(pos, (int)type);
	}

	public void CreateBillboardEffect(Vector3 pos, int billboardID)
	{
		if (m_billboardMgr != null)
			m_billboardMgr.GenerateBillboard(pos, billboardID);
	}

	public void CreateParticleEffect(Vector3 pos, Quaternion rot, int effectID)
	{
		// With three paths, id 5 or -1 logs an error and makes nothing.
		if (effectID < 0 || effectID >= m_particleEffects.Length || m_particleEffects[effectID] == null)
		{
			DebugUtil.Error("EffectManager:CreateParticleEffect() is Error! id = " + effectID);
			return;
		}
		GameObject go = (GameObject)Instantiate(m_particleEffects[effectID]);
		go.transform.position = pos;
		go.transform.rotation = rot;
		// Setting the parent keeps the world position and rotation just set.
		go.transform.parent = transform;
	}

	public static GameObject GenerateStun(Vector3 pos)
	{
		return Generate(c_effectRoot + s_stunPath, pos);
	}

	public static GameObject GenerateLvUp()
	{
		return Generate(c_effectRoot + s_lvUpPath, Vector3.zero);
	}

	public static GameObject GenerateResurrect(Vector3 pos)
	{
		return Generate(c_effectRoot + s_resurrectPath, pos);
	}

	public static GameObject GenerateEnchantWeaponCat(int index)
	{
		return Generate(c_effectRoot + s_enchantWeaponCatPath + index, Vector3.zero);
	}

	public static GameObject GenerateEnchantWeaponChipmunk(int index)
	{
		return Generate(c_effectRoot + s_enchantWeaponChipmunkPath + index, Vector3.zero);
	}

	public static GameObject GenerateEnchantWeaponBear(int index)
	{
		return Generate(c_effectRoot + s_enchantWeaponBearPath + index, Vector3.zero);
	}

	public static GameObject GenerateEnchantArmor(int index)
	{
		return Generate(c_effectRoot + s_enchantArmorPath + index, Vector3.zero);
	}

	// Loads a job's defence buff effect ahead, so that a later GenerateDefenseBuf need not.
	public static void RegistDefenseBuf(PC_JOB job)
	{
		// A failed load stores null for the job, so the next call tries loading again.
		if (s_defenseBufPrefabs.ContainsKey(job) && s_defenseBufPrefabs[job] != null)
			return;
		s_defenseBufPrefabs[job] = FileSystemUtil.Load(c_effectRoot + s_defenseBufPath + (int)job) as GameObject;
	}

	public static GameObject GenerateDefenseBuf(PC_JOB job)
	{
		RegistDefenseBuf(job);
		// The key is always present here, because RegistDefenseBuf writes it whenever it was
		// missing or null.
		GameObject prefab = s_defenseBufPrefabs[job];
		if (prefab == null)
			return null;
		GameObject go = (GameObject)Instantiate(prefab);
		// No position is set, so the copy keeps the prefab's own.
		go.transform.parent = Instance.transform;
		return go;
	}

	static GameObject Generate(string path, Vector3 pos)
	{
		GameObject prefab = FileSystemUtil.Load(path) as GameObject;
		if (prefab == null)
		{
			DebugUtil.Error("EffectManager : file not exist path = " + path);
			return null;
		}
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.position = pos;
		// Going through Instance lets these static calls work with no manager in the scene, since
		// one is made first.
		go.transform.parent = Instance.transform;
		return go;
	}
}
