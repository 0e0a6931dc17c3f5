using UnityEngine;

public class buyItem : MonoBehaviour
{
    private InputControls controls;
    private PlayerMovement playerM;
    private PlayerHealth playerH;
    public SpriteRenderer spriteRenderer;
    public Sprite nextSprite;
    bool contact;
    bool opened;
    public int cost;

    private void Awake()
    {
        controls = new InputControls();
        // Buying is bound to both the Use action and the E key. A press that fires both buys once,
        // as the chest sells only once.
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

    // Start is called before the first frame update
    void Start()
    {
        playerM = GameObject.Find("Player").GetComponent<PlayerMovement>();
        playerH = GameObject.Find("Player").GetComponent<PlayerHealth>();
    }

    // Update is called once per frame
    void Update()
    {     
        
        if (Input.GetKeyDown(KeyCode.E))
        {
            Buy();
        }
    }

    void Buy()
    {
        // Needs the player standing in the trigger and enough coins.
        if(contact == true && !opened && Inventory.instance.coinsCount >= cost)
        {
            opened = true;
            spriteRenderer.sprite = nextSprite;
            // The children are removed, and opened blocks a second purchase.
            foreach (Transform child in transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            // Raises the field directly. PlayerState picks it up on its next save.
            playerM.airJumpMax = playerM.airJumpMax + 1;
            Inventory.instance.SpendCoins(cost);
            FindObjectOfType<AudioManager>().Play("OpenChest");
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
