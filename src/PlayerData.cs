/*
 * Serializable snapshot that copies six fields from a PlayerState.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData 
{
    public int currentLevel;
    public int health;
    public int shield;
    public int maxJump;
    public int coins;
    public int maxLevel;
  
    /// <summary>
    /// Values are copied at construction, so later changes to the PlayerState do not reach this
    /// object.
    /// </summary>
    public PlayerData(PlayerState player)
    {
        currentLevel = player.currentLevel;
        health = player.health;
        shield = player.shield;
        maxJump = player.maxJump;
        coins = player.coins;
        maxLevel = player.maxLevel;
    }
}
