/*
 * A level-select trigger that loads sceneName after the player stands in it for a full countdown.
 * It only starts when the level number in sceneName is at most one past the player's maxLevel. It
 * fades before loading, and stops and resets the countdown when the player leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.Animations;
using UnityEngine.UI;
using System;

public class LoadSpecificLevel : MonoBehaviour
{
    public string sceneName;
    public Animator fadeSystem;
    public PlayerState player;

    private int levelNum;

    public bool isPlayerColliding = false;
    public float timer = 0;

    public Slider slider;

    public void Awake()
    {
        fadeSystem = GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerState>();

        // Takes everything after the first five characters as the level number; for example,
        // "Level07" gives 7. Convert.ToInt32 throws if that part is not a number.
        levelNum = Convert.ToInt32(sceneName.Substring(5));
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            isPlayerColliding = true;
            // A maxLevel of 3 unlocks levels up to 4. For a locked level no slider or countdown
            // starts, though isPlayerColliding is still set.
            if (player.maxLevel + 1 >= levelNum)
            {
                slider.gameObject.SetActive(true);
                StartCoroutine(StartCountdown());
            }
        }
    }

    public IEnumerator loadNextScene()
    {
        fadeSystem.SetTrigger("FadeIn");
        yield return new WaitForSeconds(1);
    }

    public IEnumerator StartCountdown(float countdownValue = 10)
    {
        // With a timer of 18, the slider shows 0 to 17 over about 1.8 s. The timer starts at 0, so
        // this loop only runs after an exit has set it to 18.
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
                // Once the timer is zero, an exit no longer stops this coroutine, so the load goes
                // ahead during the fade.
                SceneManager.LoadScene(sceneName);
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
