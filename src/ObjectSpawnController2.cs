/*
 * Fires ObjectSpawner components one at a time from the end of the list. Awake derives distance
 * from posWithCam. Each frame the last spawner is checked: once it is less than distance ahead of
 * the camera in x, it fires if it is also within minDistance of the camera, and is dropped
 * otherwise. Spawners therefore fire in reverse list order, at most one per frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectSpawnController2 : MonoBehaviour
{
	public List<ObjectSpawner> listObjects;

    private Vector3 offSet;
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

    private int indexObject;
    public virtual void Awake()
    {
        Camera mainCam = Camera.main;

        camPosFactor = -1.4f;
        // Offsets are ±1.4 camera half-widths; size 5 at 1920x1080 gives about -12.4 for Pre, 12.4
        // for Post and 0 for Center.
        distancePre = mainCam.orthographicSize * camPosFactor * Screen.width / Screen.height;
        camPosFactor = 1.4f;
        distancePos = mainCam.orthographicSize * camPosFactor * Screen.width / Screen.height;
        camPosFactor = 0;
        distanceCenter = mainCam.orthographicSize * camPosFactor * Screen.width / Screen.height;

        // 1.5 half-widths, about 13.3 in the same example.
        minDistance = mainCam.orthographicSize * Screen.width / Screen.height * 1.5f;
        if(posWithCam == CamPos.Center){
            distance = distanceCenter;
        }
        else if(posWithCam == CamPos.Pre)
        {
            distance = distancePre;
        }
        else{
            distance = distancePos;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(listObjects.Count > 0){
            if(listObjects[listObjects.Count - 1].transform.position.x - Camera.main.transform.position.x < distance ){
                // Second check keeps far-off spawners from firing, e.g. after a jump past them; such a
                // spawner is dropped so the ones after it can still fire.
                if(Mathf.Abs( listObjects[listObjects.Count - 1].transform.position.x - Camera.main.transform.position.x) < minDistance ){
                    SpawnObject(listObjects.Count - 1);
                }
                else{
                    listObjects.RemoveAt(listObjects.Count - 1);
                }
            }
        }
    }

	/// <summary>
	/// The spawner fires before it is removed; Spawn deactivates it but leaves the list to this
	/// method.
	/// </summary>
	public void SpawnObject(int index){
        listObjects[index].Spawn();
        listObjects.RemoveAt(index);
            
	}
}
