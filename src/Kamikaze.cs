/*
 * Drives an enemy that explodes. While it can see the player, it runs toward them until they are
 * within explosionRange, then triggers a single explosion. The explosion stops the animation,
 * plays a sound, starts the effect after 0.5 s and destroys the enemy 2 s later. Damage is applied
 * separately by DidExplosionHit within explosionHitBox. Sight uses the same x-only wall check as
 * Gobelin.
 */
using System.Collections;
using UnityEngine;

public class Kamikaze : MonoBehaviour
{
    public float speed = 3f;

    public float explosionRange;
    public float sightRange;
    public float explosionHitBox;
    public int explosionDamage = 80;

    private bool hasExploded;
    
    public SpriteRenderer sprite;
    private Transform player;
    

    public Animator anim;
    public Animator VFX;

    public LayerMask playerLayer;
    public LayerMask wallLayer;

    

    public void Start()
    {
        // Found once by name. Sight, facing and movement all depend on this reference.
        player = GameObject.Find("Player").GetComponent<Transform>();
    }
    
    void Update()
    {
        if (seePlayer())
        {
            // hasExploded is set before the coroutine starts so the explosion happens only once, and
            // the kamikaze stops running at the player while it waits to explode.
            if (canExplode() && !hasExploded)
            {
                hasExploded = true;
                StartCoroutine(Explode());
            }
            else if (!hasExploded)
            {
                runToPlayer();
            }
        }
        else
        {
            // Runs whenever the player is out of sight, even during a pending explosion.
            anim.SetTrigger("None");
        }
    }

    /// <summary>
    /// From the stop to Destroy takes 2.5 s in total: 0.5 s before the effect and 2 s after it.
    /// </summary>
    private IEnumerator Explode()
    {
        // Clears a queued run so the "Stop" state is not overridden.
        anim.ResetTrigger("Run");
        anim.SetTrigger("Stop");
        FindObjectOfType<AudioManager>().Play("Explode");

        yield return new WaitForSeconds(0.5f);
        VFX.SetTrigger("Explosion");
        yield return new WaitForSeconds(2.0f);
        
        Destroy(this.gameObject); 

    }

    public void DidExplosionHit()
    {
        // Uses explosionHitBox, which can differ from explosionRange, the radius that starts the
        // explosion.
        Collider2D hitPlayer = Physics2D.OverlapCircle(transform.position, explosionHitBox, playerLayer);

        if (hitPlayer != null)
        {
            hitPlayer.GetComponent<PlayerCombat>().takeDamageFromEnemy(explosionDamage);
        }
    }

    private void runToPlayer()
    {
        // The sprite is flipped when the player is to the right, the opposite of Gobelin's rule.
        if (player.position.x > transform.position.x)
        {
            sprite.flipX = true;
        }
        else
        {
            sprite.flipX = false;
        }

        if (seePlayer())
        {
            anim.SetTrigger("Run");

            // Movement waits until the animator is in the "Run" state. Only x changes, at speed
            // units per second.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Run"))
            {
                Vector2 direction = new Vector2((player.position.x - transform.position.x), 0);
                transform.Translate(direction.normalized * speed * Time.deltaTime, Space.World);
            }
        }

    }

    private bool canExplode()
    {
        return Physics2D.OverlapCircle(transform.position, explosionRange, playerLayer);
    }

    private bool seePlayer()
    {
        if (Physics2D.OverlapCircle(transform.position, sightRange, playerLayer))
        {
            bool seeTarget = true;
            // Only x positions matter: a wall counts as blocking when its x lies strictly between
            // this enemy and the player.
            foreach (Collider2D wall in Physics2D.OverlapCircleAll(transform.position, sightRange, wallLayer))
            {
                float XWall = wall.transform.position.x;
                float currentXPosition = transform.position.x;
                float playerXPostion = player.position.x;

                if (currentXPosition < playerXPostion)
                {
                    if (currentXPosition < XWall && XWall < playerXPostion)
                    {
                        seeTarget = false;
                    }

                }
                else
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

    /// <summary>
    /// Draws the trigger radius in red, the sight radius in green and the damage radius in blue in
    /// the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, explosionRange);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, sightRange);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, explosionHitBox);
    }
}
