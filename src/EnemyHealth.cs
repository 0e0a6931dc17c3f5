/*
 * Tracks an enemy's health. Every hit plays either a "Hurt" trigger or a sprite flash, depending
 * on hasDeathAnim. When health reaches zero or below, Die runs: it either sets "IsDead" on the
 * animator or fades the sprite out and destroys the parent object. In both cases it turns off the
 * listed components.
 */
using System.Collections;
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    public int maxHealth = 100;
    public bool hasDeathAnim = true;
    public Animator animator;
    public int currentHealth;
    public Behaviour[] componentsToDisableOnDeath;
    SpriteRenderer sprite;

    void Start()
    {
        currentHealth = maxHealth;
        sprite = GetComponent<SpriteRenderer>();
    }

    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        // Die runs before the hurt feedback, so a killing blow also plays "Hurt" or the flash.
        if (currentHealth <= 0)
        {
            Die();
        }

        if (hasDeathAnim)
        {
            animator.SetTrigger("Hurt");
        } else
        {
            StartCoroutine(takeDmgFlash());
        }
    }

    /// <summary>
    /// Blinks the sprite fully transparent and back twice, 0.2 s per step, for 0.8 s in total.
    /// </summary>
    IEnumerator takeDmgFlash()
    {
        sprite.color = new Color(1f, 1f, 1f, 0f);
        yield return new WaitForSeconds(0.2f);
        sprite.color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.2f);
        sprite.color = new Color(1f, 1f, 1f, 0f);
        yield return new WaitForSeconds(0.2f);
        sprite.color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.2f);
    }
    
    public void Die()
    {
        if (hasDeathAnim)
        {
            animator.SetBool("IsDead", true);
        }
        else
        {
            StartCoroutine(DeathAnim());
        }
        
        // Every listed behaviour is disabled, whichever death path was taken.
        foreach (Behaviour component in componentsToDisableOnDeath)
        {
            component.enabled = false;
        }

    }

    /// <summary>
    /// Alpha goes 1, 0.7, 0.4, 0.1, then -0.2. The loop therefore ends after four steps (0.8 s) and
    /// then destroys the parent, so this object must have one.
    /// </summary>
    IEnumerator DeathAnim()
    {        
        while (sprite.color.a > 0)
        {
            sprite.color += new Color(1f, 1f, 1f, -0.3f);
            yield return new WaitForSeconds(0.2f);
        }
        Destroy(transform.parent.gameObject);
    }
    
    /// <summary>
    /// Hides the object without destroying it.
    /// </summary>
    public void disableObjEvent()
    {
        gameObject.SetActive(false);
    }
}
