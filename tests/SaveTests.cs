/*
 * Checks coin pickup through Inventory, and the save round trip through SaveSystem and
 * PlayerState. Coin tests build pickups in the OnFloor callback and read Inventory.instance. Save
 * tests write or replace data.bin, then read it back through PlayerState, SaveSystem.LoadPlayer or
 * a LaunchGame component.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoinAndSaveTests : GameTest
{
    [Fact]
    public void J10_ACoinTouchedIsCountedShownAndGone()
    {
        // Walking right for 15 frames reaches the coin at x 2, which adds its value of 3 to the
        // count and to the text.
        OnFloor(() => Scenes.Block("Coin", 2, 0.5f, 0.5f, 0.5f, 0, true).AddComponent<PickUpObject>().value = 3);
        Press(KeyCode.RightArrow, 15);
        Assert.Equal(3, Inventory.instance.coinsCount);
        Assert.Equal("3", Get<Text>("CoinText").text);
        Assert.True(Played("CoinCollect"));
        Assert.Null(GameObject.Find("Coin"));
    }

    [Fact]
    public void J10_AFallingCoinCountsOnCollisionAndASecondInventoryOnlyWarns()
    {
        OnFloor(() =>
        {
            // A second Inventory logs the duplicate warning and is left without a coin text, while
            // Inventory.instance does the counting.
            GameObject coin = Scenes.Block("FallingCoin", 0, 4, 0.5f, 0.5f);
            coin.AddComponent<Rigidbody2D>();
            coin.AddComponent<FallingCoin>().value = 2;
            Scenes.Make("Inventory2", 0, 0).AddComponent<Inventory>();
        });
        Assert.Contains("plusieurs instance d'inventory", Log.ToString());
        // Within 1 s the falling coin lands and counts its value of 2 on collision.
        Run(1);
        Assert.Equal(2, Inventory.instance.coinsCount);
        Assert.Null(GameObject.Find("FallingCoin"));
        Assert.Null(Get<Inventory>("Inventory2").coinsCountText);
    }

    [Fact]
    public void J11_ALevelSavesAtStartAndLaunchGameLoadsTheSavedStateBack()
    {
        MenuTests.Save(5, 7);
        // Loading Level03 saves at start: the current level becomes 3, while the earlier maxLevel
        // 5 and coins 7 are kept.
        Load(() => Scenes.Floor(-5, 5), "Level03");
        PlayerData saved = SaveSystem.LoadPlayer();
        Assert.Equal((3, 5, 7), (saved.currentLevel, saved.maxLevel, saved.coins));
        var (state, health, movement) = (Get<PlayerState>(), Get<PlayerHealth>(), Get<PlayerMovement>());
        (health.currentHealth, health.currentShield, movement.airJumpMax, Inventory.instance.coinsCount) = (70, 20, 2, 9);
        // The values are saved and then overwritten through the setters, so only a real load can
        // bring them back. One engine step with LaunchGame restores every one of them.
        state.SavePlayer();
        health.setHealth(10);
        health.setShield(0);
        movement.setMaxAirJump(0);
        Inventory.instance.SetCoins(0);
        Scenes.Make("LaunchGame", 0, 0).AddComponent<LaunchGame>();
        Engine.Step();
        Assert.Equal((3, 70, 20, 2, 9, 5), (state.currentLevel, health.currentHealth, health.currentShield, movement.airJumpMax, Inventory.instance.coinsCount, state.maxLevel));
    }

    [Serializable]
    class NotPlayerData { public int level = 9; }

    [Fact]
    public void J11_NoSaveFileChangesNothingAndAFileOfAnotherTypeIsRefused()
    {
        Load(() => Scenes.Floor(-5, 5), "Menu");
        Get<PlayerHealth>().currentHealth = 40;
        // With no data.bin, loading only logs the missing file and leaves health at 40.
        Get<PlayerState>().LoadPlayer();
        Assert.Contains("Save file not found: data.bin", Log.ToString());
        Assert.Equal(40, Get<PlayerHealth>().currentHealth);
        using (FileStream file = File.Create("data.bin")) new BinaryFormatter().Serialize(file, new NotPlayerData());
        Assert.Throws<SerializationException>(() => SaveSystem.LoadPlayer());
    }
}
