/*
 * Runs an enemy that idles, walks toward or slashes the player depending on two overlap circles.
 * Update picks a numeric state each frame, and a repeating call every 0.5 seconds turns that state
 * into an animator trigger. Movement and facing are gated on the animator's current state. Public
 * methods such as Jump, the hit checks and DieEvent have no caller here. They play sounds, apply
 * damage through PlayerCombat, or spawn a key before destroying the monster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MudMonster : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public float slashRange;
    public float exploRange;
    public float sightRange;
    public float moveSpeed = 3f;
    public float jumpSpeed = 6f;
    public int slashDamage = 20;
    public int exploDamage = 30;

    public float timeBetweenSlashs = 1f;
    float nextSlashTime;

    Transform player;
    public Transform center;
    public Animator anim;

    public LayerMask playerLayer;
    public Rigidbody2D rb;
    /// <summary>
    /// 0 idle, 1 move, 2 slash; Jump sets 3, which animatorUpdate has no case for, so no trigger is
    /// sent then.
    /// </summary>
    int state;
    public float timeToWaitAfterJump;
    public Rigidbody2D key;

    void Start()
    {
        InvokeRepeating("animatorUpdate", 0f, 0.5f);
        // The tracked position is the first child of the object named "Player", not its root.
        player = GameObject.Find("Player").transform.GetChild(0);
    }
    void Update()
    {
        handleFlip();
        // Sight is checked before attack range, so slashRange only matters inside sightRange.
        if (seePlayer())
        {
            if (inAttackRange())
            {
                Slash();
            }
            else
            {
                MoveToPlayer();
            }
        }
        else
        {
            Idle();
        }
    }

    void handleFlip()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Move") || anim.GetCurrentAnimatorStateInfo(0).IsName("Slash"))
        {
            if (player.position.x > transform.position.x)
            {
                spriteRenderer.flipX = true;
            }
            else
            {
                spriteRenderer.flipX = false;
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsName("Jump"))
        {
            if (player.position.x > transform.position.x)
            {
                spriteRenderer.flipX = false;
            }
            else
            {
                spriteRenderer.flipX = true;
            }
        }
    }

    void animatorUpdate()
    {
        switch (state)
        {
            case 0:
                anim.SetTrigger("Idle");
                break;

            case 1:
                anim.SetTrigger("Move");
                break;

            case 2:
                anim.SetTrigger("Slash");
                break;

            default:
                break;
        }
    }
    void Idle()
    {
        state = 0;
    }

    void MoveToPlayer()
    {
        state = 1;
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Move"))
        {
            // Only the x difference is used, so the monster walks level; normalizing gives ±1, and
            // a zero difference gives no movement.
            Vector2 direction = new Vector2(player.position.x - transform.position.x, 0);
            Vector2 normalized = direction.normalized;
            transform.Translate(normalized * moveSpeed * Time.deltaTime, Space.World);
        }
    }

    public void Jump()
    {
        state = 3;
        FindObjectOfType<AudioManager>().Play("Mud-Jump");
        if (player.position.x > transform.position.x)
        {
            rb.velocity = new Vector2(-4, 3);
        }
        else
        {
            rb.velocity = new Vector2(4, 3);
        }
        anim.SetBool("canMove", false);
        // canMove stays false for timeToWaitAfterJump seconds, then the coroutine sets it back.
        StartCoroutine(resetCanMove());
    }
    IEnumerator resetCanMove()
    {
        yield return new WaitForSeconds(timeToWaitAfterJump);
        anim.SetBool("canMove", true);
    }
    void Slash()
    {
        state = 2;
        // Cooldown: a slash at t = 5 with timeBetweenSlashs 1 allows the next at t ≥ 6. Within the
        // cooldown any pending Slash trigger is cleared.
        if (Time.time >= nextSlashTime)
        {
            nextSlashTime = Time.time + timeBetweenSlashs;
            anim.SetTrigger("Slash");
        }
        else
        {
            anim.ResetTrigger("Slash");
        }
    }

    bool seePlayer()
    {
        // The returned Collider2D converts to true when some collider on playerLayer overlaps the
        // circle.
        return Physics2D.OverlapCircle(center.position, sightRange,playerLayer);
    }

    bool inAttackRange()
    {
        return Physics2D.OverlapCircle(center.position, slashRange,playerLayer);
    }

    public void didSlashHit()
    {
        FindObjectOfType<AudioManager>().Play("Mud-Slash");
        // Reuses slashRange around center, so a hit lands only if the player is still in range
        // when this runs.
        Collider2D collider = Physics2D.OverlapCircle(center.position, slashRange, playerLayer);
        if (collider != null)
        {
            collider.GetComponent<PlayerCombat>().takeDamageFromEnemy(slashDamage);
        }
    }

    public void didExploHit()
    {
        FindObjectOfType<AudioManager>().Play("Mud-Spikes");
        Collider2D collider = Physics2D.OverlapCircle(center.position, exploRange, playerLayer);
        if (collider != null)
        {
            collider.GetComponent<PlayerCombat>().takeDamageFromEnemy(exploDamage);
        }
    }
    public void DieEvent()
    {
        Rigidbody2D keyClone = Instantiate(key, center.position, Quaternion.identity);
        // The key gets a small upward pop before the monster is destroyed.
        keyClone.velocity = new Vector2(0, 3);
        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(center.position, sightRange);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(center.position, slashRange);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(center.position, exploRange);
    }

}
