/*
 * A weapon pickup whose icon comes from bulletTypeSprite by indexWeapon. For weapon index 3,
 * character 2 uses sprite 4 instead and character 3 uses sprite 5. When touched by anything with
 * ICharacterShoot, it spawns a pooled effect, switches the scene's PlayerBulletStorage to weapon
 * indexWeapon + 1 and deactivates itself. SetIndexWeapon repeats the icon choice when the weapon
 * is changed after the pickup is enabled.
 */
using PathologicalGames;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class ItemBullet : MonoBehaviour {
    public int indexWeapon;
    public Sprite[] bulletTypeSprite;
    public GameObject bulletTypeImage;
    public GameObject Effect;

    // Use this for initialization
    void Start () {
		
	}

    private void OnEnable() {
        // The default sprite is set first, and the character checks below replace it only for
        // weapon index 3.
        bulletTypeImage.GetComponent<SpriteRenderer>().sprite = bulletTypeSprite[indexWeapon];
        if (LWDataManager.currentCharacter == 2) {//Special case Hamberman
            if (indexWeapon == 3) {
                bulletTypeImage.GetComponent<SpriteRenderer>().sprite = bulletTypeSprite[4];
            }
        } else if (LWDataManager.currentCharacter == 3) {
            if (indexWeapon == 3) {
                bulletTypeImage.GetComponent<SpriteRenderer>().sprite = bulletTypeSprite[5];
            }
        }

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

        PlayerBulletStorage _playerBulletStorage = FindObjectOfType<PlayerBulletStorage>();
        // Storage weapons are one higher than indexWeapon. For example, indexWeapon 0 selects
        // weapon 1, which matches the + 1 comparison in AdvertiseItem.SpawnReward.
        _playerBulletStorage.ChangeWeapon(indexWeapon + 1);
        gameObject.SetActive(false);

    }

    public void SetIndexWeapon(int index) {
        indexWeapon = index;
        bulletTypeImage.GetComponent<SpriteRenderer>().sprite = bulletTypeSprite[indexWeapon];
        if (LWDataManager.currentCharacter == 2) {//Special case Hamberman
            if (indexWeapon == 3) {
                bulletTypeImage.GetComponent<SpriteRenderer>().sprite = bulletTypeSprite[4];
            }
        } else if (LWDataManager.currentCharacter == 3) {
            if (indexWeapon == 3) {
                bulletTypeImage.GetComponent<SpriteRenderer>().sprite = bulletTypeSprite[5];
            }
        }
    }
}
