using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// A chest that refills health to 100 in exchange for coins while the player stands in its trigger.
/// </summary>
public class BuyItemHeal : MonoBehaviour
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

        // A press of E fires this and the E check in Update; the chest sells once, so it buys once.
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
    /// Needs contact and enough coins, and sells once: an opened chest sells nothing more.
    /// </summary>
    private void Buy()
    {
        if (contact && !opened && Inventory.instance.coinsCount >= cost)
        {
            opened = true;
            spriteRenderer.sprite = nextSprite;
            // Removes the child objects, such as the chest's prompt or label.
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
            playerH.setHealth(100);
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
