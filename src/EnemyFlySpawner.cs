/*
 * Counts down a random delay between minTime and maxTime, then pulls a batch of fliers from the
 * "Objects" pool and starts a new delay.
 */
using UnityEngine;
using PathologicalGames;

public class EnemyFlySpawner : MonoBehaviour {
	public GameObject enemyFly;
	public float minTime;
	public float maxTime;
	public int maxEnemy;
	int numberEnemy;
	float timeOut;
	void Awake () {
		timeOut = Random.Range (minTime, maxTime);
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (timeOut > 0) {
			timeOut -= Time.deltaTime;
		} else {
			SpawnEnemy();
		}
	}
	void SpawnEnemy () {
		// Integer Random.Range excludes its upper bound, so maxEnemy 3 gives 1 to 3 fliers;
		// passing -i puts each flier on its own z layer: 0, -1, -2.
		int numberSpawn = Random.Range(1,maxEnemy+1);
		for (int i = 0; i < numberSpawn; i++) {
			Transform newEnemy = PoolManager.Pools["Objects"].Spawn(enemyFly);
			newEnemy.GetComponent<EnemyFlySimple>().Spawn(-i);
			newEnemy.gameObject.SetActive(true);
		}
		timeOut = Random.Range (minTime, maxTime);
	}
}
