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
    public int cost;

    private void Awake()
    {
        controls = new InputControls();

        // This callback never fires because the controls are not enabled, so E in Update is the
        // working path.
        controls.Gameplay.Use.performed += ctx => Buy();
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
    /// Only contact and coin count are checked, so the chest can be bought again after opening.
    /// </summary>
    private void Buy()
    {
        if (contact && Inventory.instance.coinsCount >= cost)
        {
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
