/*
 * When the player is inside this object's trigger and the Use action fires, the lever swaps its
 * sprite, shifts down-left, switches off player movement and the CameraFollow script, and pans the
 * camera toward itemToShow. StartCountdown destroys the item near the end of the countdown. When
 * the timer runs out, it hands camera and movement back. The trigger callbacks keep contact
 * current, and Update does the panning while cameraMoves is set. The activation flag and the
 * timer, which is never reset, let the sequence run only once per instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class LeverActivation : MonoBehaviour
{
    /// <summary>
    /// Created and subscribed in Awake, then enabled and disabled along with this component, so
    /// input only reaches an active lever.
    /// </summary>
    private InputControls controls;
    private float timer = 4f;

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
        // Every enabled lever receives the Use action; open checks contact, so only the lever the
        // player is touching reacts.
        controls.Gameplay.Use.performed += ctx => open();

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
        // A destroyed Unity object compares equal to null, so the pan stops once the item is gone,
        // and the camera stays where it is until CameraFollow is re-enabled.
        if(cameraMoves == true && itemToShow != null)
        {
            Vector3 cameraPos = new Vector3(itemToShow.transform.position.x, itemToShow.transform.position.y, myCamera.transform.position.z);
            // Each frame moves the camera 5% of the remaining distance, so it eases in; how fast
            // it arrives depends on the frame rate.
            myCamera.transform.position = Vector3.Lerp(myCamera.transform.position, cameraPos, 0.05f);
        }
    }

    void open()
    {
        // activation is never cleared, so later presses do nothing.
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

    /// <summary>
    /// The timer starts at 4 and drops by 0.1 about every 0.1 s, so the loop runs about 40 ticks
    /// (around 4 s). The item is destroyed once the timer reaches 0.5, about 3.5 s in, so the
    /// camera is already looking at it and stays there until the countdown ends.
    /// </summary>
    public IEnumerator StartCountdown(float countdownValue = 10)
    {
        while (timer > 0)
        {
            if (timer <= 0.5 && activated == false)
            {
                Destroy(itemToShow);
                activated = true;
            }
            yield return new WaitForSeconds(0.1f);
            timer -= 0.1f;
            // Runs on the tick that brings the timer to zero or below. The extra 0.1 s wait comes
            // before control is restored, and then the loop exits because the timer is no longer
            // above zero.
            if (timer <= 0) { 
                yield return new WaitForSeconds(0.1f);
                cameraMoves = false;
                myCamera.GetComponent<CameraFollow>().enabled = true;
                playerMovement.enabled = true;
            }
        }
    }
}
