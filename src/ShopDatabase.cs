/*
 * Singleton holding one CharacterDatabase per character, indexed by the current character.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
public class ShopDatabase : Singleton<ShopDatabase>
{
    public CharacterDatabase[] characterDatabase;
}
