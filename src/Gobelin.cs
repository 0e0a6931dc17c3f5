/*
 * Drives a melee enemy. Each frame it checks whether it can see the player. If so, it attacks when
 * within distanceNeeded and otherwise runs toward the player. If not, it idles. Sight is a radius
 * check that a wall collider lying between the two along x can block. didAttackHit applies damage
 * within a separate radius, attackRange.
 */
using UnityEngine;

public class Gobelin : MonoBehaviour
{
    public float speed = 3f;
    public float attackRange;
    public float distanceNeeded;
    public float sightRange;
    public int attackDamage = 20;
    
    public Rigidbody2D rb;
    public SpriteRenderer spriteRenderer;
    private Transform player;
    public Animator anim;

    public LayerMask playerLayer;
    public LayerMask wallLayer;

    public AudioSource audioS;

    public void Start()
    {
        // The player is found once by name and is used in the sight and movement checks.
        player = GameObject.Find("Player").GetComponent<Transform>();
    }

    private bool seePlayer()
    {
        // The player must be inside sightRange before walls are considered at all.
        if (Physics2D.OverlapCircle(transform.position, sightRange, playerLayer)) { 
            bool seeTarget = true;
            // Only x is compared. With the goblin at x 0 and the player at 5, a wall at 3 blocks
            // sight and a wall at -2 does not, whatever their heights.
            foreach (Collider2D wall in Physics2D.OverlapCircleAll(transform.position, sightRange, wallLayer))
            {
                float XWall = wall.transform.position.x;
                float currentXPosition = transform.position.x;
                float playerXPostion = player.position.x;

            if (currentXPosition < playerXPostion) {
                    if (currentXPosition < XWall && XWall < playerXPostion)
                    {
                        seeTarget = false;
                    }

            } else
                {
                    if (playerXPostion < XWall && XWall < currentXPosition)
                    {
                        seeTarget = false;
                    }
                }
            }
            return seeTarget;
        }
        return false;
    }

    private bool canAttack()
    {
        // distanceNeeded decides when to start the attack. The damage radius is attackRange, used
        // in didAttackHit.
        return Physics2D.OverlapCircle(transform.position, distanceNeeded, playerLayer);
    }

    private void Update()
    {
        if (seePlayer()) {
            if (canAttack())
            {
                Attack();
            } else
            {
                runToPlayer();
            }
        } else { 
            Idle();
        }
    }    

    private void Idle()
    {
        anim.SetTrigger("Idle");
    }

    public void Attack()
    {
        anim.SetTrigger("Attack1");
    }

    public void didAttackHit() {
        // Damages the first player collider within attackRange through PlayerCombat, not
        // PlayerHealth.
        Collider2D hitPlayer = Physics2D.OverlapCircle(transform.position, attackRange, playerLayer);
        
        if (hitPlayer != null)
        {
            hitPlayer.GetComponent<PlayerCombat>().takeDamageFromEnemy(attackDamage);
        }
        
    }

    private void runToPlayer()
    {
        // Clears a pending attack trigger so that running does not switch straight into an attack.
        anim.ResetTrigger("Attack1");
        anim.SetTrigger("Run");

        if (player.position.x < transform.position.x)
        {
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.flipX = false;
        }

        // The goblin only moves once the animator is actually in "GobelinRun", so it stays in
        // place during the transition.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("GobelinRun"))
        {
            // Movement is horizontal only. A player 4 units to the left gives (-4, 0), normalized
            // to (-1, 0).
            Vector2 direction = new Vector2((player.position.x - transform.position.x), 0);
           
            transform.Translate(direction.normalized * speed * Time.deltaTime, Space.World);

        }
    }

    private void playSlashSound()
    {
        FindObjectOfType<AudioManager>().Play("Sword-slash");
    }

    /// <summary>
    /// Draws the three radii in the editor: red for damage, green for sight, blue for starting an
    /// attack.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, sightRange);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, distanceNeeded);
    }
}
