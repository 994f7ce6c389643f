using System.Collections.Generic;
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Reuses the skins, trails and spirit objects loaded from Resources. An object is free again
    /// once its user has detached and deactivated it; point data is copied per piece so no piece
    /// writes into the shared asset.
    /// </summary>
    public class ObjectPoolManager : MonoSingleton<ObjectPoolManager>
    {
        private readonly Dictionary<string, List<GameObject>> _pools = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// Resource paths are matched without regard to case, as the callers spell them both ways.
        /// </summary>
        private List<GameObject> Pool(string resourcePath)
        {
            string key = resourcePath.ToLowerInvariant();
            List<GameObject> pool;
            if (!_pools.TryGetValue(key, out pool))
            {
                pool = new List<GameObject>();
                _pools[key] = pool;
            }
            pool.RemoveAll(go => go == null);
            return pool;
        }

        public GameObject GetPooledGameObject(string resourcePath)
        {
            List<GameObject> pool = Pool(resourcePath);
            foreach (GameObject go in pool)
            {
                if (!go.activeSelf && go.transform.parent == null)
                {
                    return go;
                }
            }

            GameObject created = (GameObject)Instantiate(Resources.Load<GameObject>(resourcePath));
            pool.Add(created);
            return created;
        }

        public bool IsGameObjectPooled(string resourcePath, GameObject go)
        {
            return Pool(resourcePath).Contains(go);
        }

        /// <summary>
        /// Returns a copy of the asset for one piece; the copy's name contains "Clone", which is how
        /// its owner knows to destroy it.
        /// </summary>
        public ScriptableObject GetPooledScriptableObject(ScriptableObject original)
        {
            return Instantiate(original);
        }
    }
}
