using UnityEngine;

public class Sign : MonoBehaviour
{
    public GameObject player;
    public GameObject dialogBox;



    /// <summary>
    /// Awake hides the box. With several Signs, GameObject.Find only sees the active box, so every
    /// later Sign gets null.
    /// </summary>
    void Awake()
    {
        player = GameObject.Find("Player");
        dialogBox = GameObject.Find("DialogBox");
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
