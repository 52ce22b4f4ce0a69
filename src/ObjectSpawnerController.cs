/*
 * Spawns level objects from a LevelObjectsConfig by camera distance, and keeps a PolygonCollider2D
 * holding the collider shapes of objects not yet spawned. Start copies the config entries into
 * data and counts those with collider points. LateUpdate walks data backward and spawns from the
 * "Objects" pool each entry inside its camera-anchored distance and minDistance, removing it from
 * data. After any spawn, DrawObjectCollider rebuilds the polygon paths from the remaining entries.
 * numberPathCount must therefore equal the number of remaining entries that have points.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectSpawnerController : MonoBehaviour
{
	public LevelObjectsConfig config;
	
	public List<ObjectSpawnData> data = new List<ObjectSpawnData>();

    public PolygonCollider2D polygonCollider;
    public Vector3 offSet;
    public CamPos posWithCam = CamPos.Post;
    private float camPosFactor;
    private bool isSpawned;
    private float distance;
	private float minDistance;

	private float minDistancePos;
	private float minDistancePre;
	private float minDistanceCenter;
	private float distancePos;
	private float distancePre;
	private float distanceCenter;
    protected Transform enemySpawn;
	public int numberPathCount = 0;
	private Vector2[] listPoint = new Vector2[4];
    public virtual void Awake()
    {
        Camera mainCam = Camera.main;
        // Only the offset for this component's posWithCam is computed; the other two fields stay
        // 0. In LateUpdate, entries with a different camPos therefore compare against 0.
        if (posWithCam == CamPos.Pre)
        {
            camPosFactor = -1.4f;
            distancePre = mainCam.orthographicSize * camPosFactor * Screen.width / Screen.height;
        }
        else if(posWithCam == CamPos.Post)
        {
            camPosFactor = 1.4f;
            distancePos = mainCam.orthographicSize * camPosFactor * Screen.width / Screen.height;
        }
        else{
            camPosFactor = 0;
            distanceCenter = mainCam.orthographicSize * camPosFactor * Screen.width / Screen.height;
        }


        // 1.5 half-widths; orthographic size 5 at 1920x1080 gives about 13.3.
        minDistance = mainCam.orthographicSize * Screen.width / Screen.height * 1.5f; 
    }

    // Start is called before the first frame update
    void Start()
    {
		data = new List<ObjectSpawnData>();
		numberPathCount = 0;
		for (int i = 0; i < config.data.Length; i++)
		{
            data.Add(config.data[i]);
			if(config.data[i].colliderPoint.Length > 0){
                numberPathCount++;
            }
		}
        DrawObjectCollider();
    }

	private void LateUpdate() {
		if(data.Count > 0){
            bool isSpawnedObject = false;
			// Iterates from the end so the RemoveAt inside SpawnObject does not shift entries
			// still to be visited.
			for (int i= data.Count - 1; i >=0; i--)
			{
                if (data[i].camPos == CamPos.Center)
                {
                    distance = distanceCenter;
                }
                else if(data[i].camPos == CamPos.Pre){
                    distance = distancePre;
                }
                else{
                    distance = distancePos;
                }
                // An entry spawns when it is less than distance ahead and within minDistance on
                // either side. With distance 12.4 and minDistance 13.3, an entry 10 ahead spawns,
                // 13 ahead does not, and 14 behind does not.
                if(data[i].pos.x - Camera.main.transform.position.x < distance ){
					if(Mathf.Abs(data[i].pos.x - Camera.main.transform.position.x) < minDistance ){
						SpawnObject(i);
                        isSpawnedObject = true;
					}
				}
			}
            if(isSpawnedObject){
                DrawObjectCollider();
            }
		}
	}
	
	public void SpawnObject(int index){
		var obj = PathologicalGames.PoolManager.Pools["Objects"].Spawn(data[index].objectToSpawn, data[index].pos + data[index].offSet + new Vector3(0,0,0.1f), Quaternion.identity);
		obj.gameObject.SetActive(true);
		// Collider presence is read before RemoveAt so the path count is reduced for the entry
		// just removed.
		bool hasCollider = data[index].colliderPoint.Length > 0;
		data.RemoveAt(index);
        if(hasCollider){
            numberPathCount--;
        }
			
	}

    public void DrawObjectCollider()
    {
      // The path count is set first, then paths are filled from index 0 in data order. count rises
      // only for entries with points, matching numberPathCount.
      polygonCollider.pathCount = numberPathCount;
      int count = 0;
      for (int i = 0; i < data.Count; i++)
      {
        if(data[i].colliderPoint.Length >0){
            polygonCollider.SetPath(count,data[i].colliderPoint);
            count++;
        }
      }
    }
}
