/*
 * Holds the coin count in a single shared instance and updates the text tagged "CoinText" after
 * every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    public int coinsCount;
    public Text coinsCountText;


    public static Inventory instance;

    public void Awake()
    {
        // A second Inventory logs a warning and leaves instance pointing at the first one.
        if (instance != null)
        {
            Debug.LogWarning("plusieurs instance d'inventory !");
            return;
        }
        instance = this;
        coinsCountText = GameObject.FindGameObjectWithTag("CoinText").GetComponent<Text>();
    }

    public void AddCoins(int count)
    {
        FindObjectOfType<AudioManager>().Play("CoinCollect");
        coinsCount += count;
        coinsCountText.text = coinsCount.ToString();
    }

    /// <summary>
    /// Does no balance check. The shop Buy methods check coinsCount &gt;= cost before calling it.
    /// </summary>
    public void SpendCoins(int coins)
    {
        coinsCount -= coins;
        coinsCountText.text = coinsCount.ToString();
    }
    public void SetCoins(int coins)
    {
        coinsCount = coins;
        coinsCountText.text = coinsCount.ToString();
    }
}
