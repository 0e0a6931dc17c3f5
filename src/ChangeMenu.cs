/*
 * Acts as a walk-in menu button. While the player stays in the trigger, a countdown fills the
 * slider. When it reaches zero, currentMenu is hidden and destinationMenu is shown. Leaving the
 * trigger stops the countdown, resets timer to 18 and hides the slider.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChangeMenu : MonoBehaviour
{
    public bool isPlayerColliding;
    public float timer;
    public Slider slider;
    public GameObject destinationMenu;
    public GameObject currentMenu;

    Animator fadeSystem;
    TextMeshPro text;

    private void Awake()
    {
        // Expects a TextMeshPro component on the first child. Its colour shows whether the player
        // is inside.
        text = gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>();
        fadeSystem = GameObject.Find("FadeSystem").GetComponent<Animator>();

    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            text.color = Color.green;
            isPlayerColliding = true;
            slider.gameObject.SetActive(true);
            StartCoroutine(StartCountdown());
        }
    }

    /// <summary>
    /// Each pass lowers timer by 1 after 0.1 s. From 18 that takes 18 passes, or about 1.8 s, while
    /// the slider value goes 0, 1, ... 17.
    /// </summary>
    public IEnumerator StartCountdown(float countdownValue = 10)
    {
        // timerMax holds the starting value, so the slider value counts the ticks done so far.
        float timerMax = timer;
        while (timer > 0 && isPlayerColliding)
        {
            slider.value = timerMax - timer;
            yield return new WaitForSeconds(0.1f);
            timer--;
            // The menus switch on the pass that reaches zero. The loop then ends because timer is
            // no longer above 0.
            if (timer <= (float) 0)
            {
                currentMenu.SetActive(false);
                destinationMenu.SetActive(true);
                yield return new WaitForSeconds(2.0f);
            }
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
            // Restores the countdown length for the next entry. Without this, a countdown that has
            // finished would leave timer at 0, and the loop would never run again.
            timer = 18.0f;
            slider.gameObject.SetActive(false);
        }
    }
}
