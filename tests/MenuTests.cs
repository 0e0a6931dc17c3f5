/*
 * Tests the menu, the pause menu and the level exits. Each test loads the Menu or a built scene,
 * puts the player on a pad, door or trigger, and checks the next scene, the save read back through
 * SaveSystem, and Engine.QuitRequested. GameTest has deleted data.bin, so progress exists only
 * where Save writes it. Menu pads act only after the player has stood on them for a while: runs of
 * 2.4 s go past that wait, and the Slider shows it in progress.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Writes a save with full health and the given maxLevel and coins through
    /// SaveSystem.SavePlayer. The holder is deactivated before the PlayerState is added, and the
    /// component only carries these three fields to the save.
    /// </summary>
    internal static void Save(int maxLevel, int coins = 0)
    {
        var holder = new GameObject("Save");
        holder.SetActive(false);
        PlayerState state = holder.AddComponent<PlayerState>();
        (state.health, state.maxLevel, state.coins) = (100, maxLevel, coins);
        SaveSystem.SavePlayer(state);
    }

    /// <summary>
    /// A white button pad of type T at the given x, used to build menu pads inside a test scene.
    /// </summary>
    static T Pad<T>(string name, float x) where T : Component => Scenes.Button<T>(name, x, Color.white);

    [Fact]
    public void J12_ContinueLoadsTheBuildIndexOfTheHighestLevelReached()
    {
        // With maxLevel 2, the Continue pad at x = 8 loads Level02.
        Save(2);
        LoadScene("Menu");
        Place("Player", 8, 0.9f);
        Run(2.4f);
        Assert.Equal("Level02", Scene);
        // The Indicators canvas is on in the loaded level.
        Assert.True(Get<Canvas>("Indicators").enabled);
    }

    [Fact]
    public void J12_ContinueStaysOffWithNoLevelReached()
    {
        LoadScene("Menu");
        // With no save, standing on the Continue pad does nothing and no slider appears.
        Place("Player", 8, 0.9f);
        Run(2.4f);
        Assert.Equal("Menu", Scene);
        Assert.Null(GameObject.Find("Slider"));
    }

    [Fact]
    public void J12_ShopResetsTheSaveAndLoadsTheShop()
    {
        Save(2, 7);
        LoadScene("Menu");
        // The menu loads the saved 7 coins into the inventory.
        Assert.Equal(7, Inventory.instance.coinsCount);
        // The Shop pad at x = -4 sets the coins and the saved maxLevel to 0 before loading the
        // Shop.
        Place("Player", -4, 0.9f);
        Run(2.4f);
        Assert.Equal("Shop", Scene);
        Assert.Equal(0, Inventory.instance.coinsCount);
        Assert.Equal(0, SaveSystem.LoadPlayer().maxLevel);
    }

    [Fact]
    public void J12_QuitResetsAndQuitsButLeavingEarlyCancelsTheCountdown()
    {
        Save(2, 7);
        LoadScene("Menu");
        // Standing on the Quit pad at x = -8 shows its slider within 1 s, and stepping off to 0
        // removes it.
        Place("Player", -8, 0.9f);
        Run(1);
        Assert.NotNull(GameObject.Find("Slider"));
        Place("Player", 0, 0.9f);
        Run(1.5f);
        Assert.Null(GameObject.Find("Slider"));
        // Back on the pad, there is no quit after 1.5 s but there is one by 3 s, so the countdown
        // started again from zero instead of resuming.
        Place("Player", -8, 0.9f);
        Run(1.5f);
        Assert.False(Engine.QuitRequested);
        Run(1.5f);
        Assert.True(Engine.QuitRequested);
        // Quitting also reset the save: the 7 coins became 0.
        Assert.Equal(0, SaveSystem.LoadPlayer().coins);
    }

    [Fact]
    public void J13_ChangeMenuSwapsThePageAndLevelSelectLoadsAReachedLevel()
    {
        OnFloor(() =>
        {
            // Page1 is active and Page2 inactive; the Next pad is at x = 0 and the Level01 pad at
            // x = 4, each with timer 18 and its own slider.
            GameObject page = Scenes.Make("Page1", 0, 0), next = Scenes.Make("Page2", 0, 0);
            next.SetActive(false);
            ChangeMenu change = Pad<ChangeMenu>("Next", 0);
            (change.currentMenu, change.destinationMenu, change.timer, change.slider) = (page, next, 18, Scenes.ButtonSlider(change));
            LoadSpecificLevel level = Pad<LoadSpecificLevel>("Level01", 4);
            (level.sceneName, level.timer, level.slider) = ("Level01", 18, Scenes.ButtonSlider(level));
        });
        // Two seconds after the load, the Next pad has swapped the pages.
        Run(2);
        Assert.Null(GameObject.Find("Page1"));
        Assert.NotNull(GameObject.Find("Page2"));
        Place("Player", 4, 0.9f);
        // With no save, Level01 is still allowed.
        Run(2.4f);
        Assert.Equal("Level01", Scene);
    }

    [Fact]
    public void J13_LevelSelectRefusesALevelTooFarAheadAndQuitGameButtonQuits()
    {
        OnFloor(() =>
        {
            LoadSpecificLevel level = Pad<LoadSpecificLevel>("Level02", 0);
            (level.sceneName, level.timer, level.slider) = ("Level02", 18, Scenes.ButtonSlider(level));
            QuitGameButton quit = Pad<QuitGameButton>("QuitGame", 4);
            (quit.timer, quit.slider) = (18, Scenes.ButtonSlider(quit));
        });
        // With no save, Level02 is refused: after 2.4 s the scene is still Level00 and no slider
        // shows.
        Run(2.4f);
        Assert.Equal("Level00", Scene);
        Assert.Null(GameObject.Find("Slider"));
        // On the QuitGame pad at x = 4 a quit is requested within 2 s.
        Place("Player", 4, 0.9f);
        Run(2);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J13_LoadSceneFromMenuLoadsLevel01TheLevelAfterTheHighestOrTheNextLevel()
    {
        OnFloor();
        // (currentLevel 0, maxLevel 0) leads to Level01, (-1, 9) to Level10, the level after
        // maxLevel, and (12, 0) to Level13, the level after currentLevel.
        foreach (var (current, max, scene) in new[] { (0, 0, "Level01"), (-1, 9, "Level10"), (12, 0, "Level13") })
        {
            // Each target is registered as a plain floor; the player carries into it, so the next
            // round's PlayerState and pad position come from the same player.
            Engine.AddScene(scene, () => Scenes.Floor(-10, 10));
            PlayerState state = Get<PlayerState>();
            (state.currentLevel, state.maxLevel) = (current, max);
            // The pad is put at the player's current x.
            LoadSceneFromMenu button = Pad<LoadSceneFromMenu>("FromMenu", Player.transform.position.x);
            (button.timer, button.slider) = (18, Scenes.ButtonSlider(button));
            Run(2.4f);
            Assert.Equal(scene, Scene);
        }
    }

    [Fact]
    public void J14_SetLevelShowsThePercentAndSetsTheMixerInDecibels()
    {
        Load(() =>
        {
            SetVolume volume = Scenes.Make("Volume", 0, 0).AddComponent<SetVolume>();
            Scenes.Make("Percent", 0, 0, volume.transform).AddComponent<TextMeshProUGUI>();
            volume.mixer = new AudioMixer();
        });
        SetVolume volume = Get<SetVolume>("Volume");
        // 0.5 shows 50% and sets 20·log10(0.5) ≈ -6.02 dB.
        volume.SetLevel(0.5f);
        Assert.Equal("50%", Get<TextMeshProUGUI>("Percent").text);
        Assert.True(volume.mixer.GetFloat("MusicVolume", out float decibels));
        Assert.Equal(-6.02f, decibels, 2);
        // 0.0001 shows 0% and sets 20·log10(0.0001) = -80 dB.
        volume.SetLevel(0.0001f);
        Assert.Equal("0%", Get<TextMeshProUGUI>("Percent").text);
        volume.mixer.GetFloat("MusicVolume", out decibels);
        Assert.Equal(-80, decibels, 3);
    }

    [Fact]
    public void J15_EscapePausesAndResumesOnlyOutsideTheMenu()
    {
        LoadScene("Menu");
        // In the menu, Escape does not pause.
        Press(KeyCode.Escape);
        Assert.False(PauseMenu.isPaused);
        LoadScene("Level01");
        Press(KeyCode.Escape);
        // In a level it pauses: time scale 0, movement and combat off, the pause UI up and
        // ResumeButton selected.
        Assert.True(PauseMenu.isPaused);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Get<PlayerMovement>().enabled || Get<PlayerCombat>().enabled);
        Assert.NotNull(GameObject.Find("PauseMenuUI"));
        Assert.Equal("ResumeButton", Get<EventSystem>("EventSystem").currentSelectedGameObject.name);
        // A second of frames leaves the player where it was.
        Vector3 at = Player.transform.position;
        Run(1);
        Assert.Equal(at, Player.transform.position);
        // Escape again brings back the time scale, the controls and the hidden UI.
        Press(KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Get<PlayerMovement>().enabled && Get<PlayerCombat>().enabled);
        Assert.Null(GameObject.Find("PauseMenuUI"));
    }

    [Fact]
    public void J15_RestartReloadsTheLevelKeepingThePlayerAtFullHealth()
    {
        LoadScene("Menu");
        LoadScene("Level01");
        GameObject player = Player;
        // The damage and the destroyed Enemy are the state that Restart must undo.
        Get<PlayerHealth>().TakeDamage(40);
        Object.Destroy(GameObject.Find("Enemy"));
        Press(KeyCode.Escape);
        // 1.1 s after Restart, Level01 is back with its Enemy, the same player object is kept, and
        // health is 100.
        Get<PauseMenu>("PauseMenu").Restart();
        Run(1.1f);
        Assert.Equal("Level01", Scene);
        Assert.NotNull(GameObject.Find("Enemy"));
        Assert.Same(player, Player);
        Assert.Equal(100, Get<PlayerHealth>().currentHealth);
        // After the restart, a single Escape still pauses.
        PausesOnOneEscape();
    }

    static void PausesOnOneEscape()
    {
        Press(KeyCode.Escape);
        Assert.NotNull(GameObject.Find("PauseMenuUI"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void J15_LoadMenuSavesAndStartsAFreshMenuAndQuitGameSavesAndQuits()
    {
        LoadScene("Menu");
        LoadScene("Level01");
        GameObject player = Player;
        Inventory.instance.SetCoins(4);
        Press(KeyCode.Escape);
        // LoadMenu saves at once, recording currentLevel 1 for Level01.
        Get<PauseMenu>("PauseMenu").LoadMenu();
        Assert.Equal(1, SaveSystem.LoadPlayer().currentLevel);
        Run(1);
        Assert.Equal("Menu", Scene);
        // Assert.False relies on UnityEngine.Object's bool conversion, which is false for a
        // destroyed object, so the old player is gone.
        Assert.False(player);
        // The 4 coins outlast the trip to the menu.
        Assert.Equal(4, Inventory.instance.coinsCount);
        // Walking right for 25 frames and then jumping, from the new menu, leads to Level01 within
        // 4 s.
        Press(KeyCode.RightArrow, 25);
        Press(KeyCode.Space);
        Run(4);
        Assert.Equal("Level01", Scene);
        PausesOnOneEscape();
        Inventory.instance.SetCoins(6);
        // quitGame saves the 6 coins at once and requests the quit within 1.1 s.
        Get<PauseMenu>("PauseMenu").quitGame();
        Assert.Equal(6, SaveSystem.LoadPlayer().coins);
        Run(1.1f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J16_AnOpenDoorResetsHealthSavesAndLoadsItsSceneAfterTheFade()
    {
        LoadScene("Menu");
        LoadScene("Level01");
        OpenDoor door = Get<OpenDoor>("Door");
        Get<PlayerHealth>().TakeDamage(30);
        Place("Player", 30, 0.9f);
        // At x = 30 with the door still closed, nothing happens and health stays 70.
        Run(0.1f);
        Assert.Equal(70, Get<PlayerHealth>().currentHealth);
        Place("Player", 34, 0.9f);
        // Opening the door while the player is at x = 34 already swaps its sprite.
        door.open = true;
        Run(0.1f);
        Assert.Equal(door.nextSprite, door.spriteRenderer.sprite);
        Place("Player", 30, 0.9f);
        // Entering the open door restores health to 100, saves currentLevel 1, and loads Level02 a
        // second later.
        Run(0.1f);
        Assert.Equal(100, Get<PlayerHealth>().currentHealth);
        Assert.Equal(1, SaveSystem.LoadPlayer().currentLevel);
        Run(1);
        Assert.Equal("Level02", Scene);
    }

    [Fact]
    public void J16_LoadSpecificSceneResetsHealthSavesAndLoadsOnEntry()
    {
        Load(() =>
        {
            Scenes.Floor(-10, 10);
            GameObject exit = Scenes.Block("Exit", 3, 1, 1, 2, 0, true);
            LoadSpecificScene load = exit.AddComponent<LoadSpecificScene>();
            (load.sceneName, load.spriteRenderer, load.nextSprite) = ("Shop", Scenes.Art(exit), new Sprite());
        }, "Level04");
        Get<PlayerHealth>().TakeDamage(30);
        Place("Player", 3, 0.9f);
        // Entering the exit at x = 3 restores health, saves, swaps the exit's sprite, and loads
        // the Shop a second later.
        Run(0.1f);
        Assert.Equal(100, Get<PlayerHealth>().currentHealth);
        Assert.Equal(4, SaveSystem.LoadPlayer().currentLevel);
        Assert.Equal(Get<LoadSpecificScene>("Exit").nextSprite, Get<SpriteRenderer>("Exit").sprite);
        Run(1);
        Assert.Equal("Shop", Scene);
    }

    [Fact]
    public void J16_TouchingTheKeyEndsTheGameAndGoesBackToTheMenu()
    {
        Load(() =>
        {
            Scenes.Floor(-10, 10);
            GameObject key = Scenes.Block("Key", 3, 0.5f, 0.5f, 0.5f, 0);
            key.AddComponent<Rigidbody2D>();
            Scenes.Art(key);
            key.AddComponent<Key>();
        }, "Level04");
        GameObject player = Player;
        // Walking right for 15 frames reaches the key at x = 3: it becomes a trigger, its sprite
        // is hidden, and GameOver is set on FadeSystem.
        Press(KeyCode.RightArrow, 15);
        Assert.True(Get<Collider2D>("Key").isTrigger);
        Assert.False(Get<SpriteRenderer>("Key").enabled);
        Assert.True(Get<Animator>("FadeSystem").GetBool("GameOver"));
        // 3.2 s later the save holds currentLevel 4, the Menu is loaded, and a new player has
        // replaced the old one.
        Run(3.2f);
        Assert.Equal(4, SaveSystem.LoadPlayer().currentLevel);
        Assert.Equal("Menu", Scene);
        Assert.False(player);
        Assert.NotNull(Player);
    }

    [Fact]
    public void J17_ACheckpointMovesTheSpawnOnceAndTheDeathZoneSendsThePlayerThere()
    {
        OnFloor(() =>
        {
            // The spawn is at x = 0, the checkpoint at 3, and the death zone at 6.
            Scenes.Make("PlayerSpawn", 0, 1, tag: "PlayerSpawn");
            Scenes.Block("CheckPoint", 3, 1, 0.5f, 2, 0, true).AddComponent<CheckPoint>();
            Scenes.Block("DeathZone", 6, 1, 0.5f, 2, 0, true).AddComponent<DeathZone>();
        });
        // Walking right for 20 frames passes the checkpoint: the spawn moves to 3 and the
        // checkpoint's collider turns off.
        Press(KeyCode.RightArrow, 20);
        Assert.Equal(3, GameObject.Find("PlayerSpawn").transform.position.x);
        Assert.False(Get<BoxCollider2D>("CheckPoint").enabled);
        // 0.3 s more carries the player into the death zone, setting the Die and FadeIn triggers;
        // the velocity is zeroed before the checks.
        Run(0.3f);
        Get<Rigidbody2D>().velocity = Vector2.zero;
        Assert.True(Get<Animator>().GetTrigger("Die"));
        Assert.True(Get<Animator>("FadeSystem").GetTrigger("FadeIn"));
        Run(1);
        // A second later the player stands at the checkpoint's x = 3.
        Assert.Equal(3, Player.transform.position.x);
    }

    [Fact]
    public void J17_SpawnPlayerMakesAnInvinciblePlayerWhenNoneCameAndPlacesItAndTheCamera()
    {
        LoadScene("Menu");
        // The menu's player is destroyed, so Level07's spawn at (2, 3) has to make a new one.
        Object.Destroy(Player);
        Engine.AddScene("Level07", () =>
        {
            Scenes.Floor(-5, 5);
            Scenes.Spawn(2, 3).invinciblePlayer = true;
            Scenes.Block("CheckPoint", -3, 1, 0.5f, 2, 0, true).AddComponent<CheckPoint>();
        });
        LoadScene("Level07");
        // The new player is at x = 2 and invincible, and the camera is at (2, 4, -10).
        Assert.Equal(2, Player.transform.position.x);
        Assert.True(Get<PlayerHealth>().isInvincible);
        Assert.Equal(new Vector3(2, 4, -10), GameObject.Find("Main Camera").transform.position);
        Run(1);
        // Touching the checkpoint at x = -3 moves the spawn there and leaves the player where it
        // was placed.
        Place("Player", -3, 0.9f);
        Engine.Step();
        Assert.Equal(-3, GameObject.Find("PlayerSpawn").transform.position.x);
        Assert.Equal(new Vector3(-3, 0.9f), Player.transform.position);
    }

    [Fact]
    public void J18_TheCameraEasesToThePlayerAndPersistentObjectsLastUntilReset()
    {
        LoadScene("Menu");
        Transform camera = GameObject.Find("Main Camera").transform;
        Place("Player", -2, 0.9f);
        Run(0.1f);
        // After 0.1 s the camera is partway to x = -2, strictly between -1.9 and -0.1, so it eases
        // instead of jumping.
        Assert.InRange(camera.position.x, -1.9f, -0.1f);
        Run(2);
        // After 2 s more it is at -2, still at z = -10.
        Assert.Equal(-2, camera.position.x, 2);
        Assert.Equal(-10, camera.position.z, 2);
        // In Level02 the menu's Floor is gone, while HealthBar and the same camera remain.
        LoadScene("Level02");
        Assert.Null(GameObject.Find("Floor"));
        Assert.NotNull(GameObject.Find("HealthBar"));
        Assert.Same(camera, GameObject.Find("Main Camera").transform);
        // resetLevel on GameManager removes the player and the camera by the next frame.
        Get<DontDestroyOnLoadScene>("GameManager").resetLevel();
        Engine.Step();
        Assert.Null(GameObject.Find("Player"));
        Assert.Null(GameObject.Find("Main Camera"));
    }
}
