/*
 * Streams level decoration around the camera. Awake copies the config's ItemDecorate entries into
 * a not-spawned list. Each frame, Update takes from the "Objects" pool every entry whose x lies
 * within screenW of the camera, and returns spawned entries that have left that band. Live
 * instances are tracked as DecoObject pairs, so DespawnObject can find an instance from its
 * ItemDecorate and move the entry back to the not-spawned list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorateSpawnController : MonoBehaviour
{
	public LevelDecorateConfig config;
	private float screenW;
	private List<DecoObject> listDecoObject;

	private List<ItemDecorate> listItemNotSpawn;
	private List<ItemDecorate> listItemSpawned;

	private float camPos;
    void Awake()
    {
        // screenW is 1.5 camera half-widths in world units; orthographic size 5 at 1920x1080 gives
        // 5*1920/1080*1.5 ≈ 13.3.
        screenW = Camera.main.orthographicSize * Screen.width / Screen.height * 1.5f;
		listDecoObject = new List<DecoObject>();
        ItemDecorate[] objScriptableData = new ItemDecorate[config.data.Length];
		for (int i = 0; i < objScriptableData.Length; i++)
		{
			objScriptableData[i] = config.data[i];
		}
		listItemSpawned = new List<ItemDecorate>();
		listItemNotSpawn = new List<ItemDecorate>();
		for (int i = 0; i < objScriptableData.Length; i++)
		{
			listItemNotSpawn.Add(objScriptableData[i]);
		}
    }
    
	void Update(){
		camPos = Camera.main.transform.position.x;
		for (int i = 0; i < listItemNotSpawn.Count; i++)
        {
            if (Mathf.Abs(listItemNotSpawn[i].pos.x - camPos) < screenW)
            {
                SpawnObject(listItemNotSpawn[i]);
            }
        }

		for (int i = 0; i < listItemSpawned.Count; i++)
        {
			if (Mathf.Abs(listItemSpawned[i].pos.x - camPos) >= screenW)
			{
				DespawnObject(listItemSpawned[i]);
			}
        }
	}
	public void SpawnObject(ItemDecorate item){
		listItemNotSpawn.Remove(item);
		listItemSpawned.Add(item);
		// Parented under this controller; despawn returns it to the pool.
		var obj = PathologicalGames.PoolManager.Pools["Objects"].Spawn(item.item.transform, item.pos, Quaternion.identity,transform);
		DecoObject decoObject = new DecoObject(obj.gameObject, item);
		
		listDecoObject.Add(decoObject);
	}

	public void DespawnObject(ItemDecorate item){
        for (int i = 0; i < listDecoObject.Count; i++)
        {
            // ItemDecorate does not override Equals, so this matches by reference, and only the
            // first matching instance is returned to the pool.
            if (listDecoObject[i].data.Equals(item))
            {
				PathologicalGames.PoolManager.Pools["Objects"].Despawn(listDecoObject[i].obj.transform);
				listItemSpawned.Remove(item);
				listItemNotSpawn.Add(item);
				listDecoObject.RemoveAt(i);
				break;
            }
        }
	}
}

/// <summary>
/// Pairs a pooled decoration instance with the config entry that produced it.
/// </summary>
public class DecoObject{
	public GameObject obj;
	public ItemDecorate data;

	public DecoObject(GameObject obj,ItemDecorate data){
		this.obj = obj;
		this.data = data;
	}

}
