using UnityEngine;

public class StalagtiteSpawn : MonoBehaviour
{
    public Rigidbody2D stalagtite;
    public float spawnRate;

    // Start is called before the first frame update
    void Start()
    {
        // The first spawn happens at once. spawnRate must be above zero.
        InvokeRepeating("spawnStalagtite", 0.0f, spawnRate);
    }

    void spawnStalagtite()
    {
        // Rotated 180 degrees so the sprite points down.
        Rigidbody2D rb =
            Instantiate(stalagtite, transform.position, Quaternion.Euler(0,0,180));
    }
}
