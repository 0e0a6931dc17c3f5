/*
 * Drives a platform around its waypoints in an endless loop and carries the player along. Update
 * steers toward the current target and advances a wrapping index, while collisions parent the
 * player to the platform and release it on exit.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public float speed;
    public Transform[] waypoints;
    Transform target;
    int destPoint = 0;

    private void Start()
    {
        target = waypoints[0];
    }

    private void Update()
    {
        Vector3 dir = target.position - transform.position;
        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);

        // Within 0.2 units the index wraps. With 3 waypoints it goes 2 → (2+1)%3 = 0.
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
            col.collider.transform.SetParent(transform);
        }
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            // Unparenting first makes the player a root object, which DontDestroyOnLoad needs.
            col.collider.transform.SetParent(null);
            DontDestroyOnLoad(col.gameObject);
        }
    }
}
