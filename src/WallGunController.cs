/*
 * Controls a wall turret that, while visible and alive, waits fireRate seconds and then picks one
 * of two attack animations at random. Playing an animation sets canFire false. Fire and Fire2 set
 * it back and restart the cooldown, so firing resumes only after one of them runs. Separately, the
 * gun turns toward the player every timeCheckRotation seconds. Die disables the gun, the collider
 * and the parent's damage, and OnEnable undoes that.
 */
using UnityEngine;
using PathologicalGames;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class WallGunController : BaseMonster {

    public Transform gun;
    public Transform bulletSpawm;
    public GameObject bulletPrefab;
    public int numberBulletCircle;
    public GameObject bulletCirclePrefab;
    public AudioClip soundFire;
    public float fireRate;
    public float timeCheckRotation;

    private float timeOut;
    private float timeRotation;
    private bool canFire;
    private GameObject player;
    private Vector3 distance;
    private Vector3 currentRotation;
    
    private void Awake()
    {
        this.canFire = true;
        this.timeRotation = timeCheckRotation;
        this.currentRotation = this.gun.localEulerAngles;        
    }
    private void OnEnable()
    {
        // Restores everything Die turns off, so a disabled turret comes back armed.
        this.canFire = true;
        IsDie = false;
        this.timeRotation = timeCheckRotation;
        this.gun.gameObject.SetActive(true);
        this.GetComponentInParent<GiveDamageToPlayer>().enabled = true;
        this.GetComponent<Collider2D>().enabled = true;
    }
    void Update () {
        if (this.canFire && this.isVisible() && !IsDie)
        {
            if (this.timeOut > 0)
                this.timeOut -= Time.deltaTime;
            else {
                // Random.Range with ints excludes the upper bound, so each attack has an even
                // chance.
                int rand = Random.Range(0, 2);
                if (rand == 0)
                {
                    this.GetComponent<Animator>().enabled = true;
                    this.GetComponent<Animator>().Play("WallGun", 0);
                    this.canFire = false;
                }
                else
                {
                    this.GetComponent<Animator>().enabled = true;
                    this.GetComponent<Animator>().Play("WallGunCircle", 0);
                    this.canFire = false;
                }
            }
        }
        if (this.timeRotation > 0) {
            this.timeRotation -= Time.deltaTime;
        }            
        else
        {
            // The first expiry only looks up the player; aiming starts one period later.
            if(player == null)
            {
                player = FindObjectOfType<CharacterBehavior>().gameObject;
            }
            else
            {
                this.distance = player.transform.position - this.gun.transform.position;
                // Adding 180 turns the gun's -x side toward the player. A player straight to the
                // left gives atan2 180, so 360, which is the same as 0.
                float angle = Mathf.Atan2(this.distance.y, this.distance.x) * Mathf.Rad2Deg + 180;
                this.gun.localEulerAngles = new Vector3(0, 0, angle);
            }            

            this.timeRotation = timeCheckRotation;           
        }
	}
    public void Fire()
    {
        if(this.soundFire != null)
        {
            SoundManager.Instance.PlayOneShot(this.soundFire, 1);
        }
            
        this.canFire = true;
        this.timeOut = this.fireRate;
        Transform transNew = PoolManager.Pools["Objects"].Spawn(this.bulletPrefab.transform);
        // Parenting, zeroing the local position and rotation, and then unparenting places the
        // bullet at the muzzle with the muzzle's world orientation, offset 0.1 on local z.
        transNew.transform.parent = this.bulletSpawm.transform;
        transNew.transform.localPosition = new Vector3(0, 0, 0.1f);
        transNew.transform.localEulerAngles = Vector3.zero;
        transNew.transform.parent = null;
        transNew.gameObject.SetActive(true);
        transNew.GetComponent<BulletBehavior>().canFly = true;
    }

    public void Fire2()
    {
        this.canFire = true;
        this.timeOut = this.fireRate;
        if (this.soundFire != null)
        {
            SoundManager.Instance.PlayOneShot(this.soundFire, 1);
        }

        for (int i = 0; i < numberBulletCircle; i++)
        {            
            Transform transNew = PoolManager.Pools["Objects"].Spawn(this.bulletCirclePrefab.transform);
            transNew.transform.parent = this.transform;
            transNew.transform.localPosition = new Vector3(0, 0, 0.1f);
            // Spreads the bullets evenly around the turret body, offset by half a step. With 8
            // bullets the angles are 22.5, 67.5 and so on up to 337.5. With zero bullets nothing
            // spawns.
            transNew.transform.localEulerAngles = new Vector3(0,0, (i+0.5f) * (360f / numberBulletCircle));
            transNew.transform.parent = null;
            transNew.GetComponent<BulletBehavior>().canFly = true;
        }
    }

    public override void Reset()
    {
    }

    public override void Die()
    {
        Debug.Log("Die");
        base.Die();
        IsDie = true;
        this.GetComponentInParent<GiveDamageToPlayer>().enabled = false;
        this.canFire = false;
        this.gun.gameObject.SetActive(false);
        this.GetComponent<Collider2D>().enabled = false;
    }
}
