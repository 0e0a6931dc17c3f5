/*
 * Heals the player by 20 on contact, then removes this pickup so it works only once.
 */
using UnityEngine;

public class HealPlayer : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            collision.transform.GetComponent<PlayerHealth>().Heal(20);
            Destroy(this.gameObject);
        }
        
    }
}
