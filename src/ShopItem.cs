/*
 * Asset describing a shop item: name, ID, description, default price, four upgrade prices by
 * default, sprites and item type.
 */
using UnityEngine;

public class ShopItem : ScriptableObject
{
    public string Name = "ITEM";
    public string ID;
    public string Description;
    public int defaultPrice = 100;
    public int[] priceUpgrade = new int[4];

    
    public Sprite itemSprite;
    public Sprite iconSprite;
    public ItemType type;
}
