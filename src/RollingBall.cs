/*
 * On hitting the player, plays the player's Die trigger, freezes the player's body while PauseMenu
 * restarts, then unfreezes it. Hitting a wall destroys the ball's parent object.
 */
using UnityEngine;

public class RollingBall : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<Animator>().SetTrigger("Die");
            // Freeze the player
            collision.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            GameObject.Find("PauseMenu").GetComponent<PauseMenu>().Restart();
            collision.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
        }
        else if (collision.transform.CompareTag("Wall"))
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
