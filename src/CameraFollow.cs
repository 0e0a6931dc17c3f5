/*
 * Moves the camera smoothly toward the object named "Player" plus posOffset. timeOffset serves as
 * the smoothing time.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    GameObject player;
    public float timeOffset;
    public Vector3 posOffset;

    private Vector3 velocity;

    private void Awake()
    {
        // Looked up once by name. Update then skips all work if no such object exists.
        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null)
        {
            // velocity is passed by ref so that SmoothDamp can carry its speed from one frame to
            // the next.
            transform.position = Vector3.SmoothDamp(transform.position, player.transform.position + posOffset, ref velocity, timeOffset);
        }
    }
}
