/*
 * Damages the player by damageOnCollision when the player enters this trigger.
 */
using UnityEngine;

public class GobelinHitBox : MonoBehaviour
{
    public int damageOnCollision = 20;

    private PlayerHealth playerHealth;

    private void Awake()
    {
        playerHealth = GameObject.Find("Player").GetComponent<PlayerHealth>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            // Damage goes to the PlayerHealth cached in Awake, not to the collider that entered.
            playerHealth.TakeDamage(damageOnCollision);
        }
    }
}
