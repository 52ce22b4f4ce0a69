/*
 * Flies a projectile along its facing while canFly is set and lifetime remains, and ray-tests its
 * own box against objectMask each frame. A hit or an expired lifetime deactivates the object
 * instead of destroying it, and OnEnable restores speed and lifetime for the next activation.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(BoxCollider2D))]
public class BulletBehavior : MonoBehaviour
{
    public float speedDefault;
    public float timeLifeDefault;
    public bool canFly;
    Animator animator;
    float timeLife;
    float speed;
    Collider2D collider2D;
    Vector2 boxSize;
    Vector2 offSet;
    public LayerMask objectMask;
    RaycastHit2D raycast;
    void Awake()
    {
        collider2D = GetComponent<Collider2D>();
        // Bounds are in world space, so the size already includes the object's scale at Awake
        // time.
        boxSize = collider2D.bounds.size;
        offSet = collider2D.offset;
    }
    public virtual void OnEnable()
    {
        speed = speedDefault;
        timeLife = timeLifeDefault;

        animator = GetComponent<Animator>();
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (animator != null)
        {
            animator.Play("Normal");
        }
    }
    void Start()
    {

    }
    void Update()
    {
        if (canFly)
        {
            if (timeLife > 0)
            {
                timeLife -= Time.deltaTime;
                this.transform.position += this.transform.right * speed * Time.deltaTime;
                Raycast();
            }
            else
            {
                DestroyBullet();
            }
        }
    }
    void Raycast()
    {
        // The ray starts at the leading edge and sweeps back one box width: a 1×0.5 box facing
        // right starts 0.5 ahead of centre and covers the whole box.
        Vector2 pos = new Vector2(transform.position.x + (boxSize.x / 2) * transform.right.x, transform.position.y + (boxSize.y / 2) * transform.right.y) + offSet;
        raycast = MMDebug.RayCast(pos, -transform.right, boxSize.x, objectMask, Color.yellow, true);
        if (raycast)
        {
            this.gameObject.SetActive(false);
        }
    }
    public virtual void DestroyBullet()
    {
        this.gameObject.SetActive(false);
    }
    public virtual void Destroy()
    {
        Destroy(gameObject);
    }
    public virtual void Disable()
    {
        this.gameObject.SetActive(false);
        // Clearing canFly keeps the bullet still after a later reactivation until canFly is set
        // again.
        canFly = false;
    }

}
