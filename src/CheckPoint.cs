/*
 * Moves the object tagged "PlayerSpawn" to this checkpoint the first time the player touches it.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    private Transform playerSpawn;

    private void Awake()
    {
        playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerSpawn.position = transform.position;
            // Turning off the collider makes the checkpoint fire only once.
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
    }
}
