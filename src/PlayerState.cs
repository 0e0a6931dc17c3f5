/*
 * Mirrors the player's health, shield, air-jump limit, coins and level numbers in fields that
 * SaveSystem writes and reads. Start loads the saved values into the live components, then saves
 * again at once outside the Menu scene. SavePlayer first refreshes the fields from the components,
 * so what it writes reflects live values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerState : MonoBehaviour
{
    public int currentLevel;
    public int health;
    public int shield;
    public int maxJump;
    public int maxLevel;
    public int coins;
    public PlayerHealth playerHealth;
    public Inventory inventory;
    public PlayerMovement playerMovement;

    /// <summary>
    /// Copies the live stats but leaves maxLevel at its default.
    /// </summary>
    public PlayerState(PlayerHealth playerHealth, Inventory inventory, PlayerMovement playerMovement)
    {
        currentLevel = getCurrentLevelNum();
        health = playerHealth.currentHealth;
        shield = playerHealth.currentShield;
        maxJump = playerMovement.airJumpMax;
        coins = inventory.coinsCount;
    }

    void Start()
    {
        // The save is loaded first. Outside the menu the stats are then saved with this level, so
        // the file keeps the progress it held and records the level reached.
        LoadPlayer();
        if (SceneManager.GetActiveScene().name != "Menu")
        {
            SavePlayer();
        }
    }

    public void UpdateData()
    {
        health = playerHealth.currentHealth;
        shield = playerHealth.currentShield;
        maxJump = playerMovement.airJumpMax;
        coins = inventory.coinsCount;
        currentLevel = getCurrentLevelNum();
        maxLevel = MaxLevel();
    }

    public void SavePlayer()
    {
        UpdateData();
        SaveSystem.SavePlayer(this);
    }

    public void LoadPlayer()
    {
        // The file is read twice: once for the null check and once for use.
        if (SaveSystem.LoadPlayer() != null)
        {
            PlayerData data = SaveSystem.LoadPlayer();

            currentLevel = data.currentLevel;
            // Each stat is pushed to its component and also kept in the matching field.
            playerHealth.setHealth(data.health);
            health = data.health;

            playerHealth.setShield(data.shield);
            shield = data.shield;
            playerMovement.setMaxAirJump(data.maxJump);
            maxJump = data.maxJump;
            inventory.SetCoins(data.coins);
            coins = data.coins;
            maxLevel = data.maxLevel;

        }
    }

    public int getCurrentLevelNum()
    {
        if (SceneManager.GetActiveScene().name == "Menu" || SceneManager.GetActiveScene().name == "Shop")
            return 0;
        else
        {
            // Scene names other than Menu and Shop are parsed from the sixth character on, so a
            // scene named Level12 gives 12. A remainder that is not a number makes Convert throw.
            return System.Convert.ToInt32(SceneManager.GetActiveScene().name.Substring(5));
        }
    }

    public int MaxLevel()
    {
        // Keeps the highest level reached: a stored 4 and a current 2 give 4.
        if (maxLevel < currentLevel)
            return currentLevel;
        else
            return maxLevel;
    }

    public void resetPlayer()
    {
        health = 100;
        playerHealth.setHealth(100);
        shield = 0;
        playerHealth.setShield(0);
        maxJump = 0;
        playerMovement.setMaxAirJump(0);
        coins = 0;
        inventory.SetCoins(0);
        currentLevel = 0;
        maxLevel = 0;
        // Saves directly without UpdateData, so these reset values are exactly what gets written.
        SaveSystem.SavePlayer(this);
    }
}
