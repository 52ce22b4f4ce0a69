/*
 * Asset holding a character's id, name, price, gun list and head sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDatabase : ScriptableObject
{
    public int id;
    public string characterName;
    public float price;
	public List<ShopItem> listGun;

    public Sprite headSprite;
}
