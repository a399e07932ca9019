// Replacement for the Fast Pool asset (global FastPoolManager, FastPool, IFastPoolItem, PoolItemNotificationType): a pool keeps inactive clones of its prefab and hands them out again.
using System.Collections.Generic;
using UnityEngine;

public interface IFastPoolItem
{
	void OnFastInstantiate();
	void OnFastDestroy();
}

// Which IFastPoolItem hooks a pool calls: Interface both, OnSpawn only OnFastInstantiate, OnDespawn only OnFastDestroy; the others none (OnEnable: the items rely on their OnEnable).
public enum PoolItemNotificationType { None, NONE, Nothing, DontSendMessages, OnEnable, Interface, OnSpawn, OnDespawn }

public class FastPool
{
	private readonly GameObject _source;
	private readonly Stack<GameObject> _cache = new Stack<GameObject>();
	private Transform _cacheParent;

	public bool WarmOnLoad;
	public int PreloadCount;
	// Most clones kept in the cache (0: no limit); past it a returned clone is destroyed.
	public int Capacity;
	// Returned clones are moved under the pool's cache parent (else they stay where they are, inactive).
	public bool ParentOnCache;
	public PoolItemNotificationType NotificationType = PoolItemNotificationType.Interface;

	public FastPool(GameObject prefab)
	{
		_source = prefab;
	}

	// A pool that caches under cacheParent and is warmed at once (preloadCount clones), keeping at most capacity clones.
	public FastPool(GameObject prefab, Transform cacheParent, bool warmOnLoad, int preloadCount, int capacity)
	{
		_source = prefab;
		WarmOnLoad = warmOnLoad;
		PreloadCount = preloadCount;
		Capacity = capacity;
		Init(cacheParent);
	}

	// A pool whose returned clones are kept under the given parent.
	public FastPool(GameObject prefab, Transform cacheParent)
	{
		_source = prefab;
		_cacheParent = cacheParent;
	}

	private Transform CacheParent
	{
		get { return _cacheParent != null ? _cacheParent : FastPoolManager.Instance.transform; }
	}

	public void Init(Transform cacheParent)
	{
		_cacheParent = cacheParent;
		if (WarmOnLoad)
			while (_cache.Count < PreloadCount)
			{
				GameObject clone = Object.Instantiate(_source, CacheParent);
				clone.SetActive(false);
				_cache.Push(clone);
			}
	}

	public GameObject FastInstantiate(Transform parent = null)
	{
		GameObject clone = null;
		while (clone == null && _cache.Count > 0)
			clone = _cache.Pop();
		// a new clone wakes (Awake, its mediator's registration, Start); only a clone taken again from the cache is told OnFastInstantiate
		if (clone == null)
		{
			clone = Object.Instantiate(_source, parent);
			clone.SetActive(true);
			return clone;
		}
		Transform t = clone.transform;
		t.SetParent(parent, false);
		t.localPosition = _source.transform.localPosition;
		t.localRotation = _source.transform.localRotation;
		t.localScale = _source.transform.localScale;
		clone.SetActive(true);
		if (NotificationType == PoolItemNotificationType.Interface || NotificationType == PoolItemNotificationType.OnSpawn)
			foreach (IFastPoolItem item in clone.GetComponentsInChildren<IFastPoolItem>(true))
				item.OnFastInstantiate();
		return clone;
	}

	public GameObject FastInstantiate(Vector3 position, Quaternion rotation, Transform parent = null)
	{
		GameObject clone = FastInstantiate(parent);
		clone.transform.position = position;
		clone.transform.rotation = rotation;
		return clone;
	}

	public T FastInstantiate<T>(Transform parent = null) where T : Component
	{
		return FastInstantiate(parent).GetComponent<T>();
	}

	public T FastInstantiate<T>(Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
	{
		return FastInstantiate(position, rotation, parent).GetComponent<T>();
	}

	public T FastInstantiate<T>(Vector3 worldPosition) where T : Component
	{
		return FastInstantiate(worldPosition, _source.transform.rotation).GetComponent<T>();
	}

	public void FastDestroy(GameObject clone)
	{
		if (clone == null)
			return;
		if (NotificationType == PoolItemNotificationType.Interface || NotificationType == PoolItemNotificationType.OnDespawn)
			foreach (IFastPoolItem item in clone.GetComponentsInChildren<IFastPoolItem>(true))
				item.OnFastDestroy();
		clone.SetActive(false);
		if (Capacity > 0 && _cache.Count >= Capacity)
		{
			Object.Destroy(clone);
			return;
		}
		if (ParentOnCache)
			clone.transform.SetParent(CacheParent, false);
		_cache.Push(clone);
	}

	public void FastDestroy<T>(T component) where T : Component
	{
		Component c = component;
		if (c != null)
			FastDestroy(c.gameObject);
	}
}

public class FastPoolManager : MonoBehaviour
{
	private static FastPoolManager _instance;
	private readonly Dictionary<GameObject, FastPool> _pools = new Dictionary<GameObject, FastPool>();

	public static FastPoolManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("FastPoolManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<FastPoolManager>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	public static FastPool GetPool(GameObject prefab, bool initPoolIfNotExist = true)
	{
		FastPool pool;
		if (!Instance._pools.TryGetValue(prefab, out pool) && initPoolIfNotExist)
			pool = CreatePool(prefab);
		return pool;
	}

	public static FastPool GetPool(Component prefab, bool initPoolIfNotExist = true)
	{
		return GetPool(prefab.gameObject, initPoolIfNotExist);
	}

	public static FastPool CreatePool(GameObject prefab, bool warmOnLoad = true, int preloadCount = 0, int capacity = 0)
	{
		FastPool pool;
		if (Instance._pools.TryGetValue(prefab, out pool))
			return pool;
		pool = new FastPool(prefab) { WarmOnLoad = warmOnLoad, PreloadCount = preloadCount, Capacity = capacity };
		pool.Init(Instance.transform);
		Instance._pools[prefab] = pool;
		return pool;
	}
}
