/*
 * A bridge segment that explodes after a delay when the player enters its trigger or the segment
 * is tapped, and then sets off its neighbours. Both entry points set isExplosion before starting
 * IEWaitForDestroy, so each segment starts its explosion at most once. The coroutine shows an
 * alert and waits. It then spawns a pooled effect, shakes the camera if a ProCamera2DShake exists,
 * and hides the sprite and collider. Finally it casts rays left and right on its own layer to call
 * Explosion on adjacent segments, so a row of segments goes off one after another.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class ExplosionBridge : MonoBehaviour {

    public GameObject explsionEffect;
    public Transform posExplosion;

    public float explosionScale;

    public GameObject alertObj;
    public float timeWaitToExplosion;
    public float explosionShake;
    private BoxCollider2D collider2D;

    private bool isExplosion;


    private float raycastLength;
    private Vector3 originPos;

    private void Awake() {
        collider2D = GetComponent<BoxCollider2D>();
        // The rays reach half the collider width plus 0.5, so they end 0.5 past each edge. For
        // example, a width of 2 gives a length of 1.5.
        raycastLength = collider2D.bounds.size.x / 2 + 0.5f;
        // The ray origin is stored once in Awake, so the rays start from where the collider was at
        // that moment.
        originPos = collider2D.bounds.center;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}


    public void OnTriggerEnter2D(Collider2D collider) {
        ICharacterBehavior character = collider.GetComponent<ICharacterBehavior>();
        if (character == null) {
            return;
        }

        // Both an ICharacterBehavior and the "Player" tag are required to trigger the bridge.
        if (collider.tag != "Player") {
            return;
        }

        if (!isExplosion) {
            isExplosion = true;
            alertObj.SetActive(true);
            StartCoroutine(IEWaitForDestroy());
        }
    }

    IEnumerator IEWaitForDestroy() {
        // The total wait before the blast is 0.1 plus timeWaitToExplosion seconds.
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(timeWaitToExplosion);
        alertObj.SetActive(false);
        // The -0.1 z offset places the effect in front of the bridge.
        Transform explosion = PoolManager.Pools["Objects"].Spawn(explsionEffect, posExplosion.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
        explosion.localScale = explosionScale * Vector3.one;
        ProCamera2DShake camShake = FindObjectOfType<ProCamera2DShake>();

        if (camShake != null) {
            camShake.Shake(shakeDuration: 0.5f
                , strength: new Vector2(0.5f, 0.5f) * explosionShake
                , vibrato: 10
                , randomness: 0.1f
                , initialAngle: -1f
                , startAt: Vector3.zero
                , smoothness: 0.1f
                , ignoreTimeScale: false);
        }

        // Neighbours are triggered 0.1 seconds after the blast. Each neighbour then runs its own
        // full delay, so the chain advances one segment per delay.
        yield return new WaitForSeconds(0.1f);


        GetComponent<SpriteRenderer>().enabled = false;
        // The collider is turned off before the raycasts because the rays start inside it. With it
        // off, they report the neighbour rather than this segment.
        GetComponent<Collider2D>().enabled = false;

        // The mask 1 << gameObject.layer limits hits to objects on this segment's layer.
        RaycastHit2D raycast1 = MMDebug.RayCast(originPos, Vector2.right, raycastLength, 1 << gameObject.layer, Color.yellow, true);
        if (raycast1 && raycast1.collider.GetComponent<ExplosionBridge>() != null) {
            raycast1.collider.GetComponent<ExplosionBridge>().Explosion();
        }

        RaycastHit2D raycast2 = MMDebug.RayCast(originPos, -Vector2.right, raycastLength, 1 << gameObject.layer, Color.yellow, true);
        if (raycast2 && raycast2.collider.GetComponent<ExplosionBridge>() != null) {
            raycast2.collider.GetComponent<ExplosionBridge>().Explosion();
        }
    }

    /// <summary>
    /// This is the shared entry point for neighbour chains and taps. isExplosion makes repeat calls
    /// do nothing.
    /// </summary>
    public void Explosion() {
        if (!isExplosion) {
            isExplosion = true;
            alertObj.SetActive(true);
            StartCoroutine(IEWaitForDestroy());
        }
    }

    private void OnMouseUpAsButton() {
        Explosion();
    }
}
