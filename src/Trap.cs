/*
 * Removes this object as soon as a Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
            Destroy(this.gameObject);
    }
}
