using PathologicalGames;
using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// Spawns by prefab name from one of the scene's SpawnPools. The pool is looked up on first use,
    /// so this may be made before the pool wakes. A prefab that the pool lists in its options but has
    /// not set up yet is set up on its first spawn.
    /// </summary>
    public class WelbeBex_Pool
    {
        private string m_PoolName;
        private SpawnPool m_Pool;

        public WelbeBex_Pool(string poolName)
        {
            m_PoolName = poolName;
        }

        private SpawnPool Pool
        {
            get
            {
                if (m_Pool == null)
                    PoolManager.Pools.TryGetValue(m_PoolName, out m_Pool);
                return m_Pool;
            }
        }

        /// <summary>
        /// An active copy of the named prefab, or null (logged) when the pool or prefab is missing.
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            SpawnPool pool = Pool;
            if (pool == null)
            {
                Utility.Debug.Log("Pool - not found the pool: " + m_PoolName, Utility.Debug.ENUM_LOG_MODE.ERROR);
                return null;
            }

            Transform prefab;
            if (!pool.prefabs.TryGetValue(prefabName, out prefab))
            {
                PrefabPool options = pool._perPrefabPoolOptions.Find(p => p.prefab != null && p.prefab.name == prefabName);
                if (options == null)
                {
                    Utility.Debug.Log("Pool - not found the prefab: " + m_PoolName + "/" + prefabName, Utility.Debug.ENUM_LOG_MODE.ERROR);
                    return null;
                }
                pool.CreatePrefabPool(options);
                prefab = options.prefab;
            }
            return pool.Spawn(prefab);
        }

        public T Spawn<T>(string prefabName) where T : Component
        {
            Transform t = Spawn(prefabName);
            return t == null ? null : t.GetComponent<T>();
        }

        /// <summary>
        /// Only an instance that this pool spawned and has not despawned yet goes back.
        /// </summary>
        public void Despawn(Transform instance)
        {
            SpawnPool pool = Pool;
            if (pool != null && pool.IsSpawned(instance))
                pool.Despawn(instance);
        }

        /// <summary>
        /// Lets go of the pool. The pool is shared, so what it spawned stays where it is.
        /// </summary>
        public void Release()
        {
            m_Pool = null;
        }
    }
}
