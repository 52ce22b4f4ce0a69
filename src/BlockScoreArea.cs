using UnityEngine;
using PathologicalGames;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using DG.Tweening;

/// <summary>
/// Has no behaviour in its current form.
/// </summary>
public class BlockScoreArea : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}    
}
