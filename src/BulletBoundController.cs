/*
 * Keeps two colliders just outside the left and right edges of the camera view.
 */
using UnityEngine;
using MoreMountains.Tools;
public class BulletBoundController : MonoBehaviour
{
    public BoxCollider2D boxL;
    public BoxCollider2D boxR;
    public Camera cam;
    float boxWidth;
    void Awake()
    {
        boxWidth = boxL.size.x / 2;
    }
    void Start()
    {

    }

    void Update()
    {
        // Half the view width is size × aspect, computed in float; size 5 at 16:9 gives 8.89, plus
        // the box's half width.
        boxL.transform.localPosition = (cam.orthographicSize * Screen.width / Screen.height + boxWidth) * new Vector3(-1, 0, 0);
        boxR.transform.localPosition = (cam.orthographicSize * Screen.width / Screen.height + boxWidth) * new Vector3(1, 0, 0);
    }
}
