/*
 * Sells a one-time shield from a chest. The player must stand in the trigger and press E, through
 * either the input action or the legacy key check. Buy then spends the coins, swaps the sprite,
 * removes the child objects and passes 50 to the player's setShield.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class BuyItemShield : MonoBehaviour
{
    InputControls controls;
    PlayerHealth playerH;
    public SpriteRenderer spriteRenderer;
    public Sprite nextSprite;

    bool contact = false;
    bool opened;
    public int cost;

    private void Awake()
    {
        controls = new InputControls();

        // One press of E can reach Buy twice, through this action and through Update. The opened
        // flag makes the second call do nothing.
        controls.Gameplay.Use.performed += ctx => Buy();
    }

    private void OnEnable()
    {
        controls.Gameplay.Enable();
    }

    private void OnDisable()
    {
        controls.Gameplay.Disable();
    }

    private void Start()
    {
        // Caches the PlayerHealth on the object tagged "Player" that Buy calls into.
        playerH = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealth>();
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            Buy();
        }
    }

    /// <summary>
    /// Purchase requires the player to be inside the trigger and to have at least cost coins, once.
    /// </summary>
    private void Buy()
    {
        if (contact && !opened && Inventory.instance.coinsCount >= cost)
        {
            // Set before any other effect, so a second Buy in the same frame fails the check.
            opened = true;
            spriteRenderer.sprite = nextSprite;
            foreach (Transform child in transform)
            {
                // Removes every child of the chest once it has been bought.
                Destroy(child.gameObject);
            }
            playerH.setShield(50);
            // The cost check above keeps coinsCount from going below zero here, as long as cost is
            // not negative.
            Inventory.instance.SpendCoins(cost);
            FindObjectOfType<AudioManager>().Play("OpenChest");
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            contact = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            contact = false;
        }
    }
}
