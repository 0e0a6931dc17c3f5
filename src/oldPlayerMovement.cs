/*
 * Moves a 2D player through a Rigidbody2D. Update handles the jump and rope keys and sets sprite
 * facing and animation. FixedUpdate applies walking and ladder climbing. Grounded, ladder and wall
 * states come from fresh overlap circles on each call, so no contact flag is stored. While the
 * DistanceJoint2D rope is enabled, Space releases it instead of jumping, and horizontal input adds
 * a force instead of setting velocity.
 */
using UnityEngine;

public class oldPlayerMovement : MonoBehaviour
{
    //Movements
    public float horizontalSpeed;
    public float verticalSpeed;
    public float jumpForce;
    private int airJumpCount;
    public int airJumpMax;

    public bool canWallJump = true;

    public Transform groundCheck;
    public Transform centerCheck;
    public float HookShotRangeRadius;

    public LayerMask groundLayer;
    public LayerMask ladderLayer;
    public LayerMask wallLayer;

    public LayerMask hookSpotLayer;

    public float groundCheckRadius = 0.4f;
    public float centerCheckRadius = 0.7f;

    //Components
    public Rigidbody2D rb;
    public Animator animator;
    public SpriteRenderer spriteRenderer;

    public DistanceJoint2D rope;
    public LineRenderer line;

    //Variables
    private Vector2 hookSpot;

    private float horizontalMovement;
    private float verticalMovement;

    /// <summary>
    /// Counts grounded walking steps between walk sounds and is not cleared when the player stops.
    /// </summary>
    private int steps = 0;

    private Vector2 velocity = Vector2.zero;

    void Update()
    {
        HandleJump();
        HandleHookShot();
        HandleAnimation();
    }

    private void FixedUpdate()
    {
        HandleHorizontalMovements();
        HandleLadder();
    }

    void HandleJump()
    {
        if(isGrounded())
            airJumpCount = 0;

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Ground and ladder jumps take priority over rope release, wall jumps and air jumps,
            // and none of them increases airJumpCount.
            if (isGrounded() || onLadder())
            {
                Jump();
            }
            else if (rope.enabled)
            {
                rope.enabled = false;
                // Adds an upward force of 25 times jumpForce on top of the swinging velocity
                // instead of replacing it.
                rb.AddForce(Vector2.up * jumpForce * 25);
            }
            else if (isOnWall())
            {
                if (canWallJump)
                {
                    Jump();
                    // Stays false until OnCollisionExit2D sees the player leave a layer 11
                    // collider, so repeated presses against a wall give one jump.
                    canWallJump = false;
                }
            }
            else if (Input.GetKeyDown(KeyCode.Space) && airJumpCount < airJumpMax)
            {
                // Replaces the whole velocity, so horizontal speed is zero until horizontal input
                // sets it again.
                rb.velocity = Vector2.up * jumpForce;
                airJumpCount++;
            }
        }

