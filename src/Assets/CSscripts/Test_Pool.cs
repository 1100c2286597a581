/*
 * Test scene for StaticModel_Pool. Start fills a pool of ten from the prefab, and OnGUI shows its
 * max, used and free counts. GET fetches an item and drops it at a random spot, and REL releases
 * the first item found in use.
 */
using UnityEngine;

public class Test_Pool : MonoBehaviour {
	public GameObject prefab;
	StaticModel_Pool _pool;

	void Start () {
		_pool = new StaticModel_Pool();
		_pool.initialise(10,prefab);
	}

	void OnGUI()
	{
		GUI.Label(new Rect(10,10,400,20),"MAX:" + _pool.itemsMax);
		GUI.Label(new Rect(10,30,400,20),"USE:" + _pool.itemsUsed);
		GUI.Label(new Rect(10,50,400,20),"FRE:" + _pool.itemsFree);


		if(GUI.Button(new Rect(10,100,100,20),"GET")){
			StaticModel_PoolItem item = (StaticModel_PoolItem)_pool.fetch();
			if(item != null){
				item.prefabInstance.transform.position = new Vector3(Random.Range(-5f,5f),0f,Random.Range(-5f,5f));
			}
		}

		if(GUI.Button(new Rect(10,130,100,20),"REL")){
			foreach (StaticModel_PoolItem item in _pool.items) {
				if(item.inUse){
					_pool.release(item);
					break;
				}
			}
		}
	}
}
