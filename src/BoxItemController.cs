/*
 * A box that implements CanTakeDamage, but its TakeDamage is empty, so damage changes neither
 * CurrentHealth nor IsDie. The health, effect and piece fields are only stored for the Inspector.
 */
using PathologicalGames;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class BoxItemController : MonoBehaviour, CanTakeDamage
{
    public int InitialHealth;
    public GameObject DestroyEffect;
    public GameObject DestroyPieces;
    public Transform DestroyEffectPos;
    protected Color _initialColor;
    private CorgiController _controller;
    public bool IsDie;
    public float scaleDestroyEffect = 1f;

    public int CurrentHealth { get; set; }

    public void TakeDamage(int damage, GameObject instigator) {
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
