// Stand-in of LoopScrollRect's SG helpers (SG.InitOnStart, SG.ResourceManager, SG.PoolObject): a plain replacement that lets
// the project's code run; not the real library.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SG
{
	// Fills the list on Start; Refresh fills it again with the scroll rect's current totalCount.
	[DisallowMultipleComponent]
	public class InitOnStart : MonoBehaviour
	{
		public int totalCount = -1;

		void Start()
		{
			LoopScrollRect ls = GetComponent<LoopScrollRect>();
			if (totalCount >= 0)
				ls.totalCount = totalCount;
			ls.RefillCells();
		}

		public void Refresh()
		{
			GetComponent<LoopScrollRect>().RefillCells();
		}
	}

	public class PoolObject : MonoBehaviour
	{
		public string poolName;
	}

	// Pools of cells by prefab path (Resources.Load), kept inactive under one object that outlives scene loads.
	public class ResourceManager : MonoBehaviour
	{
		static ResourceManager mInstance;

		public static ResourceManager Instance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject go = new GameObject("ResourceManager");
					mInstance = go.AddComponent<ResourceManager>();
					DontDestroyOnLoad(go);
				}
				return mInstance;
			}
		}

		class Pool
		{
			public GameObject prefab;
			public Stack<GameObject> free = new Stack<GameObject>();
		}

		readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

		public void InitPool(string poolName, int size)
		{
			if (pools.ContainsKey(poolName))
				return;
			GameObject prefab = Resources.Load<GameObject>(poolName);
			if (prefab == null)
			{
				Debug.LogError("[ResourceManager] Invalid prefab name for pooling :" + poolName);
				return;
			}
			pools[poolName] = new Pool { prefab = prefab };
		}

		public GameObject GetObjectFromPool(string poolName, bool autoActive = true, int autoCreate = 0)
		{
			if (!pools.ContainsKey(poolName))
				InitPool(poolName, autoCreate);
			Pool pool;
			if (!pools.TryGetValue(poolName, out pool))
				return null;
			GameObject go = null;
			while (go == null && pool.free.Count > 0)
				go = pool.free.Pop();
			if (go == null)
			{
				go = Instantiate(pool.prefab);
				go.name = pool.prefab.name;
				PoolObject po = go.GetComponent<PoolObject>();
				if (po == null)
					po = go.AddComponent<PoolObject>();
				po.poolName = poolName;
			}
			if (autoActive)
				go.SetActive(true);
			return go;
		}

		public void ReturnObjectToPool(GameObject go)
		{
			PoolObject po = go.GetComponent<PoolObject>();
			Pool pool;
			if (po == null || !pools.TryGetValue(po.poolName, out pool))
			{
				Destroy(go);
				return;
			}
			go.SetActive(false);
			go.transform.SetParent(transform, false);
			pool.free.Push(go);
		}
	}
}
