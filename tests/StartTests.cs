/*
 * Plays the game from the menu: walking onto Play and jumping loads Level01. There, walking
 * collects two coins and two sword hits of 50 kill the enemy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StandingOnPlayLoadsLevel01WhereWalkingPicksUpACoinAndTheSwordKillsTheEnemy()
    {
        LoadScene("Menu");
        Press(KeyCode.RightArrow, 25);
        Press(KeyCode.Space);
        Run(4);
        Assert.Equal("Level01", SceneManager.GetActiveScene().name);
        Assert.True(Get<Canvas>("Indicators").enabled);
        Press(KeyCode.RightArrow, 25);
        Assert.InRange(Player.transform.position.x, 3.9f, 4.1f);
        Assert.Equal(2, Inventory.instance.coinsCount);

        Press(KeyCode.RightArrow, 70);
        Press(KeyCode.Space);
        Run(1.8f);
        EnemyHealth enemy = Get<EnemyHealth>("Enemy");
        Assert.Equal(100, enemy.currentHealth);
        while (enemy.transform.position.x > 18) Engine.Step();
        Press(KeyCode.J);
        Run(0.2f);
        Assert.Equal(50, enemy.currentHealth);
        Run(0.8f);
        Press(KeyCode.J);
        Run(0.2f);
        // Two hits of 50 take the enemy from 100 to 0, and 0.5 s later it is deactivated. The
        // player ends the run with 85 health.
        Assert.Equal(0, enemy.currentHealth);
        Run(0.5f);
        Assert.False(enemy.gameObject.activeSelf);
        Press(KeyCode.RightArrow, 25);
        Assert.True(X("Player") > 19);
        Assert.Equal(85, Get<PlayerHealth>().currentHealth);
    }
}
