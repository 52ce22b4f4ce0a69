/*
 * On contact with a CharacterBehavior, spawns a pooled effect, sets that character's shield bubble
 * length to timeShield seconds, turns the bubble on and deactivates the pickup.
 */
using MoreMountains.CorgiEngine;
using PathologicalGames;
using UnityEngine;

public class ItemShield : MonoBehaviour {
    public GameObject Effect;
    public float timeShield = 10f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnTriggerEnter2D(Collider2D collision) {
        CharacterBehavior _characterBehavior = collision.GetComponent<CharacterBehavior>();

        if (_characterBehavior == null) {
            return;
        }


        PoolManager.Pools["Objects"].Spawn(Effect.transform, transform.position, Quaternion.identity);

        ShieldBubbleEffect shield = _characterBehavior.shieldEffect.GetComponent<ShieldBubbleEffect>();
        // Each pickup writes its own timeShield, so a later pickup replaces the length set by an
        // earlier one.
        shield.effectLength = timeShield;
        shield.gameObject.SetActive(true);

        gameObject.SetActive(false);
    }
}
