// Stand-in for the TrashMan recycle-pool plugin: spawn reuses a despawned (inactive) copy of the same prefab, else
// instantiates one; despawn deactivates a copy and keeps it for the next spawn. Pooled copies destroyed since (by a
// scene load) are skipped.
using System.Collections.Generic;
using UnityEngine;

public class TrashMan
{
	private static readonly Dictionary<GameObject, Stack<GameObject>> pools =
		new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);
	private static readonly Dictionary<GameObject, GameObject> prefabOf =
		new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

	public static GameObject spawn(GameObject prefab)
	{
		GameObject go = Reuse(prefab);
		if (go == null)
		{
			go = Object.Instantiate(prefab);
			prefabOf[go] = prefab;
		}
		else
			go.SetActive(true);

		return go;
	}

	public static GameObject spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		GameObject go = Reuse(prefab);
		if (go == null)
		{
			go = (GameObject)Object.Instantiate(prefab, position, rotation);
			prefabOf[go] = prefab;
		}
		else
		{
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActive(true);
		}

		return go;
	}

	public static void despawn(GameObject go)
	{
		if (go == null)
			return;

		GameObject prefab;
		if (!prefabOf.TryGetValue(go, out prefab))
		{
			Object.Destroy(go);
			return;
		}

		Stack<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
			pools[prefab] = pool = new Stack<GameObject>();

		if (pool.Contains(go))
			return;

		go.SetActive(false);
		pool.Push(go);
	}

	private static GameObject Reuse(GameObject prefab)
	{
		Stack<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
			return null;

		while (pool.Count > 0)
		{
			GameObject go = pool.Pop();
			if (go != null)
				return go;

			prefabOf.Remove(go);
		}

		return null;
	}
}
