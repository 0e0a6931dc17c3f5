/*
 * Drives a 2D player body: Jump and Hook input actions are bound once in Awake, horizontal and
 * ladder movement run each physics step, and Update resets air jumps, draws the rope and sets the
 * animator. Ground, jumper, ladder and wall state are not stored; each comes from a fresh overlap
 * circle on every call. The rope's enabled flag is the shared state that decides several things:
 * horizontal input adds force instead of setting velocity, the next jump releases the rope, and
 * Update draws the line.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Created in Awake, so OnEnable, which runs after Awake, can enable its Gameplay map.
    /// </summary>
    private InputControls controls;
    public float horizontalSpeed;
    public float verticalSpeed;
    public float jumpForce;
    public float jumperForce;
    private float horizontalMovement;
    private float verticalMovement;
    public Rigidbody2D rb;
    private Vector2 hookSpot;
    /// <summary>
    /// Counts jumps made in the air since the body last touched ground; Jump compares it against
    /// airJumpMax.
    /// </summary>
    private int airJumpCount;
    public int airJumpMax;
    public Transform groundCheck;
    public Transform playerCenter;
    public float HookShotRangeRadius;
    public LayerMask groundLayer;
    public LayerMask ladderLayer;
    public LayerMask wallLayer;
    public LayerMask hookSpotLayer;
    public LayerMask jumperLayer;
    public bool canWallJump = true;
    public float groundCheckRadius = 0.4f;
    public float centerCheckRadius = 0.7f;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    public DistanceJoint2D rope;
    public LineRenderer line;
    /// <summary>
    /// Counts grounded walking physics steps between footstep sounds.
    /// </summary>
    private int stepsCount;


    void Awake()
    {
        //Get jump and hook button input
        controls = new InputControls();
        controls.Gameplay.Jump.performed += ctx => Jump();
        controls.Gameplay.Hook.performed += ctx => HookShot();
    }

    void OnEnable()
    {
        controls.Gameplay.Enable();
    }

    void OnDisable()
    {
        controls.Gameplay.Disable();
        animator.SetTrigger("Idle");
    }

    public void setMaxAirJump(int maxJump)
    {
        airJumpMax = maxJump;
    }

    // Update is called once per frame
    void Update()
    {
        //Reset air jump counter
        if (isGrounded())
        {
            // This runs every frame, so air jumps refill as soon as the ground circle overlaps.
            airJumpCount = 0;
        }

        //Grapple hook button was pressed and a hook spot is within reach
        if (rope.enabled)
        {
            // The anchor is rewritten every frame from hookSpot, which HookShot leaves untouched
            // while the rope is attached.
            rope.connectedAnchor = hookSpot;
            line.enabled = true;
            line.SetPosition(0, playerCenter.position);
            line.SetPosition(1, hookSpot);
        }
        else
        {
            line.enabled = false;
        }

        HandleAnimation();
    }

    void FixedUpdate()
    {
        HandleHorizontalMovements();

        HandleLadder();
    }

    void Jump()
    {
        // Shared by several branches: it plays the same sound and replaces the whole velocity with
        // a straight-up one, which also zeroes horizontal speed.
        void jump()
        {
            FindObjectOfType<AudioManager>().Play("Jump2");
            rb.velocity = Vector2.up * jumpForce;
        }
        // The branches are tried in order, and only the first that applies fires: ground or
        // ladder, then releasing the rope with an upward boost, then a single wall jump, then a
        // jumper pad, then a counted air jump.
        if(isGrounded() || onLadder())
        {
            jump();
        }
        else
        {
            if(rope.enabled)
            {
                rope.enabled = false;
                // The boost is a force of 25 times jumpForce, added to the swinging velocity
                // rather than replacing it.
                rb.AddForce(Vector2.up * jumpForce * 25);
            }
            else
            {
                if(isOnWall())
                {
                    if (canWallJump)
                    {
                        jump();
                        // Set true again only by OnCollisionExit2D on layer 11, so there is one
                        // wall jump per wall contact.
                        canWallJump = false;
                    }
                }
                else
                {
                    if(isOnJumper())
                    {
                        rb.velocity = Vector2.up * jumperForce;
                        // Repeats the jumper overlap to reach the pad's collider and play the
                        // Jumper trigger on its Animator.
                        Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, jumperLayer).transform.GetComponent<Animator>().SetTrigger("Jumper");
                    }
                    else
                    {
                        // With airJumpMax 1, the first mid-air press jumps and raises the count to
                        // 1; later presses do nothing until the body is grounded again.
                        if(airJumpCount < airJumpMax)
                        {
                            jump();
                            airJumpCount++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Vector2.zero stands for no spot in reach, so such a press changes nothing. A press while
    /// attached keeps the old nonzero hookSpot, so it reaches the toggle and detaches.
    /// </summary>
    void HookShot()
    {
        //Get closest hook spot within range; while attached, keep the anchor so the rope lets go
        if (!rope.enabled)
            hookSpot = getClosestHookSpot();
        //If an hook spot is within range
        if (hookSpot != Vector2.zero)
            rope.enabled = !rope.enabled;   //Attach or release the rope
    }

    public Vector2 getClosestHookSpot()
    {
        //Get the hook spots within the firing range
        Vector2 closestHookSpot = Vector2.zero;
        float closestDistance = float.MaxValue;
        // The search circle is centred on groundCheck, while the height test and the distance
        // below use the object's own position.
        Collider2D[] hookSpots = Physics2D.OverlapCircleAll(groundCheck.position, HookShotRangeRadius, hookSpotLayer);
        if (hookSpots.Length != 0)
        {
            foreach(Collider2D spot in hookSpots)
            {
                // Only spots strictly higher than the player are candidates, so a nearer spot at
                // or below the player's height is skipped.
                if(spot.transform.position.y > transform.position.y)
                {
                    float distance = Vector2.Distance(transform.position, spot.transform.position);
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestHookSpot = spot.transform.position;
                    }
                }
            }
        }

        // Stays Vector2.zero when nothing qualifies, the value HookShot treats as no spot.
        return closestHookSpot;
    }

    void HandleAnimation()
    {
        // A 0.1 dead zone keeps the last facing while speed is near zero; moving right sets flipX.
        if (rb.velocity.x > 0.1f)
        {
            spriteRenderer.flipX = true;
        }
        else if (rb.velocity.x < -0.1f)
        {
            spriteRenderer.flipX = false;
        }

        // For animation, standing on a jumper counts as grounded, though it does not reset air
        // jumps.
        if (isGrounded() || isOnJumper())
        {
            animator.SetBool("Grounded", true);
            float speed = Mathf.Abs(rb.velocity.x);
            animator.SetFloat("Speed", speed);
        }
        else
        {
            animator.SetBool("Grounded", false);
            animator.SetFloat("Speed", 0);
        }
    }

    void HandleHorizontalMovements()
    {
        // Called from FixedUpdate, so Time.deltaTime gives the fixed step. Speed is applied twice:
        // with axis 1, horizontalSpeed 10 and a 0.02 step, horizontalMovement is 0.2 and the
        // velocity set below is 2.
        horizontalMovement = (Input.GetAxis("Horizontal") * horizontalSpeed) * Time.deltaTime;
        // With no input, the body keeps its current horizontal velocity instead of being stopped.
        if (horizontalMovement != 0)
        {
            // On the rope, input instead adds a sideways force of horizontalMovement times 5,
            // which steers the swing without overriding it.
            if (rope.enabled == false)  //If hookShot inactive
            {
                if (isGrounded())   //And character walk
                    PlayWalkSound();    //Play walk sound

                rb.velocity = new Vector2(horizontalMovement * horizontalSpeed, rb.velocity.y);
            }
            else
                rb.AddForce(new Vector2(horizontalMovement * 5, 0));

        }
    }

    void PlayWalkSound()
    {
        stepsCount++;
        // The counter reaches 19 before the sound plays and the counter resets, giving one
        // footstep every 19 grounded walking steps.
        if(stepsCount > 18)
        {
            stepsCount = 0;
            FindObjectOfType<AudioManager>().Play("Walk");
        }
    }

    void HandleLadder()
    {
        if (onLadder())
        {
            if (Input.GetAxisRaw("Vertical") != 0)
            {
                // Gravity drops to zero only once vertical input is given on a ladder. It stays
                // zero after the input is released, until leaving the ladder sets it back to 1.
                rb.gravityScale = 0;
                verticalMovement = (Input.GetAxisRaw("Vertical") * verticalSpeed) * Time.deltaTime;
                // Keeps horizontal velocity; the vertical speed is the raw axis times
                // verticalSpeed times the fixed step.
                rb.velocity = new Vector2(rb.velocity.x, verticalMovement);
            }
        }
        else
        {
            rb.gravityScale = 1;
        }
    }

    bool isOnJumper()
    {
        return Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, jumperLayer);
    }
    bool isGrounded()
    {
        return Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayer);
    }
    bool onLadder()
    {
        // Uses groundCheckRadius around the centre point, not centerCheckRadius.
        return Physics2D.OverlapCircle(playerCenter.position, groundCheckRadius, ladderLayer);
    }
    bool isOnWall()
    {
        return Physics2D.OverlapCircle(playerCenter.position, centerCheckRadius, wallLayer);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Only leaving a collider on layer 11 re-arms the wall jump.
        if (collision.gameObject.layer == 11)
            canWallJump = true;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Draws the hook range around groundCheck, the same centre getClosestHookSpot searches
        // from.
        Gizmos.DrawWireSphere(groundCheck.position, HookShotRangeRadius);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(playerCenter.position, centerCheckRadius);
    }
}
