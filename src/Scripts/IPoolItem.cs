using UnityEngine;

// One object kept by a pool: the instance it hands out and whether it is handed out now.
public interface IPoolItem
{
	GameObject prefabInstance { get; }
	bool inUse { get; set; }
}
