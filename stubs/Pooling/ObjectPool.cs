// Stand-in for the community pooling helper's GameObject.Spawn() / GameObject.Recycle()
// extension methods. Spawn hands back a pooled instance of the prefab (recycled in an earlier
// frame and not destroyed since) or else a new Object.Instantiate copy; either way the instance
// is put at the root at local position zero with no rotation and activated (the scene's prefabs
// are inactive templates). Recycle moves an instance Spawn made to the root (the helper keeps it
// under its pool object), deactivates it and pools it; anything else it is given is destroyed.
// Waiting a frame before reuse means an instance recycled and then destroyed in the same frame
// (destruction happens at the end of the frame) is never handed out again.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	struct Pooled
	{
		public GameObject instance;
		public int frame;
	}

	static readonly Dictionary<GameObject, List<Pooled>> _pooled =
		new Dictionary<GameObject, List<Pooled>>(ReferenceEqualityComparer.Instance);
	static readonly Dictionary<GameObject, GameObject> _spawned =
		new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

	public static GameObject Spawn(this GameObject prefab)
	{
		GameObject instance = TakePooled(prefab);
		if (instance == null)
		{
			instance = Object.Instantiate(prefab);
		}
		_spawned[instance] = prefab;
		Transform transform = instance.transform;
		transform.SetParent(null);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		instance.SetActive(true);
		return instance;
	}

	public static void Recycle(this GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject prefab;
		if (!_spawned.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj);
			return;
		}
		_spawned.Remove(obj);
		obj.transform.SetParent(null);
		obj.SetActive(false);
		List<Pooled> list;
		if (!_pooled.TryGetValue(prefab, out list))
		{
			list = new List<Pooled>();
			_pooled[prefab] = list;
		}
		list.Add(new Pooled { instance = obj, frame = Time.frameCount });
	}

	static GameObject TakePooled(GameObject prefab)
	{
		List<Pooled> list;
		if (!_pooled.TryGetValue(prefab, out list))
		{
			return null;
		}
		for (int i = 0; i < list.Count; i++)
		{
			Pooled pooled = list[i];
			if (pooled.instance == null)
			{
				list.RemoveAt(i--);
			}
			else if (pooled.frame < Time.frameCount)
			{
				list.RemoveAt(i);
				return pooled.instance;
			}
		}
		return null;
	}
}
