/*
 * Asset for a playable character: Spine skeleton data, coin price, skill text and icon, gun name
 * and ID.
 */
using UnityEngine;

public class CharacterItem : ScriptableObject
{
	public string name;
	public Spine.Unity.SkeletonDataAsset dataAsset;
	public int priceCoin;
	public string skillName;
	public string skillDescription;
	public Sprite spriteSkill;
	public string gunName = "gun4";
	public int characterID;
}
