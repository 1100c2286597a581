// The scene TestPool as project code: the pool test object with its prefab, and a typed-in label that
// ChangedText watches.
using UnityEngine;

public static class TestPool
{
	// Called by the player (Application.LoadLevel) while the engine holds Awake back until the whole scene is set.
	public static void Load()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		GameObject prefabs = new GameObject("Prefabs");
		// Inactive before PoolItem is parented under it, so the item stays asleep as a template.
		prefabs.SetActive(false);
		GameObject item = new GameObject("PoolItem");
		item.transform.parent = prefabs.transform;
		item.AddComponent<MeshRenderer>();

		new GameObject("Test_Pool").AddComponent<Test_Pool>().prefab = item;

		GameObject input = new GameObject("Input");
		input.AddComponent<UILabel>();
		input.AddComponent<ChangedText>();
	}
}
