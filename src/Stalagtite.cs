using UnityEngine;

public class Stalagtite : MonoBehaviour
{
    public int dmgOnHit;
    // Start is called before the first frame update
    void Start()
    {
        // Removed after 2 s even if nothing was hit.
        Destroy(this.gameObject, 2);
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.CompareTag("Player"))
        {
            hit.transform.GetComponent<PlayerHealth>().TakeDamage(dmgOnHit);
            // A hit on anything other than the player does not destroy it.
            Destroy(this.gameObject);
        }
    }
}
