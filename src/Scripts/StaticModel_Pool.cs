/*
 * Runs a pool of prefab instances. initialise creates each instance inactive and wraps it in a
 * StaticModel_PoolItem. fetch marks the first free item as in use and activates its object.
 * release and releaseAll clear the flag and deactivate the object, and destroy removes the objects
 * and empties the list. itemsUsed and itemsFree scan the inUse flags each time they are read.
 */
using UnityEngine;
using System.Collections.Generic;

// A fixed number of instances of one prefab, made once and handed out again and again.
// fetch answers null when every instance is in use; release gives one back.
public class StaticModel_Pool
{
	private List<IPoolItem> _items = new List<IPoolItem>();

	public List<IPoolItem> items
	{
		get { return _items; }
	}

	public int itemsMax
	{
		get { return _items.Count; }
	}

	public int itemsUsed
	{
		get
		{
			int used = 0;
			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i].inUse)
					used++;
			}
			return used;
		}
	}

	public int itemsFree
	{
		get { return itemsMax - itemsUsed; }
	}

	public void initialise(int count, GameObject prefab)
	{
		// A negative count gives an empty list instead of an exception from the capacity argument.
		// A null prefab also leaves the pool empty.
		_items = new List<IPoolItem>(Mathf.Max(count, 0));

		if (prefab == null)
			return;

		for (int i = 0; i < count; i++)
		{
			GameObject instance = (GameObject)Object.Instantiate(prefab);
			instance.SetActive(false);
			_items.Add(new StaticModel_PoolItem(instance));
		}
	}

	public IPoolItem fetch()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			IPoolItem item = _items[i];
			// Items whose object has been destroyed are skipped, so fetch can answer null while
			// itemsFree, which counts only flags, is still above zero.
			if (item.inUse == false && item.prefabInstance != null)
			{
				item.inUse = true;
				item.prefabInstance.SetActive(true);
				return item;
			}
		}

		return null;
	}

	public void release(IPoolItem item)
	{
		// An item from another pool is ignored rather than deactivated.
		if (item == null || _items.Contains(item) == false)
			return;

		item.inUse = false;
		if (item.prefabInstance != null)
			item.prefabInstance.SetActive(false);
	}

	public void releaseAll()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			release(_items[i]);
		}
	}

	public IPoolItem find(GameObject instance)
	{
		if (instance == null)
			return null;

		for (int i = 0; i < _items.Count; i++)
		{
			if (_items[i].prefabInstance == instance)
				return _items[i];
		}
		return null;
	}

	public void destroy()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			if (_items[i].prefabInstance != null)
				Object.Destroy(_items[i].prefabInstance);
		}
		// After this, itemsMax is 0 and fetch answers null until initialise is called again.
		_items.Clear();
	}
}
