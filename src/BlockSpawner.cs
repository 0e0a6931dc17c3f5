/*
 * Spawns a copy of blockRb every spawnRate seconds at the points in pos, walking them from one end
 * to the other and back again.
 */
using UnityEngine;

public class BlockSpawner : MonoBehaviour
{
    public Transform[] pos;
    public float spawnRate = 1f;

    public Rigidbody2D blockRb;

    int i = 0;

    void Start()
    {
        InvokeRepeating("spawnBlock", 0f, spawnRate);
    }

    void spawnBlock()
    {
        Instantiate(blockRb, pos[i].position, Quaternion.identity);
        if (i == pos.Length - 1)
        {
            // Reversing the array and then stepping to index 1 skips a repeat of the end point: A,
            // B, C gives the order A, B, C, B, A, B, C.
            System.Array.Reverse(pos);
            i = 0;
        }
        i = (i + 1) % pos.Length;
    }
}
