/*
 * A menu "quit" zone built like the play button. After the player stands in it for 18 ticks of 0.1
 * s, it resets the player state, fades the screen and calls Application.Quit one second later.
 * Leaving earlier stops the countdown, resets the timer to 18, hides the slider and turns the text
 * back to white.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuButtonQuit : MonoBehaviour
{
    private TextMeshPro text;
    Animator fadeSystem;
    PlayerState playerState;

    public Slider slider;

    private bool isPlayerColliding = false;
    private float timer = 18;


    void Awake()
    {
        text = gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>();
        fadeSystem = GameObject.Find("FadeSystem").GetComponent<Animator>();
        playerState = GameObject.Find("Player").GetComponent<PlayerState>();
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.gameObject.tag == "Player") {
            text.color = Color.green;

            isPlayerColliding = true;
            slider.gameObject.SetActive(true);
            StartCoroutine(StartCountdown());
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            text.color = Color.white;
            // Stops a countdown still running, so a quick return runs one fresh countdown.
            if (timer > 0) StopAllCoroutines();
            isPlayerColliding = false;
            timer = 18;
            slider.gameObject.SetActive(false);
        }
    }

    public IEnumerator StartCountdown(float countdownValue = 10)
    {
        var timerMax = timer;
        // isPlayerColliding is also checked here, so a coroutine that survives an exit still ends
        // on its next tick.
        while (timer > 0 && isPlayerColliding) {
            slider.value = timerMax - timer;
            yield return new WaitForSeconds(0.1f);
            timer--;
            if (timer <= 0) 
            {
                // Past this point the timer is zero, so leaving the zone no longer stops the
                // coroutine and the quit goes ahead.
                playerState.resetPlayer();
                fadeSystem.SetTrigger("FadeIn");
                yield return new WaitForSeconds(1f);
                // Application.Quit has no effect when running inside the Unity editor.
                Application.Quit();
            }
        }
    }
}
