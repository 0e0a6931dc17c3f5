/*
 * Moves this object around a loop of waypoints at constant speed. On reaching each one, it flips
 * the sprite so it faces left when the next waypoint lies left of the previous one.
 */
using UnityEngine;

public class MovingFace : MonoBehaviour
{
    public float speed;
    public Transform[] waypoints;

    private Transform target;
    private int destPoint = 0;
    private int prevPoint = 0;

    private SpriteRenderer sprite;


    private void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        target = waypoints[0];
    }

    void Update()
    {
        Vector3 dir = target.position - transform.position;
        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);

        // A target counts as reached within 0.2 units.
        if (Vector3.Distance(transform.position, target.position) < 0.2f)
        {
            destPoint = (destPoint + 1) % waypoints.Length;
            target = waypoints[destPoint];

            // With 3 waypoints, the targets go 1, 2, 0 and prevPoint goes 0, 1, 2. On the wrap to
            // 0, prevPoint goes up from the second-to-last index to the last one.
            if (destPoint == 0) prevPoint++;;
            if (destPoint > 0) prevPoint = destPoint - 1;
            
            // flipX is true when the previous waypoint is to the right of the next, which means
            // the object is moving left.
            if (waypoints[prevPoint].position.x > waypoints[destPoint].position.x)
            {
                sprite.flipX = true;
            }
            else
            {
                sprite.flipX = false;
            }
        }

    }
}
