/*
 * A plain door lever. While the player is in its trigger, either the Use action or the E key opens
 * the OpenDoor on the parent, swaps the sprite and shifts the lever. There is no camera sequence
 * and no countdown; the door opens at once.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Levier : MonoBehaviour
{
    private InputControls controls;
    public OpenDoor doorS;

    public SpriteRenderer spriteRenderer;
    public Sprite nextSprite;

    public bool contact;
    void Awake()
    {
        // Read in Awake from the parent, overwriting the inspector value; the parent must carry
        // OpenDoor.
        doorS = gameObject.transform.parent.gameObject.GetComponent<OpenDoor>();

        controls = new InputControls();
        controls.Gameplay.Use.performed += ctx => open();
    }
    private void OnEnable()
    {
        controls.Gameplay.Enable();
    }

    private void OnDisable()
    {
        controls.Gameplay.Disable();
    }

    void Update()
    {
        // The E key is read through the legacy Input class in addition to the Use action; both
        // paths go through the same contact check in open.
        if (Input.GetKeyDown(KeyCode.E))
        {
            open();
        }
    }

    void open()
    {
        // Only the contact flag gates this lever. It is cleared here, and disabling the collider
        // below keeps the player from re-entering, so the lever works once.
        if (contact)
        {
            contact = false;
            transform.position += new Vector3(-0.2f, -0.18f, 0);
            spriteRenderer.sprite = nextSprite;
            doorS.open = true;
            GetComponent<Collider2D>().enabled = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            contact = true;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            contact = false;
        }
    }
}
