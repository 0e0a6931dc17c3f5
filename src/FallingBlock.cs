/*
 * Moves a hazard between its waypoints and damages the player it touches by damageOnHit.
 */
using UnityEngine;

public class FallingBlock : MonoBehaviour
{
    public int damageOnHit;
    public float speed;
    public Transform[] waypoints;
    
    private Transform target;
    private int destPoint = 0;

    void Start()
    {
        // Starts by heading to waypoints[1] while destPoint is still 0, so at least two waypoints
        // are needed.
        target = waypoints[1];
    }

    void Update()
    {
        Vector3 dir = target.position - transform.position;
        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);

        // On first reaching waypoints[1], destPoint becomes 1, the same point. The next frame
        // therefore moves on to waypoints[0], then the cycle 1, 0 follows.
        if (Vector3.Distance(transform.position, target.position) < 0.2f)
        {
            destPoint = (destPoint + 1) % waypoints.Length;
            target = waypoints[destPoint];
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            col.gameObject.GetComponent<PlayerHealth>().TakeDamage(damageOnHit);
        }
    }

}
