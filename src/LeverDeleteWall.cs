/*
 * Runs the same lever sequence as a camera-panning switch, but the pan ends on the blocks object,
 * which StartCountdown destroys near the end of a 4 s countdown. After that, camera following and
 * player movement are restored. The pan target is computed once in Start, after the scene
 * references are found. The public destroyed flag is set when the blocks go and is also checked by
 * open, so the lever cannot be used again once the wall is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class LeverDeleteWall : MonoBehaviour
{
    public bool destroyed;
    private InputControls controls;
    private float timer = 4f;

    public bool contact;
    bool activation;

    public GameObject blocks;
    public SpriteRenderer spriteRenderer;
    public Sprite nextSprite;

    public Camera myCamera;
    public GameObject player;
    public PlayerMovement playerMovement;
    bool cameraMoves;

    Vector3 blockPos;
    void Awake()
    {
        controls = new InputControls();
        controls.Gameplay.Use.performed += ctx => open();
    }

    void Start()
    {
        // These lookups run in Start, so the inspector values for the camera, player and movement
        // script are overwritten.
        myCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        player = GameObject.Find("Player");
        playerMovement = GameObject.Find("Player").GetComponent<PlayerMovement>();
        // The target is cached once with the camera's own z, so the view depth is unchanged.
        // Update keeps lerping toward this stored point even after blocks has been destroyed.
        blockPos = new Vector3(blocks.transform.position.x, blocks.transform.position.y, myCamera.transform.position.z);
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
        if (cameraMoves == true)
        {
            myCamera.transform.position = Vector3.Lerp(myCamera.transform.position, blockPos, 0.05f);
        }
    }
    void open()
    {
        // destroyed is public; if anything sets it before the lever is used, presses are ignored.
        if (contact && !destroyed && activation == false)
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

    public IEnumerator StartCountdown(float countdownValue = 10)
    {
        while (timer > 0)
        {
            // The timer steps 4.0, 3.9, 3.8 and so on, and passes this check after about 35 ticks.
            if (timer <= 0.5 && !destroyed)
            {
                Destroy(blocks);
                destroyed = true;
            }
            yield return new WaitForSeconds(0.1f);
            timer -= 0.1f;

            // This is the final tick; the short wait comes before the camera and movement are
            // given back, and then the loop condition ends the coroutine.
            if (timer <= 0){
                yield return new WaitForSeconds(0.1f);
                cameraMoves = false;
                myCamera.GetComponent<CameraFollow>().enabled = true;
                playerMovement.enabled = true;
            }
        }
    }
}
