/*
 * An object that, after each enable, rises at speedMove for timeMove seconds with its collider
 * off, then turns the collider on.
 */
using UnityEngine;

public class ObjectSecret : MonoBehaviour
{
    private Collider2D collider2D;
    public float timeMove;
    public float speedMove;
    private float timeOut;

    private void Awake()
    {
        collider2D = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        collider2D.enabled = false;
        timeOut = timeMove;
    }

    // Update is called once per frame
    void Update()
    {
        // For example, speedMove 2 and timeMove 0.5 lift it about 1 unit before it becomes solid.
        if (timeOut > 0)
        {
            timeOut -= Time.deltaTime;
            transform.position += Vector3.up * speedMove * Time.deltaTime;
        }
        else
        {
            collider2D.enabled = true;
        }
    }
}