        void Jump() {
            // A grounded jump always sees zero here because of the reset at the top, so it plays
            // Jump2. A ladder jump after air jumps plays Jump.
            if (airJumpCount == 0)
            {
                FindObjectOfType<AudioManager>().Play("Jump2");
            }
            else {
                FindObjectOfType<AudioManager>().Play("Jump");
            }
            rb.velocity = Vector2.up * jumpForce;
        }
    }

    void HandleHookShot() {
        if (Input.GetKeyDown(KeyCode.R))
        {
            if (!rope.enabled)
                hookSpot = getClosestHookSpot();

            // getClosestHookSpot returns Vector2.zero when no anchor qualifies, so R with nothing
            // in range leaves the rope off; while it is on, R keeps its anchor and lets go.
            if (hookSpot != Vector2.zero)
            {
                rope.enabled = !rope.enabled;
            }
        }

        if (rope.enabled)
        {
            // The anchor and both line ends are rewritten every frame while the rope is on, so the
            // line follows the player.
            rope.connectedAnchor = hookSpot;

            line.enabled = true;
            line.SetPosition(0, transform.position);
            line.SetPosition(1, hookSpot);

        }
        else
        {
            line.enabled = false;
        }
    }

    void HandleAnimation()
    {
        if (rb.velocity.x > 0.1f)
        {
            spriteRenderer.flipX = false;
        }
        else if (rb.velocity.x < -0.1f)
        {
            spriteRenderer.flipX = true;
        }

        float move = Mathf.Abs(rb.velocity.x);
        animator.SetFloat("Speed", move);
    }

    void HandleHorizontalMovements()
    {
        // Time.deltaTime is the fixed step here. With an axis of 1, horizontalSpeed 10 and a step
        // of 0.02 this gives 0.2, and the next branch scales that by horizontalSpeed again to a
        // velocity of 2.
        horizontalMovement = Input.GetAxis("Horizontal") * horizontalSpeed * Time.deltaTime;

        if (horizontalMovement != 0)
        {
            if (!rope.enabled)
            {
                if (isGrounded())
                {
                    PlayWalkSound();
                }

                rb.velocity = new Vector2(horizontalMovement * horizontalSpeed, rb.velocity.y);
            }
            else
            {
                rb.AddForce(new Vector2(horizontalMovement * 5, 0));
            }
        }
    }

    void PlayWalkSound() {
        steps++;
        // The walk sound plays on every sixteenth grounded walking step.
        if (steps > 15)
        {
            FindObjectOfType<AudioManager>().Play("Walk");
            steps = 0;
        }
    }

    void HandleLadder() {
        if (onLadder())
        {
            // With gravity off, the vertical velocity keeps its last value unless Up or Down is
            // held.
            rb.gravityScale = 0f;

            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
            {
                // With the raw axis at 1, verticalSpeed 100 and a step of 0.02, the climb speed is
                // 2.
                verticalMovement = Input.GetAxisRaw("Vertical") * verticalSpeed * Time.deltaTime;
                rb.velocity = new Vector2(rb.velocity.x, verticalMovement);
            }

        } else
        {
            // Off the ladder, this restores gravity and fires Ground on every physics step.
            animator.SetTrigger("Ground");
            rb.gravityScale = 1f;
        }

        if (isGrounded() && onLadder())
        {
            animator.SetTrigger("Ground");
        }
        else if (onLadder())
        {
            animator.SetTrigger("Climb");
        }
    }

    bool isGrounded() {
        return Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayer);
    }

    bool onLadder() {
        return Physics2D.OverlapCircle(centerCheck.position, groundCheckRadius, ladderLayer);
    }

    bool isOnWall() {
        return Physics2D.OverlapCircle(centerCheck.position, centerCheckRadius, wallLayer);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 11)
        {
            canWallJump = true;
        }
    }

    public Vector2 getClosestHookSpot()
    {
        Vector2 closestHookSpot = Vector2.zero;
        float closestHookSpotDistance = float.MaxValue;


        Collider2D[] hookSpots = Physics2D.OverlapCircleAll(groundCheck.position, HookShotRangeRadius, hookSpotLayer);

        if (hookSpots.Length != 0)
        {
            foreach (Collider2D hookSpot in hookSpots)
            {
                // Only anchors strictly above the player's pivot count, and distance is measured
                // from the pivot. With anchors above at 3 and 5 units, the 3-unit anchor wins.
                if (hookSpot.transform.position.y > transform.position.y)
                {
                    float hookSpotDistance = Vector2.Distance(transform.position, hookSpot.transform.position);
                    if (hookSpotDistance < closestHookSpotDistance)
                    {
                        closestHookSpotDistance = hookSpotDistance;
                        closestHookSpot = hookSpot.transform.position;
                    }
                }
            }
        }

        return closestHookSpot;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(groundCheck.position, HookShotRangeRadius);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(centerCheck.position, centerCheckRadius);
    }

    public void setMaxAirJump(int maxJump) {
        // The new limit takes effect at once. Setting it below airJumpCount blocks air jumps until
        // the player lands.
        airJumpMax = maxJump;
    }
}
