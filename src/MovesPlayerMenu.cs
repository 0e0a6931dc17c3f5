/*
 * Player controller for the menu scene. Update handles jumping, extra air jumps, sprite flipping
 * and animator values. FixedUpdate reads the movement axes, decides whether the player is climbing
 * a ladder, and smooths the rigidbody velocity toward the target. Ground and ladder checks both
 * use an overlap circle at groundCheck, against different layer masks.
 */
using UnityEngine;

public class MovesPlayerMenu : MonoBehaviour
{
    [Header("Movements")]
    public float moveSpeed;
    public float jumpForce;
    public int airJumpMax = 1;
    /// <summary>
    /// Reset to 0 on every frame the player is grounded, so each jump off the ground allows
    /// airJumpMax more jumps in the air.
    /// </summary>
    private int airJumpCount;
    Vector3 velocity = Vector3.zero;

    [Header("Collisions")]
    public Transform groundCheck;
    public float groundCheckRadius;
    public LayerMask collisionLayers;
    public LayerMask ladder;
    private bool isClimbing;

    [Header("Local References")]
    public Rigidbody2D rb;
    public Animator animator;
    public SpriteRenderer spriteRenderer;

    private float horizontalMovement;
    private float verticalMovement;

    void Update()
    {
        if (isGrounded())
        {
            airJumpCount = 0;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (isGrounded())
            {
                rb.velocity = Vector2.up * jumpForce;
            }
            else if (Input.GetKeyDown(KeyCode.Space) && airJumpCount < airJumpMax)
            {
                rb.velocity = Vector2.up * jumpForce;
                airJumpCount++;
            }
        }

        Flip(rb.velocity.x);

        float speedH = Mathf.Abs(rb.velocity.x);
        animator.SetFloat("SpeedH", speedH);

        if (isClimbing)
        {
            animator.SetBool("isClimbing", true);
        }
        else
        {
            animator.SetBool("isClimbing", false);
        }
    }

    private bool isGrounded()
    {
        if (Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, collisionLayers)) return true;
        else return false;
    }

    private bool canClimb()
    {
        if (Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, ladder)) return true;
        else return false;
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so this scales the input
        // by the physics step.
        horizontalMovement = Input.GetAxis("Horizontal") * moveSpeed * Time.deltaTime;

        // Touching the ladder layer at groundCheck turns on climbing; gravity is set to 0 so the
        // player does not slide down.
        if (Input.GetKeyDown(KeyCode.UpArrow) || canClimb())
        {
            isClimbing = true;
            rb.gravityScale = 0;
            verticalMovement = Input.GetAxis("Vertical") * moveSpeed * Time.deltaTime;
        }
        else
        {
            isClimbing = false;
            rb.gravityScale = 1;
            verticalMovement = 0f;
        }

        MovePlayer(horizontalMovement, verticalMovement);
    }

    private void MovePlayer(float _horizontalMovement, float _verticalMovement)
    {
        // While climbing, vertical input drives y. Otherwise the current y velocity is kept, so
        // gravity and jumps still act.
        Vector3 targetVelocity = new Vector2(_horizontalMovement, isClimbing ? _verticalMovement : rb.velocity.y);
        // The velocity field holds SmoothDamp's state between calls, and the 0.05 s smoothing time
        // makes changes in direction ease in.
        rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity, ref velocity, .05f);
    }

    private void Flip(float _velocity)
    {
        // The ±0.1 dead zone keeps the last facing when the player is nearly still.
        if (_velocity > 0.1f)
        {
            spriteRenderer.flipX = false;
        }
        else if (_velocity < -0.1f)
        {
            spriteRenderer.flipX = true;
        }
    }

    void OnDrawGizmos()
    {
        // Draws the ground-check circle in the editor so its radius can be tuned.
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);
    }
}
