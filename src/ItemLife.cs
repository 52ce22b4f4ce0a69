/*
 * A pickup used up by anything with ICharacterShoot. It spawns a pooled effect and, if the scene's
 * CharacterBehavior is below MaxHealth, adds one health and refreshes the life panel. It then
 * deactivates itself.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using PathologicalGames;
using UnityEngine;

public class ItemLife : MonoBehaviour {
    public GameObject Effect;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnTriggerEnter2D(Collider2D collision) {
        ICharacterShoot shooting = collision.GetComponent<ICharacterShoot>();

        if (shooting == null) {
            return;
        }

        PoolManager.Pools["Objects"].Spawn(Effect.transform, transform.position, Quaternion.identity);

        CharacterBehavior _characterBehavior = FindObjectOfType<CharacterBehavior>();
        // At full health the item is still used up, with no gain.
        if (_characterBehavior.BehaviorParameters.MaxHealth > _characterBehavior.Health) {
            _characterBehavior.Health++;
            Singleton<GUIManager>.Instance.panelLife.UpdateLife(_characterBehavior, _characterBehavior.Health);
        }

        gameObject.SetActive(false);
    }
}
