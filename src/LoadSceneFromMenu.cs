/*
 * A menu trigger zone. While the player stands in it, a countdown fills a slider; when the
 * countdown reaches zero, the screen fades and a level chosen from PlayerState.currentLevel is
 * loaded. Leaving the zone stops the countdown, hides the slider and resets the timer to 18.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Animations;
using UnityEngine.UI;
using System;

public class LoadSceneFromMenu : MonoBehaviour
{
    public bool isPlayerColliding = false;
    /// <summary>
    /// Starts at 0, so the loop in StartCountdown does not run on an entry before any exit; the
    /// first exit sets it to 18.
    /// </summary>
    public float timer = 0;

    public Slider slider;

    public PlayerState player;
    Animator fadeSystem;

    public void Awake()
    {
        player = GameObject.Find("Player").GetComponent<PlayerState>();
        fadeSystem = GameObject.Find("FadeSystem").GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            isPlayerColliding = true;
            slider.gameObject.SetActive(true);
            StartCoroutine(StartCountdown());
        }
    }

    public IEnumerator StartCountdown(float countdownValue = 10)
    {
        // timerMax is read once, so with 18 the slider shows 0 to 17 over 18 ticks of 0.1 s, about
        // 1.8 s.
        var timerMax = timer;
        while (timer > 0 && isPlayerColliding)
        {
            slider.value = timerMax - timer;
            yield return new WaitForSeconds(0.1f);
            timer--;
            if (timer <= 0)
            {
                // Once the timer is zero, the timer > 0 check in OnTriggerExit2D fails, so walking
                // off during the fade no longer stops the load.
                fadeSystem.SetTrigger("FadeIn");
                yield return new WaitForSeconds(0.5f);
                // A currentLevel of 0 loads Level01. A value of -1 loads the level after the
                // highest one reached; for example, a maxLevel of 4 loads "Level05".
                if (player.currentLevel == 0)
                {
                    SceneManager.LoadScene("Level01");
                }
                else if(player.currentLevel == -1)
                {
                    SceneManager.LoadScene("Level" + (player.maxLevel + 1).ToString("00"));
                }
                else 
                {
                    if (player.currentLevel < 10)
                    {
                        // Level numbers are padded to two digits. For example, a currentLevel of 3
                        // loads "Level04" and one of 9 loads "Level10".
                        SceneManager.LoadScene("Level" + (player.currentLevel + 1).ToString("00"));
                    }
                    else
                    {
                        // From 10 up, two digits come without padding; for example, a currentLevel
                        // of 12 loads "Level13".
                        SceneManager.LoadScene("Level" + Convert.ToString(player.currentLevel + 1));
                    }
                }
                
                
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Stops a countdown still running, so a quick return runs one fresh countdown.
            if (timer > 0) StopAllCoroutines();
            isPlayerColliding = false;
            timer = 18;
            slider.gameObject.SetActive(false);
        }
    }
}
