// Stand-in for the PoolManager plug-in (PathologicalGames): named pools that spawn copies of their prefabs
// (Object.Instantiate) and despawn them (deactivated, kept for reuse), with preloading, limits and culling.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	/// The pools by name; a SpawnPool adds itself when it wakes and leaves when destroyed.
	public class SpawnPoolsDict : IEnumerable<KeyValuePair<string, SpawnPool>>
	{
		readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

		/// A new pool on a new object of that name.
		public SpawnPool Create(string poolName) { return Create(poolName, new GameObject(poolName)); }

		/// A new pool on the given object.
		public SpawnPool Create(string poolName, GameObject owner)
		{
			SpawnPool pool = owner.AddComponent<SpawnPool>();
			Remove(pool);
			pool.poolName = poolName;
			Add(pool);
			return pool;
		}

		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool;
				if (!TryGetValue(key, out pool)) throw new KeyNotFoundException("A pool with the name '" + key + "' does not exist");
				return pool;
			}
		}

		public bool TryGetValue(string poolName, out SpawnPool spawnPool)
		{
			if (m_pools.TryGetValue(poolName, out spawnPool) && spawnPool != null) return true;
			spawnPool = null;
			return false;
		}

		public ICollection<SpawnPool> Values { get { return m_pools.Values; } }

		public bool Destroy(string poolName)
		{
			SpawnPool pool;
			if (!TryGetValue(poolName, out pool)) return false;
			Object.Destroy(pool.gameObject);
			m_pools.Remove(poolName);
			return true;
		}

		public void DestroyAll()
		{
			foreach (SpawnPool pool in new List<SpawnPool>(m_pools.Values)) if (pool != null) Object.Destroy(pool.gameObject);
			m_pools.Clear();
		}

		internal void Add(SpawnPool pool)
		{
			if (m_pools.ContainsKey(pool.poolName) && m_pools[pool.poolName] != null && m_pools[pool.poolName] != pool)
				Debug.LogError("A pool with the name '" + pool.poolName + "' already exists");
			else m_pools[pool.poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool known;
			if (pool.poolName != null && m_pools.TryGetValue(pool.poolName, out known) && (known == pool || known == null)) m_pools.Remove(pool.poolName);
		}

		public IEnumerator<KeyValuePair<string, SpawnPool>> GetEnumerator() { return m_pools.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// The instances of one prefab in a pool, and how many to preload, keep and allow.
	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		public bool limitInstances;
		public int limitAmount = 100;
		public bool limitFIFO;
		public bool cullDespawned;
		public int cullAbove = 50;
		public int cullDelay = 60;
		public int cullMaxPerPass = 5;
		public bool _logMessages;

		internal SpawnPool m_spawnPool;
		internal readonly List<Transform> m_spawned = new List<Transform>();
		internal readonly List<Transform> m_despawned = new List<Transform>();
		internal float m_cullAt = -1f;

		public PrefabPool() { }
		public PrefabPool(Transform prefab) { this.prefab = prefab; }

		public int totalCount { get { return m_spawned.Count + m_despawned.Count; } }

		internal Transform NewInstance()
		{
			Transform inst = Object.Instantiate(prefab);
			inst.name = prefab.name + (totalCount + 1).ToString("000");
			inst.SetParent(m_spawnPool.group, false);
			if (m_spawnPool.matchPoolScale) inst.localScale = Vector3.one;
			return inst;
		}

		internal void Preload()
		{
			while (totalCount < preloadAmount)
			{
				Transform inst = NewInstance();
				inst.gameObject.SetActive(false);
				m_despawned.Add(inst);
			}
		}

		/// A despawned instance, else a new one; null at the limit unless FIFO recycles the oldest.
		internal Transform Take()
		{
			m_despawned.RemoveAll(t => t == null);
			m_spawned.RemoveAll(t => t == null);
			Transform inst;
			if (m_despawned.Count > 0)
			{
				inst = m_despawned[0];
				m_despawned.RemoveAt(0);
			}
			else if (limitInstances && totalCount >= limitAmount)
			{
				if (!limitFIFO || m_spawned.Count == 0)
				{
					if (_logMessages) Debug.Log("SpawnPool " + m_spawnPool.poolName + ": limit of " + limitAmount + " " + prefab.name + " reached");
					return null;
				}
				inst = m_spawned[0];
				m_spawned.RemoveAt(0);
				inst.gameObject.SetActive(false);
			}
			else inst = NewInstance();
			m_spawned.Add(inst);
			return inst;
		}

		internal bool Give(Transform inst)
		{
			if (!m_spawned.Remove(inst)) return false;
			m_despawned.Add(inst);
			inst.gameObject.SetActive(false);
			inst.SetParent(m_spawnPool.group, false);
			if (cullDespawned && totalCount > cullAbove && m_cullAt < 0f) m_cullAt = Time.time + cullDelay;
			return true;
		}

		/// Destroys idle instances above cullAbove, cullMaxPerPass at a time, once cullDelay has passed.
		internal void Cull()
		{
			if (m_cullAt < 0f || Time.time < m_cullAt) return;
			for (int n = 0; n < cullMaxPerPass && totalCount > cullAbove && m_despawned.Count > 0; n++)
			{
				Transform inst = m_despawned[0];
				m_despawned.RemoveAt(0);
				if (inst != null) Object.Destroy(inst.gameObject);
			}
			m_cullAt = totalCount > cullAbove && m_despawned.Count > 0 ? Time.time + cullDelay : -1f;
		}
	}

	public class SpawnPool : MonoBehaviour, IEnumerable<Transform>
	{
		public string poolName = "";
		public bool matchPoolScale;
		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
		/// The prefabs of the pool by name.
		public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

		readonly List<PrefabPool> m_prefabPools = new List<PrefabPool>();
		readonly List<KeyValuePair<Transform, float>> m_delayed = new List<KeyValuePair<Transform, float>>();

		public Transform group { get { return transform; } }

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
			PoolManager.Pools.Add(this);
		}

		/// Sets up the prefab pools listed in the options (ones already set up are kept).
		void Start()
		{
			foreach (PrefabPool pp in _perPrefabPoolOptions.ToArray()) CreatePrefabPool(pp);
		}

		void Update()
		{
			for (int i = m_delayed.Count - 1; i >= 0; i--)
			{
				if (i >= m_delayed.Count || Time.time < m_delayed[i].Value) continue;
				Transform inst = m_delayed[i].Key;
				m_delayed.RemoveAt(i);
				if (inst != null) Despawn(inst);
			}
			foreach (PrefabPool pp in m_prefabPools) pp.Cull();
		}

		void OnDestroy() { PoolManager.Pools.Remove(this); }

		/// Adds a prefab's pool and preloads its instances.
		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (prefabPool == null || prefabPool.prefab == null || GetPrefabPool(prefabPool.prefab) != null) return;
			prefabPool.m_spawnPool = this;
			m_prefabPools.Add(prefabPool);
			prefabs[prefabPool.prefab.name] = prefabPool.prefab;
			prefabPool.Preload();
		}

		public PrefabPool GetPrefabPool(Transform prefab)
		{
			return m_prefabPools.Find(pp => pp.prefab == prefab);
		}

		public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, null); }

		/// An active copy of the prefab at the given world position under the parent (else the pool); null at a hard limit.
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			PrefabPool pp = GetPrefabPool(prefab);
			if (pp == null)
			{
				pp = new PrefabPool(prefab);
				CreatePrefabPool(pp);
			}
			Transform inst = pp.Take();
			if (inst == null) return null;
			if (parent != null) inst.SetParent(parent, false);
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			return inst;
		}

		public bool IsSpawned(Transform instance)
		{
			return instance != null && m_prefabPools.Exists(pp => pp.m_spawned.Contains(instance));
		}

		/// Deactivates the instance and keeps it for reuse.
		public void Despawn(Transform instance)
		{
			m_delayed.RemoveAll(p => p.Key == instance);
			foreach (PrefabPool pp in m_prefabPools) if (pp.Give(instance)) return;
			Debug.LogError("SpawnPool " + poolName + ": " + (instance != null ? instance.name : "null") + " was not spawned by this pool");
		}

		public void Despawn(Transform instance, float seconds)
		{
			if (seconds <= 0f) { Despawn(instance); return; }
			m_delayed.Add(new KeyValuePair<Transform, float>(instance, Time.time + seconds));
		}

		public void DespawnAll()
		{
			foreach (PrefabPool pp in m_prefabPools)
				foreach (Transform inst in pp.m_spawned.ToArray()) if (inst != null) Despawn(inst);
		}

		/// The spawned instances.
		public IEnumerator<Transform> GetEnumerator()
		{
			foreach (PrefabPool pp in m_prefabPools) foreach (Transform t in pp.m_spawned.ToArray()) yield return t;
		}
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
