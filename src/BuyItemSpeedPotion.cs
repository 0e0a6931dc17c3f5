/*
 * Sells a one-time speed boost from a chest. The player must stand in the trigger and press E,
 * through either the input action or the legacy key check. Buy then spends the coins, swaps the
 * sprite, removes the child objects and scales both movement speeds of the player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class BuyItemSpeedPotion : MonoBehaviour
{
    InputControls controls;
    PlayerMovement playerMovement;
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
        playerMovement = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            Buy();
        }
    }

    /// <summary>
    /// Sells once; the boost multiplies the speeds the player has.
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
                Destroy(child.gameObject);
            }
            // A horizontalSpeed of 8 becomes 10.8. Both axes are scaled by the same factor, and
            // only once per chest.
            playerMovement.horizontalSpeed *= 1.35f;
            playerMovement.verticalSpeed *= 1.35f;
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
