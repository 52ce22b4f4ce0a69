/*
 * Asset describing a level's spawnable objects: prefab, position and offset, camera anchor, data
 * string and collider shape.
 */
using UnityEngine;

public class LevelObjectsConfig : ScriptableObject
{
	public string levelName;
	[SerializeField]
	public ObjectSpawnData[] data;	
}

[System.Serializable]
public class ObjectSpawnData{
	public GameObject objectToSpawn;
	public Vector3 offSet;
	public Vector3 pos;
	public CamPos camPos;
	public string data;

	public Rect collider;
	public Vector2[] colliderPoint;
}
