/*
 * Shows one icon per point of the player's max health, tinting lives still held white and lost
 * ones colorDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;

public class PanelLifeController : MonoBehaviour
{

    public Image[] lifeIcons;
    CharacterBehavior player;
    bool isSetup;
    int maxLife;
    Color colorNormal;
    public Color colorDisable;

    void Awake()
    {
        colorNormal = Color.white;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateLife(CharacterBehavior currentPlayer, int currentLife)
    {
        player = currentPlayer;
        maxLife = player.BehaviorParameters.MaxHealth;
        Debug.Log(maxLife);
        for (int i = 0; i < lifeIcons.Length; i++)
        {
            // With MaxHealth 3, currentLife 2 and five icons: icons 0–1 are white, icon 2 is
            // colorDisable, and icons 3–4 are hidden.
            lifeIcons[i].gameObject.SetActive(i < maxLife);
            lifeIcons[i].color = i < currentLife ? colorNormal : colorDisable;
        }
    }

}
