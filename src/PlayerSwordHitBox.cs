/*
 * Destroys any object tagged Enemy that enters this trigger collider.
 */
using UnityEngine;

public class PlayerSwordHitBox : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.CompareTag("Enemy"))
        {
            Destroy(hit.gameObject);
        }
    }
}
