/*
 * Adds value coins to the inventory when the player touches it, then removes itself.
 */
using UnityEngine;

public class FallingCoin : MonoBehaviour
{
    public int value = 1;

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            Inventory.instance.AddCoins(value);
            Destroy(gameObject);
        }
    }
}
