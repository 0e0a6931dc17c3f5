/*
 * Runs the same lever sequence, but instead of destroying the shown item it sets open on the
 * OpenDoor component of its parent and turns off its own collider. The camera pans toward
 * itemToShow while the 4 s countdown runs, and then the camera and player movement are restored.
 * The object must have a parent carrying OpenDoor, because Start reads the door from there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class LeverOpenDoor : MonoBehaviour
{
    private InputControls controls;
    private float timer = 4f;
    public OpenDoor doorS;

    public bool contact;
    bool activation;

    public GameObject itemToShow;
    public SpriteRenderer spriteRenderer;
    public Sprite nextSprite;

    public Camera myCamera;
    public PlayerMovement playerMovement;
    bool cameraMoves;

    bool activated;
    void Awake()
    {
        controls = new InputControls();
        controls.Gameplay.Use.performed += ctx => open();
    }

    void Start()
    {
        // Overwrites any inspector value; this throws if the object has no parent, and doorS stays
        // null if the parent lacks OpenDoor.
        doorS = gameObject.transform.parent.gameObject.GetComponent<OpenDoor>();
        myCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        playerMovement = GameObject.Find("Player").GetComponent<PlayerMovement>();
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
        // Unlike the other levers there is no null check here; this class never destroys
        // itemToShow, but it must be assigned.
        if (cameraMoves == true)
        {
            Vector3 cameraPos = new Vector3(itemToShow.transform.position.x, itemToShow.transform.position.y, myCamera.transform.position.z);
            myCamera.transform.position = Vector3.Lerp(myCamera.transform.position, cameraPos, 0.05f);
        }
    }

    void open()
    {
        if (contact && activation == false)
        {
            activation = true;
            transform.position += new Vector3(-0.2f, -0.18f, 0);
            spriteRenderer.sprite = nextSprite;
            myCamera.GetComponent<CameraFollow>().enabled = false;
            playerMovement.enabled = false;
            cameraMoves = true;

            StartCoroutine(StartCountdown());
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

    public IEnumerator StartCountdown()
    {
        while (timer > 0)
        {
            if (timer <= 0.5 && activated == false)
            {
                // Opens the door and turns off the collider so the player can no longer re-enter
                // the trigger; activated makes this happen on one tick only.
                doorS.open = true;
                GetComponent<Collider2D>().enabled = false;
                activated = true;
            }
            yield return new WaitForSeconds(0.1f);
            timer -= 0.1f;
            if (timer <= 0)
            {
                // Runs on the last tick; after this the loop condition fails and the coroutine
                // ends.
                yield return new WaitForSeconds(0.1f);
                cameraMoves = false;
                myCamera.GetComponent<CameraFollow>().enabled = true;
                playerMovement.enabled = true;
            }
        }
    }
}
