/*
 * Tracks the boss's health and mirrors it on a health bar found by name. Every hit plays "Hurt".
 * The first hit that brings health to half or below enrages the boss once, which sets animator
 * flags, plays a sound and makes it ignore damage for two seconds. At zero or below, it sets the
 * death flag on the animator.
 */
using System.Collections;
using UnityEngine;

public class BossHealth : MonoBehaviour
{
    public int maxHealth = 500;
    public int currentHealth;
    public float invincibilityTime = 2f;
    public bool isInvincible;
    public bool isEnraged;
    public Animator animator;
    public SpriteRenderer sprite;
    public HealthBar healthBar;

    void Start()
    {
        currentHealth = maxHealth;
        // The bar is always looked up by name here, so any value given to this field beforehand is
        // replaced.
        healthBar = GameObject.Find("BossHealthBar").GetComponent<HealthBar>();
        healthBar.SetCurrentHealth(currentHealth);
        healthBar.SetMaxHealth(maxHealth);
    }
    public void TakeDamage(int damage)
    {
        if (!isInvincible)
        {
            currentHealth -= damage;
            healthBar.SetCurrentHealth(currentHealth);
            animator.SetTrigger("Hurt");
            // With integer division, 500 gives a threshold of 250, so a hit that leaves 250
            // enrages. isEnraged keeps this from running a second time.
            if (currentHealth <= maxHealth / 2 && !isEnraged)
            {
                isEnraged = true;
                animator.SetBool("isEnraged", true);
                FindObjectOfType<AudioManager>().Play("Mud-Enrage");
                animator.SetTrigger("Enrage");
                StartCoroutine(Enrage());
            }
            if (currentHealth <= 0)
            {
                animator.SetBool("isDead", true);
            }
        }
    }

    /// <summary>
    /// Damage is blocked for a fixed 2 seconds. TakeDamage skips all of its logic while
    /// isInvincible is set.
    /// </summary>
    IEnumerator Enrage()
    {
        isInvincible = true;
        yield return new WaitForSeconds(2);
        isInvincible = false;
    }
}
