/*
 * Ends the level when the player touches this key. It hides the key, starts a game-over fade, and
 * after 3.1 s saves the player, destroys the objects kept across scenes and loads scene 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Key : MonoBehaviour
{
    private Animator fade;
    private PlayerState playerState;


    private void Start()
    {
        fade = GameObject.Find("FadeSystem").GetComponent<Animator>();
        playerState = GameObject.Find("Player").GetComponent<PlayerState>();
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            // A trigger collider raises no further collision events, so touching the key again
            // does not restart the sequence.
            GetComponent<Collider2D>().isTrigger = true;
            GetComponent<SpriteRenderer>().enabled = false;
            fade.SetBool("GameOver", true);
            fade.SetTrigger("FadeIn");

            StartCoroutine(gameOver());
        }
    }
    
    IEnumerator gameOver()
    {
        // Waits for the fade to finish before the scene changes.
        yield return new WaitForSeconds(3.1f);
        fade.SetBool("GameOver", false);
        // The save comes before resetLevel, which destroys the objects carried across scenes.
        playerState.SavePlayer();
        GameObject.Find("GameManager").GetComponent<DontDestroyOnLoadScene>().resetLevel();
        SceneManager.LoadScene(0);
    }
}
