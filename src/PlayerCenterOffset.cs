/*
 * Each frame sets the horizontal offset of the camera's first target, or zeroes it while isLockCam
 * is set.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class PlayerCenterOffset : MonoBehaviour {
    static PlayerCenterOffset _instance;
    public bool isLockCam;
    public ProCamera2D cam2D;

    void Awake()
    {
    }

    public static PlayerCenterOffset Instance
    {
        get
        {
            return _instance;
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		CameraTarget target = cam2D.CameraTargets[0] ;
		if (isLockCam) {
			target.TargetOffset = new Vector2(0, 0);
		} else {
			Vector3 scale = target.TargetTransform.localScale;
		
			// Offset x is three times the target's x scale: 1 gives 3 and a mirrored -1 gives -3,
			// moving the offset to the other side.
			scale *= 3;
			target.TargetOffset = new Vector2(scale.x, 0);
		}
	}
}
