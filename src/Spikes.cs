using UnityEngine;

public class Spikes : MonoBehaviour
{
    public int damageOnCollision = 15;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Damage is applied only on entering, so standing in the spikes hurts once.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            col.transform.GetComponent<PlayerHealth>().TakeDamage(damageOnCollision);
        }
    }
}
