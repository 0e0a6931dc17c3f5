using System;
using UnityEngine;

/// <summary>
/// Ranged enemy that flees inside securityRange, shoots inside attackRange when no wall is between,
/// and stands and shoots when a wall is within wallRange.
/// </summary>
public class Archer : MonoBehaviour
{
    public float securityRange;
    public float wallRange;
    public float movementSpeed = 3f;
    public int attackDamage = 20;
    public float timeBetweenAttacks = 1f;
    public float arrowSpeed;
    public float attackRange;
    public SpriteRenderer spriteRenderer;
    private Transform player;
    public Transform firePosition;
    public Animator anim;
    public LayerMask playerLayer;
    public LayerMask wallLayer;
    public Rigidbody2D arrow;
    private float nextAttackTime = 0f;


    public void Start()
    { player = GameObject.Find("Player").transform; }

    bool isSafe()
    {
        // Any collider on playerLayer within securityRange counts, not only the player found at
        // Start.
        if (Physics2D.OverlapCircle(transform.position, securityRange, playerLayer))
        {   // Player is too close
            return false;
        }
        return true;
    }

    // Check if player is in enemy attack range while enemy isn't separated by a wall
    bool InAttackRange()
    {
        if (Physics2D.OverlapCircle(transform.position, attackRange, playerLayer))
        {
            bool flag = true;
            // A wall blocks only when its x lies strictly between archer and player; y is ignored.
            // Example: archer at 0, player at 5, wall at 2 blocks; wall at -1 does not.
            foreach (var victim in Physics2D.OverlapCircleAll(transform.position, attackRange, wallLayer))
            {
                var position = victim.transform.position.x;
                var lightMeIpos = transform.position.x;
                var lightMeAlittlethankyou = player.position.x;

                if (lightMeIpos < lightMeAlittlethankyou && position < lightMeAlittlethankyou && lightMeIpos < position) flag =  false;
                // true : player is on the right, but separated by wall
                if (lightMeAlittlethankyou < lightMeIpos && lightMeAlittlethankyou < position && position < lightMeIpos) flag = false;
                // true : player is on the left, but separated by wall

            }
            return flag;
        }
        return false;
    }

    void Update()
    {
        // Both branches need the player inside attackRange, so fleeing only starts once the player
        // is also in attack range.
        if (InAttackRange())
        {
            if (!isSafe())
            {   // Player is in range but too close : RUN LIKE A MADMAN !!!
                RunAway();
            }
            else if (isSafe())
            {   // Player is in range, so ATTACK ! :)
                Attack();
            }
        }
        else
        {   // No player in range >> Idle
            Idle();
        }


    }

    void Idle()
    {
        anim.SetTrigger("Idle");
    }

    void Attack()
    {
        // The facing set here also sets the direction FireArrow shoots.
        if (player.position.x < transform.position.x) // Player on the left
        {
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.flipX = false;
        }

        // Timer till next attack is up
        if (Time.time >= nextAttackTime)
        {
            // Attack runs every frame while in range; the timer lets the trigger fire at most once
            // per timeBetweenAttacks.
            nextAttackTime = Time.time + timeBetweenAttacks;

            // Pending Run or Idle triggers stay set until consumed, so they are cleared to keep
            // them from taking over from the attack.
            anim.ResetTrigger("Run");
            anim.ResetTrigger("Idle");
            anim.SetTrigger("Attack");
        }
    }

    public void FireArrow()
    {
        FindObjectOfType<AudioManager>().Play("Arrow");
        Rigidbody2D arrowInstance;
        arrowInstance = Instantiate(arrow, firePosition.position, Quaternion.identity) as Rigidbody2D;
        arrowInstance.GetComponent<Arrow>().damage = attackDamage;

        if (spriteRenderer.flipX == true)
        {   // Player on the left
            arrowInstance.velocity = new Vector2(-arrowSpeed, 0);
        }
        else // Player on the right
        {   
            arrowInstance.velocity = new Vector2(arrowSpeed, 0);
            // The right-flying arrow is turned 180 degrees; the left-flying one keeps the prefab's
            // rotation.
            arrowInstance.rotation = 180; 
        }

    }

    bool isAgainstWall()
    {
        if (Physics2D.OverlapCircle(transform.position, wallRange, wallLayer))
        {   // Archer is against a wall
            return true;
        }
        return false;
    }


    void RunAway()
    {
        if (!isAgainstWall())
        {
            anim.SetTrigger("Run");
            // Movement waits until the animator is in Archer_Run, so the archer does not slide
            // during the transition.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Archer_Run"))
            {
                if (player.position.x > transform.position.x)
                {   // Player on the right -> Move to the left
                    spriteRenderer.flipX = true;
                    var range = new Vector2(transform.position.x - Math.Abs(player.position.x), 0f);
                    transform.Translate(range.normalized * movementSpeed * Time.deltaTime, Space.World);
                }
                else
                {   // Player on the left -> Move to the right
                    spriteRenderer.flipX = false;
                    var range = new Vector2(transform.position.x + Math.Abs(player.position.x), 0f);
                    transform.Translate(range.normalized * movementSpeed * Time.deltaTime, Space.World);
                }
            }
        }

        else // Archer is against a wall
        {   // Archer must stay put and attack
            // Against a wall the archer shoots even while the player is inside securityRange.
            anim.ResetTrigger("Run");
            anim.ResetTrigger("Idle");
            Attack();
        }


    }

    void OnDrawGizmos()
    {   // Draw each area of effect considering the enemy position
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, securityRange);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
        Gizmos.color = Color.black;
        Gizmos.DrawWireSphere(transform.position, wallRange);
    }
}
