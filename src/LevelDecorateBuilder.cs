/*
 * Captures each DecorateItem child's prefab and world position into the config asset, replacing
 * its whole data array, for DecorateSpawnController to stream at runtime.
 */
using UnityEngine;

public class LevelDecorateBuilder : MonoBehaviour
{

	public LevelDecorateConfig config;
	
	public void SaveData(){
		DecorateItem[] items = GetComponentsInChildren<DecorateItem>();
		config.data = new ItemDecorate[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			ItemDecorate decorate = new ItemDecorate();
			decorate.item = items[i].itemObj;
			decorate.pos = items[i].transform.position;
			config.data[i] = decorate;
		}
		config.SetDirty();
	}
}
