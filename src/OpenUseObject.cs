/*
 * Swaps the sprite when E is pressed while the player is inside the trigger. The enter and exit
 * callbacks keep the contact flag.
 */
using UnityEngine;

public class OpenUseObject : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite nextSprite;

    bool contact = false;
    void Update()
    {
        if(contact && Input.GetKeyDown(KeyCode.E))
        {
            // Nothing restores the first sprite, so later presses just set the same sprite again.
            spriteRenderer.sprite = nextSprite;
        }    
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            contact = true;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            contact = false;
        }
    }
}
