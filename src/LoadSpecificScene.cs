/*
 * A level-exit trigger. On the first player contact it turns itself off, resets the level, updates
 * and saves the player data, swaps its sprite, and starts a fade. One second later it loads
 * sceneName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.Animations;

public class LoadSpecificScene : MonoBehaviour
{
    public string sceneName;
    Animator fadeSystem;

    public SpriteRenderer spriteRenderer;
    public Sprite nextSprite;

    public PlayerState playerState;
    PlayerHealth playerHealth;
    public void Start()
    {
        fadeSystem = GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>();
        playerState = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerState>();
        playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealth>();
    }
    /// <summary>
    /// The first entry turns the trigger off, so entering again during the fade starts nothing.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            GetComponent<Collider2D>().enabled = false;
            // The reset and save finish before the scene load is queued, so they are done by the
            // time the next scene loads.
            playerHealth.ResetLevel();
            playerState.UpdateData();
            playerState.SavePlayer();

            StartCoroutine(loadNextScene());
            // Set after StartCoroutine, which has already run loadNextScene up to its first wait,
            // so the fade trigger and the sprite swap happen in the same frame.
            spriteRenderer.sprite = nextSprite; 
        }
    }
    public IEnumerator loadNextScene()
    {
        fadeSystem.SetTrigger("FadeIn");

        // The one-second wait gives the FadeIn animation time before the scene changes.
        yield return new WaitForSeconds(1);

        SceneManager.LoadScene(sceneName);
    }
}
