/*
 * A flying carrier that moves by speedX and speedY with an item attached as a child. It bobs
 * vertically and is destroyed once its x passes 4 units beyond the camera's right edge. Tapping it
 * releases the item and makes the ship fly level at five times its horizontal speed. A player
 * projectile releases the item with an upward push, spawns the optional explosion and destroys the
 * ship. isItemDropped, cleared in OnEnable, allows one release per enable. SetWeapon passes a
 * weapon index to the item's ItemBullet.
 */
using MoreMountains.CorgiEngine;
using PathologicalGames;
using UnityEngine;

public class ItemShip : MonoBehaviour {
	public float speedX;
    public float maxSpeedY;
    public float speedY;
    public float gravity;
    public GameObject flyEffect;
    private float screenW;

    public int indexWeapon;
    public ItemCorgiController item;

    //Explosion
    public GameObject explosionPrefab;
    public Transform explosionPos;
    public float explosionScale = 1;

    private bool isItemDropped;

    private void Awake() {
        // screenW is half the visible width: orthographicSize is half the height, multiplied by
        // the aspect ratio. For example, a size of 5 at 1920x1080 gives about 8.89.
        screenW = Camera.main.orthographicSize * Screen.width / Screen.height;
    }

    public void SetWeapon(int index) {
        indexWeapon = index;
        if (item.GetComponent<ItemBullet>() != null) {
            item.GetComponent<ItemBullet>().SetIndexWeapon(indexWeapon);
        }
    }


    private void OnEnable() {
        isItemDropped = false;
    }

    private void FixedUpdate() {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the motion is per physics
        // step.
        if (transform.position.x < Camera.main.transform.position.x + screenW + 4) {
            transform.position += new Vector3(speedX, speedY, 0) * Time.deltaTime;
            if (!isItemDropped) {
                // speedY grows by gravity until its size reaches maxSpeedY, then gravity flips
                // sign. With maxSpeedY 2, speed swings between about 2 and -2. The bobbing stops
                // once the item is dropped.
                if (Mathf.Abs(speedY) < maxSpeedY) {
                    speedY += gravity * Time.deltaTime;
                } else {
                    gravity = -gravity;
                    speedY += gravity * Time.deltaTime;
                }
            }
            

        } else {
            Object.Destroy(gameObject);
        }
    }

    private void OnMouseUpAsButton() {
        if (!isItemDropped) {
            isItemDropped = true;
            // Unparenting lets the item fall on its own instead of following the ship.
            item.transform.parent = null;
            item.GetComponent<Collider2D>().enabled = true;
            item.enabled = true;
            // After a tap the ship flies level at five times speedX until it leaves the screen.
            speedX = 5 * speedX;
            speedY = 0;
        }
    }

    /// <summary>
    /// Same as OnTriggerEnter2D, but also catches a projectile that is already overlapping.
    /// isItemDropped makes the drop happen once.
    /// </summary>
    public void OnTriggerStay2D(Collider2D collision) {
        //Collide with bullet of Player
        if (collision.gameObject.layer == LayerMask.NameToLayer("PlayerProjectiles")) {
            Debug.Log("Bullet");
            if (!isItemDropped) {
                isItemDropped = true;
                item.transform.parent = null;
                item.GetComponent<Collider2D>().enabled = true;
                item.enabled = true;
                item.AddVerticalForce(8f);

                if (explosionPrefab != null) {
                    Transform eff = PoolManager.Pools["Objects"].Spawn(explosionPrefab);
                    if (explosionPos != null) {
                        eff.transform.position = explosionPos.position;
                    }
                    else {
                        eff.transform.position = transform.position;
                    }
                }

                // The ship is destroyed outright rather than returned to the pool.
                Object.Destroy(gameObject);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D collision) {
        //Collide with bullet of Player
        if (collision.gameObject.layer == LayerMask.NameToLayer("PlayerProjectiles")) {
            Debug.Log("Bullet");
            if (!isItemDropped) {
                isItemDropped = true;
                item.transform.parent = null;
                item.GetComponent<Collider2D>().enabled = true;
                item.enabled = true;
                item.AddVerticalForce(8f);

                if (explosionPrefab != null) {
                    Transform eff = PoolManager.Pools["Objects"].Spawn(explosionPrefab);
                    if (explosionPos != null) {
                        eff.transform.position = explosionPos.position;
                    }
                    else {
                        eff.transform.position = transform.position;
                    }
                }

                Object.Destroy(gameObject);
            }
        }
    }
}
