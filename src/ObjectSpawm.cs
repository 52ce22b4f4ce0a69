using UnityEngine;
using PathologicalGames;

public class ObjectSpawm : MonoBehaviour {
	public ObjectSpawner spawner;
	public bool isInit = false;

	public string poolName = "Objects";

	// Use this for initialization
	void Start () {
		// Set in Start so a disable before first start does not despawn.
		isInit = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDisable(){
		// Despawns only what this pool actually spawned, so objects not created by the pool are
		// left alone.
		if (isInit && PoolManager.Pools.ContainsKey (poolName) && PoolManager.Pools [poolName].IsSpawned (this.transform)) {
			PoolManager.Pools [poolName].Despawn(this.transform);
		}
	}
}
