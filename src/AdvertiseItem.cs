/*
 * A pickup that, once its item controller is grounded, shows a tap prompt and plays its animation.
 * Tapping it plays the "rewardedVideo" ad when one is ready, and otherwise just breaks it. Either
 * way DestroyItem spawns a pooled explosion and deactivates the object before any ad plays. When
 * the ad reports Finished, HandleShowResult calls SpawnReward, which builds a candidate list from
 * awardPrefab and spawns one entry at random from the "Objects" pool with an upward push. OnEnable
 * hides the prompt and stops the animator, so a reused object stays idle until it lands again.
 */
using MoreMountains.CorgiEngine;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using MoreMountains.Tools;
using UnityEngine.Advertisements;

public class AdvertiseItem : MonoBehaviour {
    public GameObject tapObj;

    //Explosion
    public GameObject explosionPrefab;
    public Transform explosionPos;
    public float explosionScale = 1;

    [Header("Phan thuong co the nhan")]
    public GameObject[] awardPrefab;

    private ItemCorgiController corgiController;
    private List<GameObject> listReward;

    void Awake() {
        corgiController = GetComponent<ItemCorgiController>();
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // The tapObj.activeInHierarchy check stops the prompt and animator from being switched on
        // again every frame after landing.
        if (corgiController.enabled && !tapObj.activeInHierarchy && corgiController.State.IsGrounded) {
            tapObj.SetActive(true);
            GetComponent<Animator>().enabled = true;
        }
    }

    void OnEnable() {
        tapObj.SetActive(false);
        GetComponent<Animator>().enabled = false;
    }

    public void OnMouseUpAsButton() {
        if (Advertisement.IsReady("rewardedVideo")) {
            var options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Context.isShowUnityAds = true;
            // The item is broken before Show is called, so it disappears whether the ad is
            // finished, skipped or fails; only Finished gives a reward.
            DestroyItem();
            Advertisement.Show("rewardedVideo", options);
        } else {
            DestroyItem();
        }
    }

    /// <summary>
    /// Only Finished leads to SpawnReward; Skipped and Failed just log.
    /// </summary>
    void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                SpawnReward();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    private void SpawnReward() {
        // Candidates: index 0 only when health is below InitHealth; indexes 1 to 4 always; index 5
        // never; index 6 and up only when that prefab's indexWeapon + 1 differs from the current
        // weapon index.
        listReward = new List<GameObject>();

        CharacterBehavior _characterBehavior = FindObjectOfType<CharacterBehavior>();
        PlayerBulletStorage _playerBulletStorage = FindObjectOfType<PlayerBulletStorage>();

        //Neu mau bi thieu
        if (_characterBehavior.Health < _characterBehavior.BehaviorParameters.InitHealth) {
            listReward.Add(awardPrefab[0]);
        }

        //Lan xuong
        for (int i = 1; i < 5; i++) {
            listReward.Add(awardPrefab[i]);
        }

        int currentWeaponIndex = _playerBulletStorage.currentWeaponIndex;
        // Every prefab from index 6 on must carry an ItemBullet. Example: current weapon index 2
        // leaves out a bullet with indexWeapon 1, because 1 + 1 = 2.
        for (int i = 6; i < awardPrefab.Length; i++) {
            ItemBullet _itemBullet = awardPrefab[i].GetComponent<ItemBullet>();
            int _indexWeapon = _itemBullet.indexWeapon ;
            if (_indexWeapon + 1 != currentWeaponIndex) {
                listReward.Add(awardPrefab[i]);
            }
        }

        // The integer Random.Range excludes its maximum, so each candidate is equally likely.
        // Indexes 1 to 4 are always added, so the list is never empty here.
        int _randomIndex = Random.Range(0, listReward.Count);
        Transform _item = PoolManager.Pools["Objects"].Spawn(listReward[_randomIndex], transform.position, Quaternion.identity);

        //Add Lan xuong
        if (_item.GetComponent<Collider2D>() != null) {
            _item.GetComponent<Collider2D>().enabled = true;
            _item.GetComponent<ItemCorgiController>().enabled = true;
            _item.GetComponent<ItemCorgiController>().AddVerticalForce(10f);
        }
    }

    private void DestroyItem() {
        Transform eff = PoolManager.Pools["Objects"].Spawn(explosionPrefab);
        if (explosionPos == null) {
            eff.transform.position = transform.position;
        } else {
            eff.transform.position = explosionPos.position;
        }

        // explosionScale is applied uniformly. For example, 2 gives a (2, 2, 2) scale.
        eff.transform.localScale = new Vector3(1f, 1f, 1f) * explosionScale;
        gameObject.SetActive(false);
    }
}
