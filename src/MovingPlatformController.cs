/*
 * A platform that turns its outline on while a CharacterBehavior stays in its trigger and off when
 * it leaves. During contact it plays movingSound if no sound is already playing. SetPlayerOn
 * shifts the platform down 0.2 units for true and up 0.2 units for false.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using PathologicalGames;
using UnityEngine;

public class MovingPlatformController : MonoBehaviour
{
    public _2dxFX_Outline shiny;
    public AudioClip movingSound;

    private bool isPlayerOn = false;

    private void OnEnable() {
    }

    // Use this for initialization
    void Start () {
        shiny.enabled = false;
    }

    // Update is called once per frame
    void Update () {
    }

    public void OnTriggerStay2D(Collider2D collision) {
        if (collision.GetComponent<CharacterBehavior>() != null) {
            shiny.enabled = true;
            // Checking isPlayingSound keeps the clip from starting again on every physics step of
            // contact.
            if (movingSound != null && !SoundManager.Instance.isPlayingSound()) {
                PersistentSingleton<SoundManager>.Instance.PlayOneShot(movingSound, 1);
            }
        }
    }

    public void OnTriggerExit2D(Collider2D collision) {
        if (collision.GetComponent<CharacterBehavior>() != null) {
            shiny.enabled = false;
        }
    }

    public void SetPlayerOn(bool isOn) {
        if (isOn) {

            isPlayerOn = true;
            // Calls must alternate true and false, or the 0.2 offsets add up and the platform
            // drifts.
            transform.position -= new Vector3(0, 0.2f, 0);
        } else {
            transform.position += new Vector3(0, 0.2f, 0);
        }
    }
}
