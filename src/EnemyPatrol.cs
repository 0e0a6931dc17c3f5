/*
 * Moves an enemy through its waypoints in a loop, flipping the sprite to face the direction it
 * travels. Touching the player damages the player, sends the enemy on to its next waypoint, and
 * turns its hit box off for one second after a 0.1 s delay.
 */
using System.Collections;
using UnityEngine;

public class EnemyPatrol : MonoBehaviour
{
    public float speed;
    public Transform[] waypoints;
    public Collider2D hitBox;
    public int damageOnCollision = 15;


    private PlayerHealth playerHealth;
    public SpriteRenderer graphics;

    private Transform target;
    private int destPoint = 0;
    private int prevPoint = 0;

    void Start()
    {
        playerHealth = GameObject.Find("Player").GetComponent<PlayerHealth>();
        // Requires at least one waypoint. The enemy first heads for waypoints[0].
        target = waypoints[0];
    }

    void goToNextPoint()
    {
        // The index wraps around: with 3 waypoints it goes 1, 2, 0, 1 ...
        destPoint = (destPoint + 1) % waypoints.Length;
        target = waypoints[destPoint];

        // On the wrap to 0, prevPoint goes from 1 to 2, the last index. Otherwise it is destPoint
        // - 1. The sprite is flipped when the previous point lies to the right, meaning the enemy
        // is heading left.
        if (destPoint == 0)
        {
            prevPoint ++;
        }
        if (destPoint > 0)
        {
            prevPoint = destPoint - 1;
        }
        if (waypoints[prevPoint].position.x > waypoints[destPoint].position.x)
        {
            graphics.flipX = true;
        }
        else
        {
            graphics.flipX = false;
        }
    }
    void Update()
    {
        Vector3 dir = target.position - transform.position;
        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);

        // The 0.2 margin stops the enemy from jittering around a point it cannot hit exactly at
        // its speed.
        if (Vector3.Distance(transform.position, target.position) < 0.2f)
        {
            goToNextPoint();
        }

    }


    public IEnumerator hitBoxDelay()
    {
        yield return new WaitForSeconds(0.1f);
        hitBox.enabled = false;
        yield return new WaitForSeconds(1f);
        hitBox.enabled = true;
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            StartCoroutine(hitBoxDelay());
            // Changes the patrol direction right after the hit, so the enemy moves away from the
            // player.
            goToNextPoint();
            playerHealth.TakeDamage(damageOnCollision);
        }
    }
}
