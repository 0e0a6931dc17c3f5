/*
 * On player contact, adds value coins to the Inventory singleton and destroys the pickup.
 */
using UnityEngine;

public class PickUpObject : MonoBehaviour
{
    public int value =1;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Inventory.instance.AddCoins(value);
            Destroy(gameObject);
        }
    }
}
