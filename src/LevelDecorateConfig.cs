/*
 * Asset storing decoration prefabs with their world positions.
 */
using UnityEngine;

public class LevelDecorateConfig : ScriptableObject
{
	public ItemDecorate[] data;
}
[System.Serializable]
public class ItemDecorate{
	public GameObject item;
	public Vector3 pos;
}
