// Stand-in for the object pool's extension methods: Spawn reuses a recycled instance or instantiates the
// prefab, Recycle deactivates an instance and keeps it for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<Component, List<Component>> pools = new Dictionary<Component, List<Component>>();
	static readonly Dictionary<Component, Component> prefabs = new Dictionary<Component, Component>();

	public static void CreatePool<T>(this T prefab) where T : Component
	{
		if (!pools.ContainsKey(prefab)) pools[prefab] = new List<Component>();
	}

	public static T Spawn<T>(this T prefab) where T : Component
	{
		List<Component> pool = pools[prefab];
		pool.RemoveAll(o => o == null);
		T obj = pool.Count > 0 ? (T)pool[pool.Count - 1] : Object.Instantiate(prefab);
		pool.Remove(obj);
		prefabs[obj] = prefab;
		obj.gameObject.SetActive(true);
		return obj;
	}

	public static void Recycle<T>(this T obj) where T : Component
	{
		pools[prefabs[obj]].Add(obj);
		obj.gameObject.SetActive(false);
	}
}
