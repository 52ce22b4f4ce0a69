/*
 * Runs a laser beam's cycle on each activation. It kicks the shooter back and unclips itself over
 * timeScaleUp. It flips its collider on and off every timeOutDamage seconds, and after timeWait it
 * plays its explosion and stops colliding.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
public class BulletLaser : MonoBehaviour
{
    public float timeScaleUp;
    public float timeScaleDown;
    public float speedScale;
    public float timeWait;
    public float timeOutDamage;    
    bool isMax;
    public float speed;
    float timeOut1;    
    float timeOut2;
    float timeOut3;
    public _2dxFX_Clipping clipping;
    float percent;
    bool isDestroy;
    CharacterShoot playerShoot;
    public float forceBack = 1f;
    void Awake()
    {
        playerShoot = GameObject.FindObjectOfType<CharacterShoot>();
    }
    void Start()
    {

    }
    void OnEnable()
    {
        isMax = false;
        timeOut1 = timeScaleUp;
        timeOut2 = timeOutDamage;
        clipping._ClipLeft = 1f;
        clipping.enabled = true;
        GetComponent<Collider2D>().enabled = true;
        isDestroy = false;
        // Invoke finds Disable by name, so renaming that method breaks the timed shutdown.
        Invoke("Disable", timeWait);
        if (playerShoot != null)
        {
            playerShoot.Forceback(forceBack);
        }
    }
    void Update()
    {
        if (timeOut1 > 0)
        {
            timeOut1 -= Time.deltaTime;
            // The clip fraction falls from 1 to 0; with timeScaleUp at 0.5, 0.25 s in gives 0.5.
            percent = timeOut1 / timeScaleUp;
            clipping._ClipLeft = percent;
        }
        else
        {
            clipping._ClipLeft = 0;
            clipping.enabled = false;
        }
        if (!isDestroy)
        {
            if (timeOut2 > 0)
            {
                timeOut2 -= Time.deltaTime;
            }
            else
            {
                // The collider flips state each period, so it spends alternate timeOutDamage
                // intervals on and off.
                GetComponent<Collider2D>().enabled = !GetComponent<Collider2D>().enabled;
                timeOut2 = timeOutDamage;
            }
        }

    }
    void Disable()
    {
        GetComponent<Animator>().Play("Exploision");
        GetComponent<Collider2D>().enabled = false;
        isDestroy = true;
    }
}
