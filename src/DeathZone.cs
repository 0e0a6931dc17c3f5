/*
 * Sends the player back to the spawn point on entering this zone. It plays the player's death
 * animation and a fade, waits one second, then moves the player to the "PlayerSpawn" object, which
 * CheckPoint may have moved.
 */
using System.Collections;
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    private Transform playerSpawn;
    private Animator fadeSystem;
    private void Start()
    {
        playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;
        fadeSystem = GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            StartCoroutine(ReplacePlayer(collision));
        }
    }
    private IEnumerator ReplacePlayer(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            collision.GetComponent<Animator>().SetTrigger("Die");
            fadeSystem.SetTrigger("FadeIn");
            // The move waits for the fade, so the jump to the spawn point happens while the screen
            // is fading.
            yield return new WaitForSeconds(1f);
            collision.transform.position = playerSpawn.position;
        }
    }
}
