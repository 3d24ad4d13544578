// Stand-in for PoolManager (Path-o-logical Games, namespace PathologicalGames): named spawn pools; a pool clones a prefab or
// reactivates one of its despawned clones, and Despawn deactivates a clone and keeps it under the pool for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

		static PoolManager() { EngineLoop.Resetting += Pools.Clear; }
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		readonly Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance); // clone -> prefab
		readonly List<KeyValuePair<Transform, Transform>> despawned = new List<KeyValuePair<Transform, Transform>>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = name;
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool p;
			if (PoolManager.Pools.TryGetValue(poolName, out p) && p == this) PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(Transform prefab)
		{
			despawned.RemoveAll(d => d.Key == null);
			int i = despawned.FindIndex(d => d.Value == prefab);
			Transform clone;
			if (i >= 0) { clone = despawned[i].Key; despawned.RemoveAt(i); }
			else { clone = Instantiate(prefab); clone.parent = transform; }
			spawned[clone] = prefab;
			clone.gameObject.SetActive(true);
			return clone;
		}

		public void Despawn(Transform clone)
		{
			Transform prefab;
			if (!spawned.Remove(clone, out prefab)) { Debug.LogWarning("SpawnPool " + poolName + ": " + clone.name + " was not spawned by this pool"); return; }
			clone.gameObject.SetActive(false);
			clone.parent = transform;
			despawned.Add(new KeyValuePair<Transform, Transform>(clone, prefab));
		}
	}
}
