/*
 * Drives a shield slider and hides it whenever its value is zero or less, so an empty shield shows
 * no bar. SetMaxShield also fills the bar to the new maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldBar : MonoBehaviour
{
    public Slider slider;
    public Image fill;

    public void SetMaxShield(int shield)
    {
        slider.maxValue = shield;
        slider.value = shield;
        checkToDisplay();
    }

    public void SetShield(int shield)
    {
        slider.value = shield;
        checkToDisplay();
    }

    public void checkToDisplay()
    {
        if (slider.value > 0)
        {
            slider.gameObject.SetActive(true);
        }
        else
        {
            slider.gameObject.SetActive(false);
        }
    }
}
