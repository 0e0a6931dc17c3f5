/*
 * Works the same way in the other direction: entering moves the player to the green portal, after
 * clearing that portal's isActive so the arrival does not bounce the player back. Leaving this
 * trigger re-arms this portal. Both portals find each other by object name in Start.
 */
using UnityEngine;

public class PortalPurple : MonoBehaviour
{
    private GameObject greenPortal;
    private GameObject player;
    public bool isActive = true;
    private PortalGreen portalGreen;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
        greenPortal = GameObject.Find("Green Portal");
        portalGreen = GameObject.Find("Green Portal").GetComponent<PortalGreen>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" && isActive)
        {
            portalGreen.isActive = false;
            player.transform.position = greenPortal.transform.position;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
            isActive = true;
    }
}
