/*
 * Asset listing shop entries, each with an ID, gold flag, reward amounts, pack names and gold
 * bonus.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemShopDatabase : ScriptableObject
{
	public List<ItemShop> itemDatabase;
}
[System.Serializable]
public class ItemShop{
	public string ID;
	public bool isgold;
	public int[] rewards;
	public string[] packs;
	public int goldBonus;
}
