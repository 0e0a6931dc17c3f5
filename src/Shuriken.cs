/*
 * A spinning projectile that damages the first Enemy or Boss it touches and is then destroyed;
 * touching a wall also destroys it. It removes itself once it gets far enough from the player
 * horizontally.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour
{
    Transform player;
    public int maxDistanceFromPlayer;
    public int damageOnHit;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player").transform.GetChild(0);
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 180 degrees per second.
        transform.Rotate(0f, 0f, 180f * Time.deltaTime);

        // Only x distance counts, measured to the player's first child transform, and an exactly
        // equal distance also removes it.
        if (System.Math.Abs(transform.position.x - player.position.x) >= maxDistanceFromPlayer)
            Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.gameObject.CompareTag("Wall"))
        {
            Destroy(this.gameObject);
        }
        else if (hit.CompareTag("Enemy"))
        {
            hit.GetComponent<EnemyHealth>().TakeDamage(damageOnHit);
            Destroy(this.gameObject);
        }
        else if (hit.CompareTag("Boss"))
        {
            hit.GetComponent<BossHealth>().TakeDamage(damageOnHit);
            Destroy(this.gameObject);
        }
    }
}
