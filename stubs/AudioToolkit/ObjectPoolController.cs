// Stand-in for the Audio Toolkit's ObjectPoolController: clones of a prefab are kept when destroyed and
// handed out again. As with the toolkit's default, a reused instance is sent Awake and a returned one
// OnDestroy, on every script of the object and its children, inactive ones included.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolController
{
	static readonly Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

	/// <summary>
	/// Makes one instance ready in the pool.
	/// </summary>
	public static void Preload(GameObject prefab)
	{
		Destroy(Instantiate(prefab, prefab.transform.position, prefab.transform.rotation));
	}

	/// <summary>
	/// An inactive pooled instance of the prefab, placed, activated and sent Awake, or else a new clone.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> pool = Pool(prefab);
		if(pool.Count == 0)
		{
			GameObject created = Object.Instantiate(prefab, position, rotation);
			_prefabOf[created] = prefab;
			return created;
		}
		GameObject reused = pool[pool.Count - 1];
		pool.RemoveAt(pool.Count - 1);
		reused.transform.position = position;
		reused.transform.rotation = rotation;
		reused.SetActive(true);
		Broadcast(reused, "Awake");
		return reused;
	}

	/// <summary>
	/// Sends OnDestroy, then deactivates the instance back into its prefab's pool.
	/// </summary>
	public static void Destroy(GameObject instance)
	{
		Broadcast(instance, "OnDestroy");
		instance.SetActive(false);
		GameObject prefab;
		if(_prefabOf.TryGetValue(instance, out prefab) && !Pool(prefab).Contains(instance))
		{
			Pool(prefab).Add(instance);
		}
	}

	static void Broadcast(GameObject instance, string message)
	{
		foreach(MonoBehaviour script in instance.transform.GetComponentsInChildren<MonoBehaviour>(true))
		{
			Runtime.Send(script, message);
		}
	}

	static List<GameObject> Pool(GameObject prefab)
	{
		List<GameObject> pool;
		if(!_pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			_pools[prefab] = pool;
		}
		return pool;
	}
}
