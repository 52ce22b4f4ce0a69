/*
 * Places one pooled object when Spawn is called. It takes objectToSpawn from the "Objects" pool at
 * this position plus offSet and activates it. It sets walk direction and speed when the object has
 * AISimpleWalk, and the weapon when it has ItemShip. The spawner then deactivates itself. The
 * spawned transform stays in enemySpawn for subclasses that adjust it after base.Spawn.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using PathologicalGames;
public class ObjectSpawner : MonoBehaviour
{
    public GameObject objectToSpawn;
    public Vector3 offSet;
    public MoveDirection direction;
    public int indexWeapon;
    public float speedMove = 2;
    public CamPos posWithCam = CamPos.Post;
    private float camPosFactor;
    private bool isSpawned;
    private float distance;
    private float minDistance;
    protected Transform enemySpawn;
	public bool canAutoSpawn = false;
	public Sprite originSprite;
    // Start is called before the first frame update
    public virtual void Start()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {

    }
    public virtual void Spawn()
    {

        isSpawned = true;
        enemySpawn = PoolManager.Pools["Objects"].Spawn(objectToSpawn.transform, transform.position + offSet, Quaternion.identity);
        enemySpawn.gameObject.SetActive(true);
        if (enemySpawn.GetComponent<AISimpleWalk>() != null)
        {
            // SetDirection receives true only for MoveDirection.Right.
            enemySpawn.GetComponent<AISimpleWalk>().SetDirection(direction == MoveDirection.Right);
            enemySpawn.GetComponent<AISimpleWalk>().Speed = speedMove;
        }
        if (enemySpawn.GetComponent<ItemShip>() != null)
        {
            enemySpawn.GetComponent<ItemShip>().SetWeapon(indexWeapon);
        }
        gameObject.SetActive(false);
    }
	private void OnDrawGizmos()
	{
        // Records the sprite during gizmo drawing so ResetSprite can restore a SpriteRenderer
        // later.
        if(originSprite == null && GetComponent<SpriteRenderer>() != null){
            originSprite = GetComponent<SpriteRenderer>().sprite;
        }
    }
	[ExecuteInEditMode]
	public void ResetSprite(){
        // Adds a renderer only when none exists and a sprite was recorded.
        if(GetComponent<SpriteRenderer>() == null && originSprite!=null){
            gameObject.AddComponent<SpriteRenderer>().sprite = originSprite;
        }
    }
}
