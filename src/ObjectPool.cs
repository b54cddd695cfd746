/*
 * Holds a capped list of objects for reuse; Start must run first, since it creates the list and
 * raises PoolSize to at least MaxSpawn. inPool tracks the list's count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class ObjectPool<T> {

	//STATE
	public List<T> InactiveList;
	public int MaxSpawn = 0;
	public int PoolSize = 0;
	int inPool = 0;

	public void Start() {

		if (PoolSize < MaxSpawn) {
			PoolSize = MaxSpawn;
		}
		InactiveList = new List<T> ();
	}

	/// <summary>
	/// Returns true only when this add fills the pool: with PoolSize 2, the first add returns
	/// false, the second true, and a third is dropped and returns false.
	/// </summary>
	public bool AddToPool(T obj) {

		if (inPool < PoolSize) {
			InactiveList.Add (obj);
			inPool++;

			if (inPool < PoolSize) {
				return false;
			} else {
				return true;
			}
		}

		return false;
	}

	public void ForceAddToPool(T obj) {
		PoolSize++;
		InactiveList.Add (obj);
		inPool++;
	}

	public bool CanAdd() {
		return inPool < PoolSize;
	}

	public T GetFromPool(int pos) {
		T item = InactiveList [pos];
		InactiveList.RemoveAt (pos);

		inPool--;

		return item;
	}

	/// <summary>
	/// An empty pool gives default(T), which is null for reference types.
	/// </summary>
	public T GetNextFromPool() {
		if (InactiveList.Count > 0) {
			T item = InactiveList [0];
			InactiveList.RemoveAt (0);
			inPool--;
			return item;
		}
		return default(T);
	}

	public T GetRandomFromPool() {
		if (InactiveList.Count > 0) {
			int pos = UnityEngine.Random.Range (0, InactiveList.Count);
			T item = InactiveList [pos];
			InactiveList.RemoveAt (pos);
			inPool--;
			return item;
		}
		return default(T);
	}
}
