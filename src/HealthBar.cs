/*
 * Shows health on a slider. The fill colour comes from the gradient at the current fraction of
 * maximum health.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public Slider slider;
    public Gradient gradient;
    public Image fill;

    public void SetMaxHealth(int health)
    {
        slider.maxValue = health;
        slider.value = health;

        // Maximum health is always shown at the full end of the gradient.
        fill.color = gradient.Evaluate(1f);
    }

    public void SetCurrentHealth(int health)
    {
        slider.value = health;

        // With a maximum of 500, a health of 250 gives a normalizedValue of 0.5, so the colour
        // from the middle of the gradient.
        fill.color = gradient.Evaluate(slider.normalizedValue);
    }
}
