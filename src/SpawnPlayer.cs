/*
 * Places the player at this object's position when the scene loads, creating it from Prefab first
 * if needed. The new instance is named Player so the name lookups below find it. The camera then
 * moves to the spawn point plus its follow offset.
 */
using UnityEngine;
public class SpawnPlayer : MonoBehaviour
{
    public bool needPlayer;
    public bool invinciblePlayer;
    public GameObject Prefab;

    // Start is called before the first frame update
    void Awake()
    {
        if (GameObject.FindGameObjectWithTag("Player") == null && needPlayer)
        {
            GameObject gameObject = Instantiate(Prefab, this.transform.position, Quaternion.identity);
            gameObject.name = "Player";
        }
        if(invinciblePlayer)
        {
            GameObject.Find("Player").GetComponent<PlayerHealth>().isInvincible = true;
        }
        // spawn takes the position just assigned to the player.
        Vector3 spawn = GameObject.Find("Player").transform.position = this.transform.position;
        GameObject.Find("Main Camera").transform.position = spawn + GameObject.Find("Main Camera").GetComponent<CameraFollow>().posOffset;
    }

}
