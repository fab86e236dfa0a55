using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo
{
    // Pool of PoolableObjects made from the Prefabs list. An inactive pooled object is free.
    public class ObjectPooler : MonoSingleton<ObjectPooler>
    {
        public List<PoolableObject> Prefabs = new List<PoolableObject>();

        private readonly List<PoolableObject> pooledObjects = new List<PoolableObject>();

        // A free pooled T, or else a new clone of the first prefab that is a T, made under the
        // pooler. It is activated and its Init is called. Null (with an error) when no prefab is
        // a T.
        public T GetPooledObject<T>() where T : PoolableObject
        {
            // Destroyed objects (a scene object that was reparented away) are dropped.
            pooledObjects.RemoveAll(o => o == null);

            T pooled = null;
            foreach (var o in pooledObjects)
            {
                if (o is T match && !o.gameObject.activeSelf)
                {
                    pooled = match;
                    break;
                }
            }

            if (pooled == null)
            {
                var prefab = GetPrefab<T>();
                if (prefab == null)
                {
                    Debug.LogError("ObjectPooler: no prefab for " + typeof(T).Name);
                    return null;
                }

                pooled = Instantiate(prefab, transform);
                pooled.name = prefab.name;
                pooledObjects.Add(pooled);
            }

            pooled.gameObject.SetActive(true);
            pooled.Init();
            return pooled;
        }

        private T GetPrefab<T>() where T : PoolableObject
        {
            foreach (var prefab in Prefabs)
            {
                if (prefab != null && prefab is T match)
                    return match;
            }

            return null;
        }
    }
}
