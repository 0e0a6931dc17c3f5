/*
 * Loads another scene through a door once open is true. Update swaps the sprite, and the player's
 * trigger entry resets health, saves and starts a one-second fade before loading sceneName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenDoor : MonoBehaviour
{
    public bool open;
    public string sceneName;
    public Animator fadeSystem;
    public SpriteRenderer spriteRenderer;
    public Sprite nextSprite;
    public PlayerState player;
    PlayerHealth playerHealth;

    private void Update()
    {
        if (open && spriteRenderer.sprite != nextSprite)
        {
            spriteRenderer.sprite = nextSprite;
        }
    }
    public void Start()
    {
        // These lookups replace whatever was assigned in the inspector.
        fadeSystem = GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>();
        player = GameObject.Find("Player").GetComponent<PlayerState>();
        playerHealth = GameObject.Find("Player").GetComponent<PlayerHealth>();
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player") && open)
        {
            // Turned off so that entering again during the fade starts nothing.
            GetComponent<Collider2D>().enabled = false;
            playerHealth.ResetLevel();
            player.SavePlayer();
            StartCoroutine(loadNextScene());
        }
    }

    public IEnumerator loadNextScene()
    {
        fadeSystem.SetTrigger("FadeIn");
        // The one-second wait lets the fade play before the scene changes.
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(sceneName);
    }

}
