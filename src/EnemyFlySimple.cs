using UnityEngine;
using PathologicalGames;

public class EnemyFlySimple : MonoBehaviour {
	public float speed;
	private float screenW;
	int	direction;
	bool isSpawn = false;
	void Awake () {
		// Full visible world width: orthographicSize is half the height, so height times aspect
		// gives the width.
		screenW = Camera.main.orthographicSize * Screen.width/Screen.height*2f;
	}

	void Start () {
	}
	void OnEnable () {
	}
	// Update is called once per frame
	void Update () {
		if (isSpawn) {
			// Keeps flying while within 1.2 screen widths of the camera on x, then returns itself
			// to the pool.
			if (Mathf.Abs (this.transform.position.x - Camera.main.transform.position.x) < screenW*1.2f) {
				this.transform.position += new Vector3(direction,0,0)*speed*Time.deltaTime;
			} else {
				PoolManager.Pools["Objects"].Despawn(transform);
				isSpawn = false;
			}
		}
	}
	public void Spawn (float posZ) {
		direction = Random.Range(0, 2) == 0 ? 1 : -1;
		float posY = Camera.main.transform.position.y + Random.Range(1f,4f);
		// Flips the sprite so it faces its direction of travel.
		transform.localScale = new Vector3(-direction,1,1);
		float rand = Random.Range(0.75f,0.95f);
		// Starts 75 to 95 percent of a screen width on the side opposite its heading, so it
		// crosses the camera.
		transform.position = new Vector3(rand*screenW*-direction + Camera.main.transform.position.x , posY, posZ);
		this.gameObject.SetActive(true);
		isSpawn = true;
		speed = Random.Range(2f,4f);
	}
	void OnDisable () {
		isSpawn = false;
	}
}
