/*
 * Quits the application after the player stays inside this trigger through a countdown, with
 * progress shown on a slider. Entry starts the countdown coroutine; leaving hides the slider,
 * stops the coroutine and resets the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuitGameButton : MonoBehaviour
{
    public bool isPlayerColliding = false;
    public float timer;
    public Slider slider;

    private void OnTriggerEnter2D(Collider2D other)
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
        // timer starts at its inspector value until the first exit sets it to 18. Each tick lasts
        // 0.1 seconds, so 18 ticks take about 1.8 seconds, and the slider shows the ticks elapsed.
        float timerMax = timer;
        // Leaving the trigger stops the loop; re-entering starts a fresh one.
        while (timer > 0 && isPlayerColliding)
        {
            slider.value = timerMax - timer;
            yield return new WaitForSeconds(0.1f);
            timer--;
            if (timer <= 0f)
            {
                Application.Quit();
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
            this.timer = 18;
            slider.gameObject.SetActive(false);
        }
    }
}
