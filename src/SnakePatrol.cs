/*
 * Moves an enemy through its waypoint list in a loop and damages the player on contact. Each
 * contact also turns it toward the next waypoint. It opens a timed window in which its weak spot
 * is off and its hitbox lets the player pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SnakePatrol : MonoBehaviour
{
    public float speed;
    public int damageOnCollision = 15;
    private Transform target;
    public Transform[] waypoints;
    public Collider2D hitBox;
    public Collider2D weakSpot;
    private int destPoint = 0;
    private int prevPoint = 0;
    public PlayerHealth playerHealth;
    public SpriteRenderer graphics;

    // Start is called before the first frame update
    void Start()
    {
        target = waypoints[0];
        playerHealth = GameObject.Find("Player").GetComponent<PlayerHealth>();
    }

    void goToNextPoint()
    {
        // prevPoint tracks the waypoint just left so facing can be chosen. With three waypoints,
        // destPoint runs 1, 2, 0 and prevPoint runs 0, 1, then 1+1=2 on the wrap.
        destPoint = (destPoint + 1) % waypoints.Length;
        target = waypoints[destPoint];
        if (destPoint == 0)
            prevPoint++;


        if (destPoint > 0)
            prevPoint = destPoint - 1;

        // Faces left through flipX when the destination lies left of the previous point.
        if (waypoints[prevPoint].position.x > waypoints[destPoint].position.x)
            graphics.flipX = true;
        else
            graphics.flipX = false;

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 dir = target.position - transform.position;

        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);

        // Within 0.2 units, the target counts as reached.
        if (Vector3.Distance(transform.position, target.position) < 0.2f)
        {
            goToNextPoint();
        }



    }



    


    /// <summary>
    /// weakSpot is off for the whole 1.1 seconds. The hitbox becomes a trigger after 0.1 seconds
    /// and stays one for 1 second.
    /// </summary>
    public IEnumerator hitBoxDelay()
    {
        weakSpot.enabled = false;
        yield return new WaitForSeconds(0.1f);
        hitBox.isTrigger = true;
        yield return new WaitForSeconds(1f);


        weakSpot.enabled = true;
        hitBox.isTrigger = false;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {

            StartCoroutine(hitBoxDelay());
            goToNextPoint();

            playerHealth.TakeDamage(damageOnCollision);


        }
    }

}
