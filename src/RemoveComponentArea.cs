/*
 * Deactivates spawned objects left behind the camera when a character reaches this trigger, then
 * switches itself off so it runs once.
 */
using UnityEngine;
using PathologicalGames;

public class RemoveComponentArea : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.GetComponent<ICharacterBehavior>() != null)
        {
            RemoveAllComponentBeforeThis();
            this.gameObject.SetActive(false);
        }
    }

    private void RemoveAllComponentBeforeThis()
    {
        // 2 * orthographicSize * aspect is the full view width, so the cutoff sits one screen
        // width left of the camera center. Size 5 at 16:9 gives a width of about 17.8.
        float distance = Camera.main.transform.position.x - 2f * Camera.main.orthographicSize * Screen.width / Screen.height;        
        var spawnedObjects = FindObjectsOfType<ObjectSpawm>();
        for (int i = 0; i < spawnedObjects.Length; i++)
        {
            if (spawnedObjects[i].transform.position.x < distance)
            {
                spawnedObjects[i].gameObject.SetActive(false);
            }                
        }
    }
}
