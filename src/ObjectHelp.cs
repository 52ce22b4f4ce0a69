/*
 * A help sign that shows its text and outline once its item controller is grounded. After that,
 * the first time a CharacterBehavior stays in its trigger it opens canvasHelp, and later taps open
 * it again.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class ObjectHelp : MonoBehaviour
{
    private bool isShowHelp;
    private bool isShow;
    public Canvas canvasHelp;
    public GameObject text;
    public _2dxFX_Outline outline;
    public ItemCorgiController corgiController;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update()
    {
        if (!isShow && corgiController.State.IsGrounded)
        {
            text.gameObject.SetActive(true);
            outline.enabled = true;
            isShow = true;
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (!isShowHelp)
        {
            // The canvas cannot open before the sign has landed.
            if (isShow)
            {
                CharacterBehavior _characterBehavior = collision.GetComponent<CharacterBehavior>();
                if (_characterBehavior != null)
                {
                    isShowHelp = true;
                    canvasHelp.gameObject.SetActive(true);
                }
            }
        }
    }

    public void OnMouseUpAsButton() {
        // Taps work only after the first automatic opening has set isShowHelp.
        if (isShowHelp) {
            canvasHelp.gameObject.SetActive(true);
        }
    }

}
