/*
 * A Health subclass whose SpawnAward drops one item chosen by weight and counts the kill in
 * GameAchievement according to nameObject. GetItem expands itemConfig into one list entry per
 * weight point, shuffles it and picks one entry. It returns null when every weight is 0. Whenever
 * gizmos are drawn, OnDrawGizmos trims itemConfig, or pads it with weight 1, to keep it as long as
 * itemPrefab. isStart is private and never set, so that sync always runs.
 */
using UnityEngine;
using System.Collections;
using MoreMountains.CorgiEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Add this class to an object and it'll be able to recover health when hitting something with the corresponding tag
/// </summary>

public class ItemHealth : Health {
    private bool isStart;
    public GameObject[] itemPrefab;

    //Number of percentage appears
    public List<int> itemConfig;

    public string nameObject;

    // Use this for initialization
    void Start () {

        
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Weights [3, 1] give [0, 0, 0, 1], so prefab 0 comes up three times in four. A weight of 0 is
    /// never picked.
    /// </summary>
    public GameObject GetItem() {
        List<int> items = new List<int>();
        for (int i = 0; i < itemConfig.Count; i++) {
            for (int j = 0; j < itemConfig[i]; j++) {
                items.Add(i);
            }
        }
        Shuffle(items);

        int randomIndex = UnityEngine.Random.Range(0, items.Count);
        // This logs the random position in the list, not the chosen prefab index.
        Debug.Log("item temp: " + randomIndex);
        // Random.Range(0, 0) returns 0, so this check is what prevents indexing an empty list.
        if (items.Count == 0) {
            return null;
        }
        return itemPrefab[items[randomIndex]];
    }

    /// <summary>
    /// A Fisher–Yates shuffle: each pass swaps the last unshuffled slot with a random slot at or
    /// below it.
    /// </summary>
    public static void Shuffle<T>(IList<T> list) {
        int n = list.Count;
        while (n > 1) {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    private void OnDrawGizmos() {

        if (!isStart) {
            if (itemConfig.Count > itemPrefab.Length) {
                for (int i = itemConfig.Count - 1; i >= itemPrefab.Length; i--) {
                    itemConfig.RemoveAt(i);
                }
            }
            else if (itemConfig.Count < itemPrefab.Length) {
                int _num = itemPrefab.Length - itemConfig.Count;
                for (int i = 0; i < _num; i++) {
                    // New prefabs get weight 1 by default, so they can drop as soon as they are
                    // added.
                    itemConfig.Add(1);
                }
            }


        }
    }

    public override void SpawnAward(int direction) {
        GameObject award = GetItem();

        if (award != null) {
            Transform _item = PoolManager.Pools["Objects"].Spawn(award);
            // The award spawns 1 unit above this object and 0.1 further back in z.
            _item.transform.position = transform.position + new Vector3(0, 1, 0.1f);
            if (_item.GetComponent<ItemCorgiController>() != null) {
                // direction becomes the horizontal speed and 7 the upward speed.
                // ItemCorgiController is tried before CorgiController.
                _item.GetComponent<ItemCorgiController>().SetSpeed(new Vector2(direction, 7f));
            } else if (_item.GetComponent<CorgiController>() != null) {
                _item.GetComponent<CorgiController>().SetSpeed(new Vector2(direction, 7f));
            }
        }

        if (nameObject.Equals("Soldier")) {
            GameAchievement.numberSoldierKilled ++;
            GameAchievement.isFirstBlood = true;
        } else if (nameObject.Equals("Tank")) {
            GameAchievement.numberTankKilled ++;
            GameAchievement.isFirstBlood = true;
        } else if (nameObject.Equals("Robot")) {
            GameAchievement.numberRobotKilled ++;
            GameAchievement.isFirstBlood = true;
        } else if (nameObject.Equals("Box")) {
            // Destroying a box counts it but does not set isFirstBlood, unlike the other three
            // names.
            GameAchievement.numberBoxDestroyed ++;
        }
    }
}
