/*
 * Restores the saved player state when the scene starts, through the PlayerState on the object
 * named "Player".
 */
using UnityEngine;

public class LaunchGame : MonoBehaviour
{
    public PlayerState player;

    private void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerState>();
        player.LoadPlayer();
    }

    void Update()
    {
        
    }

    
}
