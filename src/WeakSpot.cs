/*
 * Kills the parent enemy through its EnemyHealth when the player collides with this object.
 */
using UnityEngine;

public class WeakSpot : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("Player"))
        {
            this.gameObject.transform.parent.GetComponent<EnemyHealth>().Die();
        }
    }
}
