using UnityEngine;

public class StaticModel_PoolItem : IPoolItem
{
	private GameObject _prefabInstance;
	private bool _inUse;

	public StaticModel_PoolItem(GameObject instance)
	{
		_prefabInstance = instance;
		_inUse = false;
	}

	public GameObject prefabInstance
	{
		get { return _prefabInstance; }
	}

	public bool inUse
	{
		get { return _inUse; }
		set { _inUse = value; }
	}

	// Turns every renderer of the object and of its children on or off.
	public void SetRenderers(GameObject obj, bool enable)
	{
		// obj need not be prefabInstance; any object works.
		if (obj == null)
			return;

		// Renderers under inactive children are not returned here, so they keep their state.
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = enable;
		}
	}
}
