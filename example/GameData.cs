/*
 * Builds in-memory data for the scenes: four characters, five guns, the store's packs and coin
 * bundles, shop character cards and skeleton assets. Every method creates new objects on each
 * call. A caller that needs one shared set, such as the skeleton array, calls once and passes the
 * result around. Item is the common factory that Guns and Characters both use. Card takes its
 * skeleton from the caller, normally an entry of a Skeletons array.
 */
using Spine.Unity;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The data assets the scenes hold: four characters with their guns, the store's packs and coins,
/// the shop's character cards and the skeletons.
/// </summary>
public static class GameData
{
    public const int CharacterCount = 4;
    public const int GunCount = 5;

    /// <summary>
    /// Returns CharacterCount new, distinct skeleton assets named character0_SkeletonData to
    /// character3_SkeletonData, where index i belongs to character ID i.
    /// </summary>
    public static SkeletonDataAsset[] Skeletons()
    {
        var assets = new SkeletonDataAsset[CharacterCount];
        for (int i = 0; i < CharacterCount; i++)
        {
            assets[i] = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            assets[i].name = "character" + i + "_SkeletonData";
        }
        return assets;
    }

    /// <summary>
    /// Fills the shop item's fields from the arguments. With no upgrade prices passed, params
    /// yields an empty array and the four-step default is used; any list passed explicitly, even a
    /// single value, replaces it.
    /// </summary>
    public static ShopItem Item(string id, string name, ItemType type, int price, string description = "", params int[] upgrades)
    {
        ShopItem item = ScriptableObject.CreateInstance<ShopItem>();
        item.ID = id;
        // Sets both the Unity object name and the item's own Name field.
        item.name = item.Name = name;
        item.type = type;
        item.defaultPrice = price;
        item.Description = description;
        item.priceUpgrade = upgrades.Length > 0 ? upgrades : new[] { 0, 100, 200, 400 };
        item.itemSprite = Blank(name);
        item.iconSprite = Blank(name + "Icon");
        return item;
    }

    /// <summary>The weapons a level sells or offers: "Bullet0".."Bullet4", IDs "0".."4".</summary>
    public static ShopItem[] Guns()
    {
        var guns = new ShopItem[GunCount];
        // IDs follow the index and prices rise by 50: gun 0 costs 100, gun 2 costs 200 and gun 4
        // costs 300.
        for (int i = 0; i < GunCount; i++) guns[i] = Item(i.ToString(), "Bullet" + i, ItemType.GUN, 100 + 50 * i);
        return guns;
    }

    /// <summary>Per character: its health bonus (gun "-1") and four guns to upgrade.</summary>
    public static CharacterDatabase[] Characters()
    {
        var characters = new CharacterDatabase[CharacterCount];
        for (int c = 0; c < CharacterCount; c++)
        {
            CharacterDatabase character = ScriptableObject.CreateInstance<CharacterDatabase>();
            character.id = c;
            character.characterName = "Character " + c;
            // Character 0 is free and character 3 costs 3000.
            character.price = 1000 * c;
            character.headSprite = Blank("head" + c);
            character.listGun = new System.Collections.Generic.List<ShopItem>
            {
                Item("-1", "Health", ItemType.LIFE, 0, "+1 life;+2 lives;+3 lives", 0, 300, 600, 900)
            };
            for (int g = 0; g < 4; g++)
            {
                // These guns get IDs "0" to "3" at price 0. Because no upgrades are passed, they
                // take the default upgrade prices rather than the health entry's 0, 300, 600, 900.
                character.listGun.Add(Item(g.ToString(), "Gun " + g, ItemType.GUN, 0, "Damage up;Fire rate up;;Spread"));
            }
            characters[c] = character;
        }
        return characters;
    }

    /// <summary>pack0..pack2 hold one character each, pack3 all three (so it is not available once one
    /// of them is owned), pack4 gold only; coin0..coin4 gold; remove_ads.</summary>
    public static ItemShopDatabase Store()
    {
        ItemShopDatabase store = ScriptableObject.CreateInstance<ItemShopDatabase>();
        store.itemDatabase = new System.Collections.Generic.List<ItemShop>
        {
            new ItemShop { ID = "pack0", rewards = new[] { 1 }, packs = new string[0], goldBonus = 500 },
            new ItemShop { ID = "pack1", rewards = new[] { 2 }, packs = new string[0], goldBonus = 500 },
            new ItemShop { ID = "pack2", rewards = new[] { 3 }, packs = new string[0], goldBonus = 500 },
            new ItemShop { ID = "pack3", rewards = new[] { 1, 2, 3 }, packs = new[] { "pack0", "pack1", "pack2" }, goldBonus = 3000 },
            new ItemShop { ID = "pack4", rewards = new int[0], packs = new string[0], goldBonus = 5000 },
            new ItemShop { ID = "remove_ads", rewards = new int[0], packs = new string[0] }
        };
        // Coin bundles are appended after the six fixed entries, so coin0 to coin4 sit at list
        // indices 6 to 10. Only these entries set isgold, and their single reward is the amount,
        // for example 2500 for coin2.
        int[] coins = { 500, 1200, 2500, 6000, 15000 };
        for (int i = 0; i < coins.Length; i++)
        {
            store.itemDatabase.Add(new ItemShop { ID = "coin" + i, isgold = true, rewards = new[] { coins[i] }, packs = new string[0] });
        }
        return store;
    }

    public static CharacterItem Card(int characterID, SkeletonDataAsset skeleton, int priceCoin)
    {
        CharacterItem card = ScriptableObject.CreateInstance<CharacterItem>();
        card.name = "Character " + characterID;
        card.characterID = characterID;
        card.dataAsset = skeleton;
        card.priceCoin = priceCoin;
        card.skillName = "Skill " + characterID;
        card.skillDescription = "Special shot of character " + characterID;
        card.spriteSkill = Blank("skill" + characterID);
        return card;
    }
}
