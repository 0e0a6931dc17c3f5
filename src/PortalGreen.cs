/*
 * Teleports the player to the purple portal when the player enters this trigger. The purple
 * portal's isActive is cleared first, so the arrival does not send the player straight back; that
 * portal sets it true again when the player leaves its trigger.
 */
using UnityEngine;

public class PortalGreen : MonoBehaviour
{
    private GameObject purplePortal;
    private GameObject player;
    public bool isActive = true;
    private PortalPurple portalPurple;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
        purplePortal = GameObject.Find("Purple Portal");
        portalPurple = GameObject.Find("Purple Portal").GetComponent<PortalPurple>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" && isActive)
        {
            portalPurple.isActive = false;
            player.transform.position = purplePortal.transform.position;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
            isActive = true;
    }

}
