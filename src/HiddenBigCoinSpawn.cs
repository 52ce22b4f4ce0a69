/*
 * One-time hidden coin reward. At start the object hides itself if PlayerPrefs "isBonusCoin" is
 * "true". Otherwise the first ICharacterBehavior to touch its trigger disables the collider and
 * enables the sibling BigCoinSpawn, whose OnEnable launches the coins. It also spawns the
 * secret-item text and stores that key.
 */
using UnityEngine;

public class HiddenBigCoinSpawn : MonoBehaviour
{
    public GameObject textScretItem;
    // Start is called before the first frame update
    void Start()
    {
        var state = PlayerPrefs.GetString("isBonusCoin",string.Empty);
        if(state.Equals("true")){
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        var character = collision.GetComponent<ICharacterBehavior>(); 
        if(character != null){
            GetComponent<Collider2D>().enabled = false;
            GetComponent<BigCoinSpawn>().enabled = true;
            PathologicalGames.PoolManager.Pools["Objects"].Spawn(textScretItem.transform,transform.position,Quaternion.identity).gameObject.SetActive(true);
            PlayerPrefs.SetString("isBonusCoin","true");
        }
    }  
}
