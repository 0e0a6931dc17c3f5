/*
 * Damages a Player-tagged collider it enters and destroys itself on touching a Wall or Player tag;
 * other tags pass through.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public int damage = 20;

    void OnTriggerEnter2D(Collider2D hit) {
        if (hit.gameObject.CompareTag("Wall"))
        {   // Bullet collided with wall
            Destroy(gameObject);
        }
        else if (hit.gameObject.CompareTag("Player"))
        {   // Bullet collided with player
            // Needs a PlayerCombat component on the hit object.
            hit.GetComponent<PlayerCombat>().takeDamageFromEnemy(damage);
            Destroy(gameObject);
        }
    }

}
