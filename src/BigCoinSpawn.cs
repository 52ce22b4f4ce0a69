/*
 * When enabled, waits 0.05 s, then takes a random number of coin prefabs from the "Objects" pool
 * at this position. It gives each a random launch velocity and then deactivates itself, so
 * enabling it again spawns a new burst.
 */
using UnityEngine;

public class BigCoinSpawn : MonoBehaviour
{
    public GameObject[] coinPrefab;
    public int minCoin;
    public int maxCoin;
    public float rangeSpeedX;
    public float maxSpeedY = 10;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnEnable()
    {
        Invoke("Spawn",0.05f);
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    void Spawn(){
        // The integer Random.Range excludes the maximum, so minCoin 2 and maxCoin 5 give 2 to 4
        // coins.
        int amountCoin = Random.Range(minCoin,maxCoin);
        Debug.Log(amountCoin);
        for (int i = 0; i < amountCoin; i++)
        {
            var obj = PathologicalGames.PoolManager.Pools["Objects"].Spawn(coinPrefab[Random.Range(0,coinPrefab.Length)],transform.position,Quaternion.identity);
            obj.gameObject.SetActive(true);
            var coin = obj.GetComponent<MoreMountains.CorgiEngine.ItemCorgiController>();
            var valueX = Random.Range(-rangeSpeedX,rangeSpeedX);
            // Vertical speed is a float from 8 to maxSpeedY; with the default of 10, coins launch
            // upward at 8 to 10.
            var valueY = Random.Range(8 ,maxSpeedY);
            
            obj.GetComponent<Collider2D>().enabled = true;
            coin.enabled = true;
            coin.SetSpeed(new Vector2(valueX,valueY));
        }

        gameObject.SetActive(false);
    }
}
