using MoreMountains.CorgiEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weighted random pick: each itemConfig entry is the weight of the itemPrefab at the same index.
/// GetItem logs the chosen index, or nothing when every weight is 0, and returns nothing.
/// </summary>
public class ItemBonusSpawn : MonoBehaviour
{
    private bool isStart;
    public GameObject[] itemPrefab;

    //Number of percentage appears
    public List<int> itemConfig;

    // Use this for initialization
    void Start()
    {
        isStart = true;
        GetItem();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GetItem()
    {
        // One entry is added per weight point. Weights [2, 1] give [0, 0, 1], so index 0 comes up
        // 2 times in 3. Zero weight is never picked. If every weight is 0 the list is empty and
        // nothing is picked.
        List<int> items = new List<int>();
        for (int i = 0; i < itemConfig.Count; i++)
        {
            for (int j = 0; j < itemConfig[i]; j++)
            {
                items.Add(i);
            }
        }
        Shuffle(items);

        int randomIndex = UnityEngine.Random.Range(0, items.Count);
        if (items.Count > 0)
            Debug.Log(items[randomIndex]);
    }

    

    /// <summary>
    /// Fisher-Yates shuffle. The int Range excludes its upper bound, so k runs from 0 to n.
    /// </summary>
    public static void Shuffle<T>(IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// In the editor, itemConfig is kept the same length as itemPrefab: extra weights are trimmed
    /// and new slots get weight 0. This stops once Start sets isStart.
    /// </summary>
    private void OnDrawGizmos()
    {

        if (!isStart)
        {
            if (itemConfig.Count > itemPrefab.Length)
            {
                for (int i = itemConfig.Count - 1; i >= itemPrefab.Length; i--)
                {
                    itemConfig.RemoveAt(i);
                }
            }
            else if (itemConfig.Count < itemPrefab.Length)
            {
                int _num = itemPrefab.Length - itemConfig.Count;
                for (int i = 0; i < _num; i++)
                {
                    itemConfig.Add(0);
                }
            }

            
        }
    }
}
