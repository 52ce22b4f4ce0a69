// Stand-in for the PathologicalGames PoolManager asset (an object pool): pools register under their
// poolName; Spawn reuses a despawned instance of the prefab or clones it; Despawn deactivates.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

        static PoolManager()
        {
            Host.resetting += Pools.Clear;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "Objects";

        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly HashSet<Transform> spawned = new HashSet<Transform>();

        void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out SpawnPool pool) && pool == this) PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(Transform prefab) => Spawn(prefab, prefab.position, prefab.rotation, transform);
        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform);
        public Transform Spawn(GameObject prefab, Transform parent) => Spawn(prefab.transform, prefab.transform.position, prefab.transform.rotation, parent);
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => Spawn(prefab, pos, rot, transform);
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) => Spawn(prefab.transform, pos, rot, transform);

        /// <summary>The instance is placed before it becomes active, so its OnEnable sees where it is;
        /// it is active as the prefab is.</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform instance = null;
            foreach (KeyValuePair<Transform, Transform> entry in prefabOf)
            {
                if (entry.Value == prefab && entry.Key != null && !spawned.Contains(entry.Key))
                {
                    instance = entry.Key;
                    break;
                }
            }
            if (instance == null)
            {
                instance = (Transform)Host.Clone(prefab, parent, pos, rot);
                instance.gameObject.name = prefab.gameObject.name;
                prefabOf[instance] = prefab;
            }
            else
            {
                instance.SetParent(parent, false);
                instance.position = pos;
                instance.rotation = rot;
                instance.localScale = prefab.localScale;
                instance.gameObject.SetActive(prefab.gameObject.activeSelf);
            }
            spawned.Add(instance);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, true);
        }

        public void Despawn(Transform instance, float seconds, Transform parent)
        {
            StartCoroutine(DespawnLater(instance, seconds, parent));
        }

        IEnumerator DespawnLater(Transform instance, float seconds, Transform parent)
        {
            yield return new WaitForSeconds(seconds);
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent, true);
        }

        public bool IsSpawned(Transform instance) => spawned.Contains(instance);
    }
}
