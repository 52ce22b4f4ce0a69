using UnityEngine;

/// <summary>
/// Manage all item in game, imporve performance
/// </summary>

public class ItemManager : MonoBehaviour
{
    private static ItemManager _instance;
    /// <summary>
    /// Found lazily on first access. If the scene has no ItemManager it returns null and searches
    /// again on the next access.
    /// </summary>
    public static ItemManager Instance {
        get {
            if (_instance == null) {

                _instance = FindObjectOfType<ItemManager>();
            }
            return _instance;
        }
    }

    [Header("Items in game")]
    public GameObject textCounthit;
}
