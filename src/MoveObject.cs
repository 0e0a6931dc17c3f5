/*
 * Moves this object at a constant speed around a loop of waypoints, wrapping back to the first
 * after the last. When it collides with the player, it deals damageOnCollision and turns its
 * collider off for 3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveObject : MonoBehaviour
{
    public float speed;
    public Transform[] waypoints;

    public SpriteRenderer graphics;
    public int damageOnCollision = 15;

    private Transform target;
    private int destPoint = 0;
    private void Start()
    {
        // Needs at least one waypoint; the object heads for waypoint 0 first.
        target = waypoints[0];
    }

    void Update()
    {
        Vector3 dir = target.position - transform.position;
        // The direction is normalised, so speed is in units per second whatever the distance to
        // the target.
        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);

        if (Vector3.Distance(transform.position, target.position) < 0.1f)
        {
            // The modulo wraps the index; with 3 waypoints the targets go 0, 1, 2, 0, 1 and so on.
            destPoint = (destPoint + 1) % waypoints.Length;
            target = waypoints[destPoint];
        }

    }

    public IEnumerator hitBoxDelay()
    {
        // The collider stays on for 0.1 s first, then stays off for 3 s, so a player touching it
        // is not hit again on every contact.
        yield return new WaitForSeconds(0.1f);
        GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(3f);
        GetComponent<Collider2D>().enabled = true;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("Player"))
        {
            // Started before TakeDamage, so the cooldown begins even if the damage call changes
            // the player.
            StartCoroutine(hitBoxDelay());
            collision.transform.GetComponent<PlayerHealth>().TakeDamage(damageOnCollision);
        }
    }
}
