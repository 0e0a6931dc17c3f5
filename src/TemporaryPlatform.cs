/*
 * A platform that fades and is destroyed after the player has stood on it long enough.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TemporaryPlatform : MonoBehaviour
{
    public float lifeTime = 5f;
    private bool isPlayerColliding = false;
    private SpriteRenderer sprite;

    void Start()
    {
        sprite = this.GetComponent<SpriteRenderer>();
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Only landings from above count, judged by the player's position against the platform's.
        if (other.transform.CompareTag("Player") && other.transform.position.y > this.transform.position.y)
        {
            isPlayerColliding = true;
            // A fade still waiting from an earlier landing is replaced, so only one runs.
            StopAllCoroutines();
            StartCoroutine(destroyTiming());
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.transform.CompareTag("Player"))
            isPlayerColliding = false;
    }

    public IEnumerator destroyTiming()
    {
        // lifeTime is not reset between landings, so standing time adds up: with lifeTime 5, five
        // half-second ticks fade alpha by 1.0 in total and destroy the platform. The condition is
        // checked before each wait, so leaving mid-wait still costs one tick.
        while (lifeTime > 0f && isPlayerColliding)
        {
            yield return new WaitForSeconds(0.5f);
            lifeTime--;
            sprite.color += new Color(0, 0, 0, -0.2f);
            if (lifeTime <= 0f)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
