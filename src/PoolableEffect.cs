using System.Collections.Generic;
using UnityEngine;

// An effect that, once finished, sleeps in a pool (one per key) and is handed out again instead of being re-made.
public class PoolableEffect : MonoBehaviour
{
	static Dictionary<object, List<PoolableEffect>> s_pools = new Dictionary<object, List<PoolableEffect>>();
	static List<System.Type> s_keyTypes = new List<System.Type>();

	private bool m_isPooled = false;

	protected bool isPooled
	{
		get { return m_isPooled; }
	}

	// A sleeping effect is one whose animation was stopped and switched off.
	public virtual bool isUsable
	{
		get
		{
			Animation ani = GetComponentInChildren<Animation>();
			return ani != null && ani.enabled == false && ani.isPlaying == false;
		}
	}

	public virtual void SleepToPool()
	{
		enabled = false;
	}

	public virtual void ResetForReUse()
	{
		enabled = true;
	}

	// One key per effect type and id.
	public static int GeneratePoolKey<T>(int id) where T : PoolableEffect
	{
		int typeIndex = s_keyTypes.IndexOf(typeof(T));
		if (typeIndex < 0)
		{
			s_keyTypes.Add(typeof(T));
			typeIndex = s_keyTypes.Count - 1;
		}
		return ((typeIndex + 1) << 16) | (id & 0xFFFF);
	}

	public static GameObject GetOrCreateEffect(string poolKey, GameObject prefab, int maxCount = 0)
	{
		return GetOrCreate(poolKey, prefab, maxCount);
	}

	// maxCount > 0 caps the pool: when every instance is busy, the oldest one is restarted.
	public static GameObject GetOrCreateEffect(int poolKey, GameObject prefab, int maxCount = 0)
	{
		return GetOrCreate(poolKey, prefab, maxCount);
	}

	static GameObject GetOrCreate(object poolKey, GameObject prefab, int maxCount)
	{
		List<PoolableEffect> pool;
		if (!s_pools.TryGetValue(poolKey, out pool))
		{
			pool = new List<PoolableEffect>();
			s_pools.Add(poolKey, pool);
		}
		pool.RemoveAll(delegate(PoolableEffect e) { return e == null; });

		foreach (PoolableEffect effect in pool)
		{
			if (effect.isUsable)
			{
				effect.ResetForReUse();
				return effect.gameObject;
			}
		}

		if (maxCount > 0 && pool.Count >= maxCount)
		{
			PoolableEffect oldest = pool[0];
			pool.RemoveAt(0);
			pool.Add(oldest);
			oldest.ResetForReUse();
			return oldest.gameObject;
		}

		GameObject instance = (GameObject)Object.Instantiate(prefab);
		PoolableEffect created = instance.GetComponent<PoolableEffect>();
		if (created != null)
		{
			created.m_isPooled = true;
			pool.Add(created);
		}
		return instance;
	}
}
