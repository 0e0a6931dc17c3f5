using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StandingOnPlayLoadsLevel01WhereWalkingPicksUpACoin()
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
    }
}
