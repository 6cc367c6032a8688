/*
 * Culls map particle systems and renderers by a square grid on the XZ plane around the player. At
 * Start, every particle system and renderer under the configured roots is filed into the 14-unit
 * cell holding its world position, and all cells start off. Every 0.25 seconds the cells within a
 * 3×3 block around the player's cell (5×5 while a scenema runs) are turned on and all others off.
 * A cell plays and stops its particles and toggles its renderers only when its state changes.
 * OnDestroy stops the repeating update and empties every cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// One grid cell's objects, switched on and off together.
/// </summary>
public class MapObjectCullingCell
{
	private bool mEnabled = false;
	private List<ParticleSystem> mParticles = new List<ParticleSystem>();
	private List<Renderer> mRenderers = new List<Renderer>();

	public bool enabled
	{
		get
		{
			return mEnabled;
		}
		set
		{
			// Returning early when the state is unchanged keeps particles from being restarted on
			// every culling tick.
			if (mEnabled == value)
				return;

			mEnabled = value;
			Enable(value);
		}
	}

	private void Enable(bool value)
	{
		int particleCount = mParticles.Count;
		for (int ix = 0; ix < particleCount; ++ix)
		{
			if (value)
				mParticles[ix].Play();
			else
				mParticles[ix].Stop();
		}

		int rendererCount = mRenderers.Count;
		for (int ix = 0; ix < rendererCount; ++ix)
			mRenderers[ix].enabled = value;
	}

	public void AddParticleSystem(ParticleSystem particle)
	{
		mParticles.Add(particle);
	}

	public void AddRenderer(Renderer renderer)
	{
		mRenderers.Add(renderer);
	}

	/// <summary>
	/// Applies the state even when it matches the stored one, which the property setter would skip.
	/// </summary>
	public void ForceEnable(bool value)
	{
		mEnabled = value;
		Enable(value);
	}

	/// <summary>
	/// Drops this cell's references to the particle systems and renderers.
	/// </summary>
	public void Deposit()
	{
		int count = mParticles.Count;
		for (int ix = 0; ix < count; ++ix)
			mParticles[ix] = null;
		mParticles.Clear();

		count = mRenderers.Count;
		for (int ix = 0; ix < count; ++ix)
			mRenderers[ix] = null;
		mRenderers.Clear();
	}
}


public class MapObjectCulling : MonoBehaviour
{
	/// <summary>
	/// Tick interval in seconds, cell edge length in world units, and the side length in cells of
	/// the active block for normal and cinematic play.
	/// </summary>
	protected const float c_updateTime = 0.25f;
	protected const float c_cellSize = 14;
	protected const int c_areaNormal = 3;
	protected const int c_areaCinematic = 5;

	// File name based data ( will be deleted by optimization )
	[SerializeField] private GameObject[] m_particleSystemRoots;
	[SerializeField] private GameObject[] m_rendererRoots;
	
	// Optimized Data ( runtime use )
	protected SystemManager		m_sysMgrRef;
	protected Transform			m_userTransRef;
	/// <summary>
	/// Cells exist only for keys where the scan found objects; nearby keys without a cell are
	/// ignored.
	/// </summary>
	private Dictionary<uint, MapObjectCullingCell> m_cellDict =
		new Dictionary<uint, MapObjectCullingCell>();

	struct CellPosition
	{
		public int x;
		public int z;

		public CellPosition(Vector3 pos)
		{
			// FloorToInt rounds toward negative infinity, so x = 30 gives cell 2 (30 / 14 ≈ 2.14)
			// and x = -0.5 gives cell -1.
			x = Mathf.FloorToInt(pos.x / c_cellSize);
			z = Mathf.FloorToInt(pos.z / c_cellSize);
		}

		/// <summary>
		/// Shared scratch value that GetNearbyCellKeys fills to compute neighbor keys.
		/// </summary>
		static CellPosition tempCellPos;

		public uint Key
		{
			get
			{ 
				// Packs x into the high 16 bits and adds z; for example, cell (2, 3) gives 131075.
				// A negative z is added rather than masked, so it lowers the x part: (1, -1) gives
				// 65535.
				return (uint)((x << 16) + z);
			}
		}

		public static CellPosition Quantize(Vector3 pos)
		{
			return new CellPosition(pos);
		}

		public uint[] GetNearbyCellKeys()
		{
			SystemManager systemManager = SystemManager.Instance;

			int index = 0;
			// A side of 3 gives offsets -1..1 and 9 keys; a side of 5 gives offsets -2..2 and 25
			// keys, all centered on this cell.
			int area = systemManager.scenemaRunning ? c_areaCinematic : c_areaNormal;
			int area_half = area / 2;
			uint[] keys = new uint[area * area];
			for (int ix = 0; ix < area; ++ix)
			{
				for (int iz = 0; iz < area; ++iz)
				{
					tempCellPos.x = x + ix - area_half;
					tempCellPos.z = z + iz - area_half;
					keys[index++] = tempCellPos.Key;
				}
			}

			return keys;
		}
	}

	/// <summary>
	/// Reused on every tick and cleared first, so it holds only the current block's keys.
	/// </summary>
	private HashSet<uint> keyHashMap = new HashSet<uint>();

	private MapObjectCullingCell GetOrCreateCellFromKey(uint key)
	{
		if (!m_cellDict.ContainsKey(key))
			m_cellDict[key] = new MapObjectCullingCell();

		return m_cellDict[key];
	}
	#region PrivateMethod

	void Start()
	{
		m_sysMgrRef = SystemManager.Instance;
		// Requires characterSceneMain.mainPC to exist when Start runs.
		m_userTransRef = m_sysMgrRef.characterSceneMain.mainPC.m_SelfTransform;
        
		ScanObjects();

		// Runs Update_Late by name, first at once and then every c_updateTime seconds, until
		// OnDestroy cancels it.
		InvokeRepeating("Update_Late", 0, c_updateTime);
	}

	void Update_Late()
	{
		Vector3 userPosition = m_userTransRef.position;
		CellPosition playerCellPos = CellPosition.Quantize(userPosition);
		uint[] playerAreaKeys = playerCellPos.GetNearbyCellKeys();

		int count = playerAreaKeys.Length;
		keyHashMap.Clear();
		for (int ix = 0; ix < count; ++ix)
			keyHashMap.Add(playerAreaKeys[ix]);

		foreach (var it in m_cellDict)
		{
			// Every known cell is set on every tick; cells outside the block are switched off.
			it.Value.enabled = keyHashMap.Contains(it.Key);
		}


	}

	void OnDestroy()
	{
		CancelInvoke();

		foreach (var it in m_cellDict)
		{
			it.Value.Deposit();
		}
	}

	void ScanObjects()
	{
		int count = m_particleSystemRoots.Length;
		for( int ix = 0; ix < count; ++ix )
			ScanParticleSystem(m_particleSystemRoots[ix] );

		count = m_rendererRoots.Length;
		for (int ix = 0; ix < count; ++ix)
			ScanRenderer(m_rendererRoots[ix]);

		foreach( var it in m_cellDict )
		{
			// Cells are created with mEnabled false, so the setter would skip them; forcing false
			// stops and hides their objects until the player comes near.
			it.Value.ForceEnable( false );
		}
	}


	void ScanParticleSystem(GameObject obj)
	{
		ParticleSystem[] psArray = obj.GetComponentsInChildren<ParticleSystem>();
		{
			int count = psArray.Length;
			for( int ix = 0; ix < count; ++ix )
			{
				ParticleSystem particle = psArray[ix];

				Vector3 particlePos = particle.transform.position;
				var cell = GetOrCreateCellFromKey(
					CellPosition.Quantize(particlePos).Key);

				cell.AddParticleSystem(particle);
			}
		}
	}

	void ScanRenderer(GameObject obj)
	{
		Renderer[] rendererArray = obj.GetComponentsInChildren<Renderer>();
		{
			int count = rendererArray.Length;
			for( int ix = 0; ix < count; ++ix )
			{
				Renderer renderer = rendererArray[ix];

				Vector3 rendererPos = renderer.transform.position;
				var cell = GetOrCreateCellFromKey(
					CellPosition.Quantize(rendererPos).Key);

				cell.AddRenderer(renderer);
			}
		}
	}

	#endregion PrivateMethod
}
