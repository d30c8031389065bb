using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pool per prefab in objectPrefabs, found by the prefab's name. Pooled copies are renamed to
/// the prefab's name and kept, inactive, under a container object.
/// </summary>
public class ObjectPool : MonoBehaviour {

	public static ObjectPool Instance {
		get;
		private set;
	}

	public GameObject[] objectPrefabs;
	private List<GameObject>[] pooledObjects;
	protected GameObject containerObject;

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// The container and one list per prefab are made at first use, once objectPrefabs is filled.
	/// </summary>
	void MakePools () {
		if (pooledObjects != null) {
			return;
		}
		containerObject = new GameObject("ObjectPool");
		pooledObjects = new List<GameObject>[objectPrefabs.Length];
		for (int i = 0; i < objectPrefabs.Length; i++) {
			pooledObjects[i] = new List<GameObject>();
		}
	}

	/// <summary>
	/// Returns a pooled copy of the prefab named objectType, made active so its OnEnable runs, or a
	/// new active copy when none is pooled. The caller positions it afterwards. Null for an
	/// unknown name.
	/// </summary>
	public GameObject GetObjectForType (string objectType) {
		MakePools();
		for (int i = 0; i < objectPrefabs.Length; i++) {
			if (objectPrefabs[i].name == objectType) {
				if (pooledObjects[i].Count > 0) {
					GameObject pooledObject = pooledObjects[i][0];
					pooledObjects[i].RemoveAt(0);
					pooledObject.transform.parent = null;
					pooledObject.SetActive(true);
					return pooledObject;
				}
				return NewCopy(objectPrefabs[i]);
			}
		}
		Debug.Log("ObjectPool: no prefab named " + objectType);
		return null;
	}

	/// <summary>
	/// A new active copy that is not taken from the pool; PoolObject can still keep it later.
	/// </summary>
	public GameObject CreatePrefab (string objectType) {
		for (int i = 0; i < objectPrefabs.Length; i++) {
			if (objectPrefabs[i].name == objectType) {
				return NewCopy(objectPrefabs[i]);
			}
		}
		Debug.Log("ObjectPool: no prefab named " + objectType);
		return null;
	}

	/// <summary>
	/// Deactivates obj and keeps it under the container. An object already pooled is not added
	/// twice; one whose name matches no prefab is left as it is.
	/// </summary>
	public void PoolObject (GameObject obj) {
		MakePools();
		for (int i = 0; i < objectPrefabs.Length; i++) {
			if (objectPrefabs[i].name == obj.name) {
				obj.SetActive(false);
				obj.transform.parent = containerObject.transform;
				obj.transform.position = containerObject.transform.position;
				if (!pooledObjects[i].Contains(obj)) {
					pooledObjects[i].Add(obj);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Renamed to the prefab's name because pool lookups match by name and Instantiate appends
	/// "(Clone)".
	/// </summary>
	GameObject NewCopy (GameObject prefab) {
		GameObject newObj = Instantiate(prefab);
		newObj.name = prefab.name;
		newObj.SetActive(true);
		return newObj;
	}
}
