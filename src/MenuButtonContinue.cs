/*
 * A menu "continue" zone. Start loads the saved player data and enables the button only if
 * maxLevel is above 0, turning its text white. Standing in the zone for 18 ticks of 0.1 s fills
 * the slider, fades the screen and loads the scene whose build index equals maxLevel. Leaving
 * stops the countdown and resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuButtonContinue : MonoBehaviour
{
    private TextMeshPro text;
    Animator fadeSystem;
    PlayerState playerState;

    public Slider slider;

    private bool isPlayerColliding = false;
    private float timer = 18;

    public bool canContinue;

    void Start()
    {
        text = gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>();
        fadeSystem = GameObject.Find("FadeSystem").GetComponent<Animator>();
        playerState = GameObject.Find("Player").GetComponent<PlayerState>();

        // Must run before maxLevel is read below, or the check sees the unloaded value.
        playerState.LoadPlayer();


        // With a maxLevel of 0, canContinue stays false, so both trigger callbacks ignore the
        // player and the text keeps its scene colour.
        if (playerState.maxLevel > 0)
        {
            canContinue = true;
            text.color = Color.white;
        }
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.gameObject.tag == "Player" && canContinue) {
            text.color = Color.green;

            isPlayerColliding = true;
            slider.gameObject.SetActive(true);
            StartCoroutine(StartCountdown());
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" && canContinue)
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
        while (timer > 0 && isPlayerColliding)
        {
            slider.value = timerMax - timer;
            yield return new WaitForSeconds(0.1f);
            timer--;
            if (timer <= 0)
            {
                fadeSystem.SetTrigger("FadeIn");
                yield return new WaitForSeconds(0.5f);
                // GameObject.Find only finds active objects, so the Indicators object must be
                // active for this line to succeed.
                GameObject.Find("Indicators").GetComponent<Canvas>().enabled = true;
                // The integer overload loads by build index, so a maxLevel of 3 loads the scene at
                // index 3 in the build settings.
                SceneManager.LoadScene(playerState.maxLevel);
            }
        }
    }
}
