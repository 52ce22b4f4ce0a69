/*
 * Copies itemObj's sprite onto this object's SpriteRenderer each time gizmos draw.
 */
using UnityEngine;

public class DecorateItem : MonoBehaviour {

    public GameObject itemObj;
    private void OnDrawGizmos()
    {
        GetComponent<SpriteRenderer>().sprite = itemObj.GetComponent<SpriteRenderer>().sprite;        
    }
}
