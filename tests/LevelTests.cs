/*
 * Tests the game's level objects. Each test builds a small scene with Load or OnFloor, or loads
 * the Menu and then a game scene so that the player and managers come from the menu. It then moves
 * the player with Place, lets frames pass with Run and presses keys with Press, and checks the
 * objects' state. Most tests place the player, run 0.1 s so the overlap has been seen, and only
 * then press E. Timed asserts usually check an expected moment from both sides: once before it and
 * once after it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{

    [Fact]
    public void J19_EachShopChestSellsItsItemForItsCostWithE()
    {
        // The menu is loaded first, so the player and inventory it brings carry into the Shop
        // scene.
        LoadScene("Menu");
        LoadScene("Shop");
        var (movement, health) = (Get<PlayerMovement>(), Get<PlayerHealth>());
        // Starting with 30 coins and half health lets the asserts see both what was spent and what
        // was granted.
        Inventory.instance.SetCoins(30);
        health.TakeDamage(50);
        // The player stands at each chest in turn, from x = 3 to 15 in steps of 3, pressing E at
        // each.
        foreach (float x in new[] { 3f, 6f, 9f, 12f, 15f })
        {
            Place("Player", x, 0.9f);
            Run(0.1f);
            Press(KeyCode.E);
        }
        // These extra presses, at x = 15 and then again at x = 3, come after every chest has had
        // one press, so the totals below must also hold after E is pressed on a chest already
        // used.
        Press(KeyCode.E);
        Place("Player", 3, 0.9f);
        Run(0.1f);
        Press(KeyCode.E);
        // 30 - 5 = 25 coins spent across the chests.
        Assert.Equal(5, Inventory.instance.coinsCount);
        // One more air jump, health back to 100 from 50, and a shield of 50.
        Assert.Equal((2, 100, 50), (movement.airJumpMax, health.currentHealth, health.currentShield));
        // The jump force is 8 scaled by 1.4, checked to 3 decimals like the speeds below.
        Assert.Equal(8 * 1.4f, movement.jumpForce, 3);
        Assert.Equal(27, movement.horizontalSpeed, 3);
        Assert.Equal(270, movement.verticalSpeed, 3);
        Assert.True(Played("OpenChest"));
        // The shield chest shows its open sprite and has no child objects left.
        Assert.Equal("ChestOpen", Get<SpriteRenderer>("BuyItemShield").sprite.name);
        Assert.Equal(0, GameObject.Find("BuyItemShield").transform.childCount);
    }

    [Fact]
    public void J19_NothingIsSoldOutOfReachOrShortOfCoinsAndOpenUseObjectSwapsOnEInside()
    {
        OnFloor(() =>
        {
            // One chest at x = 3 costing 5, and an OpenUseObject box at x = -3.
            Scenes.Chest<buyItem>(3, (c, r, s) => (c.spriteRenderer, c.nextSprite, c.cost) = (r, s, 5));
            GameObject box = Scenes.Block("Box", -3, 0.5f, 1, 1, 0, true);
            OpenUseObject use = box.AddComponent<OpenUseObject>();
            (use.spriteRenderer, use.nextSprite) = (Scenes.Art(box), new Sprite { name = "Open" });
        });
        Inventory.instance.SetCoins(9);
        // E is pressed with 9 coins before the player has been moved to either object, so nothing
        // may be sold.
        Press(KeyCode.E);
        Place("Player", 3, 0.9f);
        // 4 coins is one short of the chest's cost of 5.
        Inventory.instance.SetCoins(4);
        Run(0.1f);
        Press(KeyCode.E);
        // airJumpMax is still 1 and coins are still 4, so neither press bought anything.
        Assert.Equal((1, 4), (Get<PlayerMovement>().airJumpMax, Inventory.instance.coinsCount));
        // The box keeps its own sprite name until E is pressed inside it.
        Assert.Equal("Box", Get<SpriteRenderer>("Box").sprite.name);
        Place("Player", -3, 0.9f);
        Run(0.1f);
        Press(KeyCode.E);
        Assert.Equal("Open", Get<SpriteRenderer>("Box").sprite.name);
    }

    [Fact]
    public void J20_ELeverInLevel01MovesSwapsAndOpensItsDoor()
    {
        LoadScene("Menu");
        LoadScene("Level01");
        // x = 26 is where this test stands the player for Level01's lever.
        Place("Player", 26, 0.9f);
        Run(0.1f);
        Press(KeyCode.E);
        Assert.True(Get<OpenDoor>("Door").open);
        // The lever has moved to the left of where the player stands.
        Assert.True(X("Lever") < 26);
        Assert.Equal("LeverDown", Get<SpriteRenderer>("Lever").sprite.name);
    }

    [Fact]
    public void J20_UseLeversPanTheCameraThenOpenDestroyOrClearOnceAndGiveControlBack()
    {
        OnFloor(() =>
        {
            // The door leads to Level02; the levers below are each given their own art and a spare
            // sprite to swap to.
            GameObject door = Scenes.Block("Door", 8, 1.5f, 1, 3, 0, true);
            OpenDoor open = door.AddComponent<OpenDoor>();
            (open.sceneName, open.spriteRenderer, open.nextSprite) = ("Level02", Scenes.Art(door), new Sprite());
            // Item at (-8, 3) and Blocks at (0, 6) are the targets for the item lever and the wall
            // lever.
            GameObject item = Scenes.Make("Item", -8, 3), blocks = Scenes.Block("Blocks", 0, 6, 2, 1);
            LeverDeleteWall wall = Scenes.Block("WallLever", 0, 0.5f, 1, 1, 0, true).AddComponent<LeverDeleteWall>();
            (wall.blocks, wall.spriteRenderer, wall.nextSprite) = (blocks, Scenes.Art(wall.gameObject), new Sprite());
            // The door lever is made at (-4, -1) under the door's transform; the loop reaches it
            // from x = 4, the door's 8 plus that -4.
            LeverOpenDoor doorLever = Scenes.Block("DoorLever", -4, -1, 1, 1, 0, true, door.transform).AddComponent<LeverOpenDoor>();
            (doorLever.itemToShow, doorLever.spriteRenderer, doorLever.nextSprite) = (door, Scenes.Art(doorLever.gameObject), new Sprite());
            LeverActivation activation = Scenes.Block("ItemLever", -4, 0.5f, 1, 1, 0, true).AddComponent<LeverActivation>();
            (activation.itemToShow, activation.spriteRenderer, activation.nextSprite) = (item, Scenes.Art(activation.gameObject), new Sprite());
        });
        CameraFollow follow = Get<CameraFollow>("Main Camera");
        // Each lever and the object its camera pan must end on: the wall lever at 0 pans to
        // Blocks, the door lever to Door, and the item lever at -4 to Item.
        foreach (var (x, target) in new[] { (0f, "Blocks"), (4f, "Door"), (-4f, "Item") })
        {
            Place("Player", x, 0.9f);
            Run(0.1f);
            Press(KeyCode.E);
            // Two seconds after the press, the movement and camera-follow are off and the camera
            // is within 0.1 of the target; 2.3 s later both are on again.
            Run(2);
            Assert.False(Get<PlayerMovement>().enabled || follow.enabled);
            Assert.True(Vector2.Distance(GameObject.Find(target).transform.position, follow.transform.position) < 0.1f);
            Run(2.3f);
            Assert.True(Get<PlayerMovement>().enabled && follow.enabled);
        }
        // After the pans, Blocks and Item are no longer found and the door is open.
        Assert.Null(GameObject.Find("Blocks"));
        Assert.Null(GameObject.Find("Item"));
        Assert.True(Get<OpenDoor>("Door").open);
        // A second E on the door lever leaves the camera-follow on, so the pan happens only once.
        Place("Player", 4, 0.9f);
        Run(0.1f);
        Press(KeyCode.E);
        Assert.True(follow.enabled);
    }

    [Fact]
    public void J21_APortalSendsThePlayerToTheOtherWithoutBouncingBack()
    {
        OnFloor(() =>
        {
            Scenes.Block("Green Portal", 3, 1, 1, 2, 0, true).AddComponent<PortalGreen>();
            Scenes.Block("Purple Portal", -6, 1, 1, 2, 0, true).AddComponent<PortalPurple>();
        });
        Place("Player", 3, 0.9f);
        // Frame 0 is checked before any step, so x is still 3. After each of the next 19 steps the
        // player must stay at the purple portal's -6, even though it now stands inside that
        // portal.
        for (int frame = 0; frame < 20; frame++, Engine.Step())
            Assert.Equal(frame == 0 ? 3 : -6, X("Player"));
        // Stepping out to x = 0 first; after that, entering the purple portal sends the player to
        // the green one at 3.
        Place("Player", 0, 0.9f);
        Run(0.1f);
        Place("Player", -6, 0.9f);
        Run(0.5f);
        Assert.Equal(3, X("Player"));
    }

    [Fact]
    public void J22_AMovingPlatformLoopsAndCarriesThePlayerUntilItLeaves()
    {
        OnFloor(() =>
        {
            // A platform 3 wide, moving at speed 2 between A at x = 4 and B at x = 0.
            MovingPlatform platform = Scenes.Block("Platform", 0, 2, 3, 0.5f).AddComponent<MovingPlatform>();
            (platform.speed, platform.waypoints) = (2, new[] { Scenes.Make("A", 4, 2).transform, Scenes.Make("B", 0, 2).transform });
        });
        // Dropped from y = 3.3 onto the platform's top; half a second later the platform is the
        // player's parent.
        Place("Player", 0, 3.3f);
        Run(0.5f);
        Assert.Same(GameObject.Find("Platform").transform, Player.transform.parent);
        // At 1.9 s the platform, and the player riding it, is past x = 3 on the way to A.
        Run(1.4f);
        Assert.True(X("Player") > 3);
        // At 3.4 s it is heading back and is below x = 1.5.
        Run(1.5f);
        Assert.True(X("Player") < 1.5f);
        // A jump takes the player off, and 0.3 s later it has no parent.
        Press(KeyCode.Space);
        Run(0.3f);
        Assert.Null(Player.transform.parent);
    }

    [Fact]
    public void J22_MoveObjectAndFallingBlockLoopAndHurtOnContact()
    {
        OnFloor(() =>
        {
            // The saw starts at x = 2 and moves at speed 2 between x = 0 and 3.
            MoveObject saw = Scenes.Block("Saw", 2, 1, 1, 1, 0).AddComponent<MoveObject>();
            (saw.speed, saw.waypoints) = (2, new[] { Scenes.Make("S1", 0, 1).transform, Scenes.Make("S2", 3, 1).transform });
            // The falling block moves between y = 6 and 1.5 at speed 5 and deals 10 damage.
            FallingBlock block = Scenes.Block("Falling", -4, 6, 1, 1, 0).AddComponent<FallingBlock>();
            (block.speed, block.damageOnHit) = (5, 10);
            block.waypoints = new[] { Scenes.Make("F1", -4, 6).transform, Scenes.Make("F2", -4, 1.5f).transform };
        });
        PlayerHealth health = Get<PlayerHealth>();
        Run(1);
        // 15 health lost, which is not the falling block's 10, and the saw's collider is now off.
        Assert.Equal(85, health.currentHealth);
        Assert.False(Get<Collider2D>("Saw").enabled);
        // Clearing the invincibility left over from that hit lets the next hit count.
        health.isInvincible = false;
        Place("Player", -4, 0.9f);
        Run(1);
        // 75 = 85 minus the falling block's damageOnHit of 10.
        Assert.Equal(75, health.currentHealth);
        Assert.True(X("Saw") > 1);
        Run(1.7f);
        // After 1.7 s more the saw's collider is on again.
        Assert.True(Get<Collider2D>("Saw").enabled);
    }

    [Fact]
    public void J22_MovingFaceTurnsWithItsLegsAndBlockSpawnerSweepsBackAndForth()
    {
        OnFloor(() =>
        {
            // The face moves at speed 10 between x = 2 and x = -2.
            MovingFace face = Scenes.Art(Scenes.Make("Face", 0, 5)).gameObject.AddComponent<MovingFace>();
            (face.speed, face.waypoints) = (10, new[] { Scenes.Make("W0", 2, 5).transform, Scenes.Make("W1", -2, 5).transform });
            BlockSpawner spawner = Scenes.Make("Spawner", 0, 8).AddComponent<BlockSpawner>();
            // The stone template is made into an asset, so the spawner's copies are found as
            // Stone(Clone).
            spawner.blockRb = Engine.MakeAsset(Scenes.Block("Stone", 0, 0, 0.5f, 0.5f, 0, true)).AddComponent<Rigidbody2D>();
            // Three spawn spots, at x = -1, 0 and 1.
            spawner.pos = new[] { -1, 0, 1 }.Select(x => Scenes.Make("Spot", x, 8).transform).ToArray();
        });
        SpriteRenderer face = Get<SpriteRenderer>("Face");
        var sweep = new System.Collections.Generic.List<float>();
        Run(0.3f);
        // flipX is true at 0.3 s and false at 0.7 s, so it changes as the face turns.
        Assert.True(face.flipX);
        Run(0.4f);
        Assert.False(face.flipX);
        for (int i = 0; i < 5; i++)
        {
            // Each second's stone x is recorded and the stone destroyed, so the next Find returns
            // only the next one spawned.
            sweep.Add(X("Stone(Clone)"));
            Object.Destroy(GameObject.Find("Stone(Clone)"));
            Run(1);
        }
        // The spots are used -1, 0, 1 and then 0, -1, a sweep that reverses at each end instead of
        // wrapping around.
        Assert.Equal(new float[] { -1, 0, 1, 0, -1 }, sweep);
    }

    [Fact]
    public void J22_ATemporaryPlatformFadesOnlyUnderAPlayerAboveAndIsGoneAfter2_5s()
    {
        OnFloor(() => Scenes.Art(Scenes.Block("Temporary", 0, 3, 2, 0.5f)).gameObject.AddComponent<TemporaryPlatform>());
        // A jump from the floor does not start the fade: after 1.5 s the alpha is still 1.
        Press(KeyCode.Space);
        Run(1.5f);
        Assert.Equal(1, Get<SpriteRenderer>("Temporary").color.a);
        // y = 4.2 puts the player above the platform at y = 3.
        Place("Player", 0, 4.2f);
        Run(1.2f);
        // The alpha is 0.6 after 1.2 s with the player on the platform.
        Assert.Equal(0.6f, Get<SpriteRenderer>("Temporary").color.a, 3);
        // An upward push lifts the player off; the platform still exists 2.1 s after the placement
        // and is gone by 3.1 s.
        Get<Rigidbody2D>().velocity = new Vector2(0, 1);
        Run(0.9f);
        Assert.NotNull(GameObject.Find("Temporary"));
        Run(1);
        Assert.Null(GameObject.Find("Temporary"));
    }

    [Fact]
    public void J23_StalactitesFallEverySpawnRateAndHurtThePlayerOrGoAfterTwoSeconds()
    {
        OnFloor(() =>
        {
            // The stalactite template deals 20 damage; the spawn at (0, 5) drops one every 3.
            GameObject stone = Engine.MakeAsset(Scenes.Block("Stalagtite", 0, 0, 0.3f, 0.6f, 0, true));
            stone.AddComponent<Stalagtite>().dmgOnHit = 20;
            StalagtiteSpawn spawn = Scenes.Make("StalagtiteSpawn", 0, 5).AddComponent<StalagtiteSpawn>();
            (spawn.stalagtite, spawn.spawnRate) = (stone.AddComponent<Rigidbody2D>(), 3);
        });
        Run(1);
        // Within 1 s the first stalactite has hit the player, taking health from 100 to 80, and
        // has been removed.
        Assert.Equal(80, Get<PlayerHealth>().currentHealth);
        Assert.Null(GameObject.Find("Stalagtite(Clone)"));
        // At x = 5 the player is out from under the spawn.
        Place("Player", 5, 0.9f);
        // At 3.5 s the stalactite dropped at 3 s exists; at 5.1 s, about 2.1 s after it dropped,
        // it is gone without having hit anything.
        Run(2.5f);
        Assert.NotNull(GameObject.Find("Stalagtite(Clone)"));
        Run(1.6f);
        Assert.Null(GameObject.Find("Stalagtite(Clone)"));
    }

    [Fact]
    public void J23_ARollingBallKillsAndRestartsOrGoesWithItsParentOnAWallAndATrapVanishes()
    {
        // Level06 is built without Scenes.Common, so its player is the one carried over from the
        // menu.
        Engine.AddScene("Level06", () =>
        {
            Scenes.Floor(-10, 10);
            Scenes.Block("Trap", 0, 1, 1, 1, 0, true).AddComponent<Trap>();
            // Ball rolls left toward the middle, and Ball2 rolls right toward the end at x = 10;
            // each sits under its own holder.
            foreach (var (name, x, speed) in new[] { ("Ball", 4f, -4f), ("Ball2", 6.5f, 4f) })
            {
                GameObject ball = Scenes.Block(name, x, 0.5f, 1, 1, 0, parent: Scenes.Make(name + "s", 0, 0).transform);
                ball.AddComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);
                ball.AddComponent<RollingBall>();
            }
        });
        LoadScene("Menu");
        LoadScene("Level06");
        // The trap is gone as soon as the level has loaded.
        Assert.Null(GameObject.Find("Trap"));
        // Damage is taken first, so health back at 100 shows that the level restarted.
        Get<PlayerHealth>().TakeDamage(30);
        // Ball2 starts 3.5 short of x = 10 at 4 per second, which takes about 0.875 s, so by 0.9 s
        // its holder Ball2s is gone and the player's Die trigger is set.
        Run(0.9f);
        Assert.True(Get<Animator>().GetTrigger("Die"));
        Assert.Null(GameObject.Find("Ball2s"));
        Assert.Equal(100, Get<PlayerHealth>().currentHealth);
        Run(1);
        // A second later Ball is right of x = 3.
        Assert.True(X("Ball") > 3);
    }

    [Fact]
    public void J24_ASignShowsItsDialogBoxWhileThePlayerIsInside()
    {
        OnFloor(() =>
        {
            // The DialogBox is made before the signs at x = 3 and -3, and it is not found once the
            // level has loaded.
            Scenes.Make("DialogBox", 0, 3);
            foreach (float x in new[] { 3f, -3f })
                Scenes.Block("Sign", x, 1, 1, 2, 0, true).AddComponent<Sign>();
        });
        Assert.Null(GameObject.Find("DialogBox"));
        Place("Player", 3, 0.9f);
        Run(0.1f);
        Assert.NotNull(GameObject.Find("DialogBox"));
        // Standing between the signs hides the box, and either sign shows it.
        Place("Player", 0, 0.9f);
        Run(0.1f);
        Assert.Null(GameObject.Find("DialogBox"));
        Place("Player", -3, 0.9f);
        Run(0.1f);
        Assert.NotNull(GameObject.Find("DialogBox"));
    }

    [Fact]
    public void J25_TheSensorHoldsWhileAnythingIsInsideExceptWhileDisabled()
    {
        OnFloor(() => Scenes.Block("Sensor", 3, 1, 1, 2, 0, true).AddComponent<Sensor_Bandit>());
        Sensor_Bandit sensor = Get<Sensor_Bandit>("Sensor");
        Assert.False(sensor.State());
        Place("Player", 3, 0.9f);
        Run(0.1f);
        Assert.True(sensor.State());
        // Disable(0.5): at 0.3 s the sensor reads false even with the player inside; at 0.6 s it
        // reads true again.
        sensor.Disable(0.5f);
        Run(0.3f);
        Assert.False(sensor.State());
        Run(0.3f);
        Assert.True(sensor.State());
        // Leaving the sensor makes it read false.
        Place("Player", 0, 0.9f);
        Run(0.1f);
        Assert.False(sensor.State());
    }
}
