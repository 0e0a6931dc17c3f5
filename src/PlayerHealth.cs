/*
 * Tracks player health and shield and keeps the bars in step. TakeDamage drains shield before
 * health, then starts invincibility: one coroutine flashes the sprite while isInvincible and
 * another clears it after invincibilityTime. At zero health, Respawn fades, restores health and
 * moves the player to the spawn point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerHealth : MonoBehaviour
{
    public int maxHealth=100;
    public int maxShield = 50;
    public int currentHealth;
    public int currentShield;

    public float invincibilityFlashDelay = 0.2f;
    public float invincibilityTime = 2f;
    public bool isInvincible;

    public SpriteRenderer graphics;
    public HealthBar healthBar;
    public ShieldBar shieldBar;

    public Animator anim;
    private void Awake()
    {
        healthBar = GameObject.Find("HealthBar").GetComponent<HealthBar>();
        shieldBar = GameObject.Find("ShieldBar").GetComponent<ShieldBar>();
        // Health starts full here; shield keeps its serialized value and is not pushed to the bar.
        currentHealth = maxHealth;
        healthBar.SetCurrentHealth(currentHealth);
        healthBar.SetMaxHealth(maxHealth);
        shieldBar.checkToDisplay();

    }

    public void setHealth(int health)
    {
        // The cap is the literal 100, not maxHealth; values below zero pass through.
        if (health>100)
        {
            health = 100;
        }
        currentHealth = health;
        healthBar.SetCurrentHealth(currentHealth);
    }
    public void setShield(int shield)
    {
        // Also capped at the literal 100 rather than maxShield.
        if (shield>100)
        {
            shield = 100;
            
        }
        currentShield = shield;
        shieldBar.SetShield(currentShield);
    }
    public void TakeDamage(int damage)
    {
        if (!isInvincible)
        {
            // Shield absorbs the whole hit only when damage is smaller than it; shield 20, damage
            // 15 leaves shield 5 and health unchanged.
            if (currentShield > 0 && damage < currentShield)
            {
                FindObjectOfType<AudioManager>().Play("DamageOnShield");
                currentShield = currentShield - damage;
                shieldBar.SetShield(currentShield);
                isInvincible = true;
                StartCoroutine(InvicibilityFlash());
                StartCoroutine(HandleIncincibilityDelay());
            }
            else if (currentShield > 0 && damage >= currentShield)
            {
                FindObjectOfType<AudioManager>().Play("DamageOnShield");
                FindObjectOfType<AudioManager>().Play("DamageTaken");
                // Overflow goes to health: shield 20, damage 30 leaves shield 0 and health down by
                // 10.
                damage = damage - currentShield;
                currentShield = 0;
                shieldBar.SetShield(0);
                currentHealth -= damage;
                healthBar.SetCurrentHealth(currentHealth);
                isInvincible = true;
                StartCoroutine(InvicibilityFlash());
                StartCoroutine(HandleIncincibilityDelay());
            }
            else if(currentShield == 0)
            { 
                FindObjectOfType<AudioManager>().Play("DamageTaken");
                currentHealth -= damage;
                healthBar.SetCurrentHealth(currentHealth);
                isInvincible = true;
                StartCoroutine(InvicibilityFlash());
                StartCoroutine(HandleIncincibilityDelay());
            }

            // Checked only for a hit that did damage, so hits during the invincibility that follows
            // do not start Respawn again.
            if (currentHealth <= 0)
            {
                StartCoroutine(Respawn());
            }
        }
    }

    public void Heal(int heal)
    {
        // Caps at maxHealth: 90 + 20 with max 100 gives 100.
        if (currentHealth + heal <= maxHealth)
        {
            currentHealth = currentHealth + heal;
            healthBar.SetCurrentHealth(currentHealth);
        }
        else
        {
            currentHealth = maxHealth;
            healthBar.SetCurrentHealth(currentHealth);
        }
    }
    public void ResetLevel()
    {
        currentHealth = maxHealth;
        healthBar.SetCurrentHealth(currentHealth);
    }

    public void Shield(int shield)
    {
        // Adds only while below maxShield and clamps the sum: 40 + 20 with max 50 gives 50.
        if(currentShield < maxShield)
        {
            if(currentShield + shield > maxShield)
            {
                currentShield = maxShield;
                shieldBar.SetShield(currentShield);

            }
            else
            {
                currentShield = currentShield + shield;
                shieldBar.SetShield(currentShield);

            }
        }
    }

    public IEnumerator Respawn()
    {
        // Health is restored only after the one-second wait, once the fade has had time to cover
        // the screen.
        anim.SetTrigger("Die");
        GameObject.Find("FadeSystem").GetComponent<Animator>().SetTrigger("FadeIn");
        yield return new WaitForSeconds(1);
        currentHealth = maxHealth;
        healthBar.SetCurrentHealth(currentHealth);
        healthBar.SetMaxHealth(maxHealth);
        GameObject.Find("Player").transform.position = GameObject.Find("PlayerSpawn").transform.position;

    }

    public IEnumerator InvicibilityFlash()
    {
        // The flag is checked only after the opaque half, so the sprite always ends fully visible.
        // With 2 s and 0.2 s that is about five blink cycles.
        while (isInvincible)
        {
            graphics.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSeconds(invincibilityFlashDelay);

            graphics.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(invincibilityFlashDelay);

        }
    }

    public IEnumerator HandleIncincibilityDelay()
    {
        // Each hit that gets through starts its own timer, but a new hit is only possible after
        // this clears the flag.
        yield return new WaitForSeconds(invincibilityTime);
        isInvincible = false;
    }
} 
