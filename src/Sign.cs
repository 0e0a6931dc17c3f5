using UnityEngine;

public class Sign : MonoBehaviour
{
    public GameObject player;
    public GameObject dialogBox;



    /// <summary>
    /// GameObject.Find only sees the active box, so it is hidden in Start, once every Sign has found
    /// it in Awake.
    /// </summary>
    void Awake()
    {
        player = GameObject.Find("Player");
        dialogBox = GameObject.Find("DialogBox");
    }

    void Start()
    {
        dialogBox.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            dialogBox.SetActive(true);
        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            dialogBox.SetActive(false);
        }
    }
}
