/*
 * A platform that drops when the player stands on it and then returns to its start. While idle,
 * Update casts numberRayLength short upward rays spread across the top edge of its collider. A hit
 * starts a 0.2 second wait and shows the alert. The platform then falls, with speed growing by
 * gravity, for timeMoveDown seconds. After that it rises for up to timeMoveDown more seconds,
 * snaps to originPos and resets. OnEnable repeats the Awake reset, so a re-enabled bridge starts
 * idle and measures from its current position.
 */
using MoreMountains.Tools;
using PathologicalGames;
using UnityEngine;

public class FallDownBridge : MonoBehaviour {
    public bool isMoveDown = false;
    private float speedMoveDown;
    public float timeMoveDown;
    public float gravity;

    private float timeOut;
    private float timeOut2;
    private float timeUp;
    private float timeReady;
    private BoxCollider2D collider2D;

    private float rayLength;
    private float boxWidth;
    private Vector3 rayOriginPos;
    private Vector3 originPos;

    public GameObject alertObject;

    public int numberRayLength;
    public LayerMask playerLayer;

    private void Awake() {
        collider2D = GetComponent<BoxCollider2D>();
        // The ray origin is the centre of the collider's top edge. It is stored here and in
        // OnEnable, not each frame.
        rayOriginPos = collider2D.bounds.center + new Vector3(0, collider2D.bounds.size.y /2, 0);
        originPos = transform.position;
        rayLength = 0.2f;
        boxWidth = collider2D.bounds.size.x / 2;
        isMoveDown = false;

        timeOut = timeMoveDown;
        timeOut2 = timeMoveDown;
        speedMoveDown = 0;
        alertObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
		
	}

    private void OnEnable() {
        isMoveDown = false;
        timeOut = timeMoveDown;
        timeOut2 = timeMoveDown;
        speedMoveDown = 0;
        alertObject.SetActive(false);
        rayOriginPos = collider2D.bounds.center + new Vector3(0, collider2D.bounds.size.y / 2, 0);
        originPos = transform.position;
    }

    // Update is called once per frame
    void Update () {
		if (isMoveDown) {
            if (timeReady > 0) {
                timeReady -= Time.deltaTime;
            } else {

                if (timeOut > 0) {
                    // Speed grows by gravity each frame. With gravity 10 and timeMoveDown 0.5, the
                    // bottom speed is about 5.
                    speedMoveDown += gravity * Time.deltaTime;
                    timeOut -= Time.deltaTime;
                    transform.position -= Vector3.up * speedMoveDown * Time.deltaTime;
                } else {
                    alertObject.SetActive(false);
                    // A platform that is already at or above its start skips the rise and resets
                    // at once.
                    if (transform.position.y < originPos.y) {
                        if (timeOut2 > 0) {
                            timeOut2 -= Time.deltaTime;
                            // The rise starts at the speed reached at the bottom and slows by
                            // gravity, mirroring the fall, so it ends near originPos. The snap
                            // below removes the leftover error.
                            speedMoveDown -= gravity * Time.deltaTime;
                            transform.position += Vector3.up * speedMoveDown * Time.deltaTime;
                        } else {
                            transform.position = originPos;
                            isMoveDown = false;
                            timeOut = timeMoveDown;
                            timeOut2 = timeMoveDown;
                            speedMoveDown = 0;
                        }
                    } else {
                        transform.position = originPos;
                        isMoveDown = false;
                        timeOut = timeMoveDown;
                        timeOut2 = timeMoveDown;
                        speedMoveDown = 0;
                    }
                }
            }    
        } else {
            for (int i = 0; i < numberRayLength; i++) {
                // Rays are spaced evenly from the left edge to the right edge. With 3 rays, the
                // fractions 0, 0.5 and 1 give the left edge, the centre and the right edge.
                Vector3 rayOriginPos2 = Vector3.Lerp(rayOriginPos - new Vector3(boxWidth, 0, 0)
                                                    , rayOriginPos + new Vector3(boxWidth, 0, 0), (float)i / (numberRayLength - 1));
                
                // Each ray reaches only 0.2 above the top and hits only playerLayer.
                RaycastHit2D raycast = MMDebug.RayCast(rayOriginPos2, Vector2.up, rayLength, playerLayer, Color.red, true);
                if (raycast) {
                    isMoveDown = true;
                    // Sets a 0.2 second pause between the player being detected and the start of
                    // the fall.
                    timeReady = 0.2f;
                    alertObject.SetActive(true);
                    break;
                }
            }
        }
	}
}
