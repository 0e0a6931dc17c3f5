using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The engine host's part: the game's scenes built in code, in build order, with blank placeholder
/// art and sounds. Names, tags and layers are the ones the scripts look up.
/// </summary>
public static class Scenes
{
    public const int Ground = 8, PlayerLayer = 9, Ladder = 10, Wall = 11, HookSpot = 12, Jumper = 13, EnemyLayer = 14;

    public static readonly string[] Sounds =
    {
        "Jump", "Jump2", "Walk", "Block-succes", "Player-sword", "Shuriken", "DamageOnShield", "DamageTaken",
        "CoinCollect", "OpenChest", "Sword-slash", "Arrow", "Explode", "Mud-Jump", "Mud-Slash", "Mud-Spikes", "Mud-Enrage",
    };

    public static void Register()
    {
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Level01", Level01);
        Engine.AddScene("Level02", null);
        Engine.AddScene("Shop", Shop);
    }

    public static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>An object with a box of the given size, solid unless it is a trigger.</summary>
    public static GameObject Block(string name, float x, float y, float width, float height, int layer = Ground, bool trigger = false, Transform parent = null)
    {
        GameObject go = Make(name, x, y, parent, layer: layer);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return go;
    }

    public static SpriteRenderer Art(GameObject go)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite { name = go.name };
        return renderer;
    }

    static Slider Slider(Transform parent, string name, float max)
    {
        var slider = Make(name, 0, 1, parent).AddComponent<Slider>();
        slider.maxValue = max;
        return slider;
    }

    /// <summary>A health bar whose colour goes from red when empty to green when full.</summary>
    public static HealthBar Bar(string name, Transform parent = null)
    {
        HealthBar bar = Make(name, 0, 0, parent).AddComponent<HealthBar>();
        (bar.slider, bar.fill) = (bar.gameObject.AddComponent<Slider>(), bar.gameObject.AddComponent<Image>());
        bar.gradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.green, 1) } };
        return bar;
    }

    /// <summary>An Enemy-tagged body on the enemy layer with its health, hidden by its death clip's event.</summary>
    public static EnemyHealth Enemy(string name, float x, float y, Transform parent = null)
    {
        GameObject enemy = Block(name, x, y, 1, 1.5f, EnemyLayer, parent: parent);
        enemy.tag = "Enemy";
        enemy.AddComponent<Rigidbody2D>().isKinematic = true;
        Art(enemy);
        EnemyHealth health = enemy.AddComponent<EnemyHealth>();
        (health.animator, health.componentsToDisableOnDeath) = (enemy.AddComponent<Animator>(), new Behaviour[0]);
        health.animator.AddEvent("IsDead", "disableObjEvent", 0.5f);
        return health;
    }

    /// <summary>What every scene needs, kept across loads by the GameManager.</summary>
    public static void Common()
    {
        GameObject canvas = Make("Canvas", 0, 0);
        Bar("HealthBar", canvas.transform);
        ShieldBar shield = Make("ShieldBar", 0, 0, canvas.transform).AddComponent<ShieldBar>();
        shield.slider = Slider(shield.transform, "ShieldSlider", 50);
        shield.fill = shield.slider.gameObject.AddComponent<Image>();
        GameObject coinText = Make("CoinText", 0, 0, canvas.transform, "CoinText");
        coinText.AddComponent<Text>().text = "0";
        Inventory inventory = coinText.AddComponent<Inventory>();
        Make("Indicators", 0, 0, canvas.transform).AddComponent<Canvas>().enabled = false;

        GameObject player = Player(inventory);
        GameObject camera = Make("Main Camera", 0, 1, tag: "MainCamera");
        camera.AddComponent<Camera>();
        CameraFollow follow = camera.AddComponent<CameraFollow>();
        follow.timeOffset = 0.2f;
        follow.posOffset = new Vector3(0, 1, -10);
        GameObject fade = Make("FadeSystem", 0, 0, tag: "FadeSystem");
        fade.AddComponent<Animator>();

        AudioManager audio = Make("AudioManager", 0, 0).AddComponent<AudioManager>();
        audio.mixerGroup = new AudioMixerGroup();
        audio.sounds = System.Array.ConvertAll(Sounds, name => new Sound { name = name, clip = new AudioClip { name = name } });

        PauseMenu pause = Make("PauseMenu", 0, 0).AddComponent<PauseMenu>();
        pause.pauseMenuUI = Make("PauseMenuUI", 0, 0, pause.transform);
        Make("ResumeButton", 0, 0, pause.pauseMenuUI.transform).AddComponent<Button>();
        pause.pauseMenuUI.SetActive(false);
        GameObject events = Make("EventSystem", 0, 0);
        events.AddComponent<EventSystem>();

        GameObject manager = Make("GameManager", 0, 0);
        manager.AddComponent<DontDestroyOnLoadScene>().objects = new[] { manager, player, camera, canvas, fade, pause.gameObject, events };
    }

    /// <summary>The player rig: body, box, art, animator (its attack clip's hit event), rope, line, its centre, ground check and VFX.</summary>
    public static GameObject Player(Inventory inventory)
    {
        GameObject player = Make("Player", 0, 1, tag: "Player", layer: PlayerLayer);
        Transform center = Make("PlayerCenter", 0, 0, player.transform).transform;
        Transform groundCheck = Make("GroundCheck", 0, -0.9f, player.transform).transform;
        Animator vfx = Make("VFX", 0, 0, player.transform).AddComponent<Animator>();
        Rigidbody2D rb = player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.8f);
        SpriteRenderer sprite = Art(player);
        Animator animator = player.AddComponent<Animator>();
        animator.AddEvent("Attack", "didAttackHitEvent", 0.2f);
        DistanceJoint2D rope = player.AddComponent<DistanceJoint2D>();
        rope.enabled = false;
        LineRenderer line = player.AddComponent<LineRenderer>();
        line.enabled = false;

        GameObject shuriken = Engine.MakeAsset(Block("Shuriken", 0, 0, 0.4f, 0.4f, 0, true));
        Rigidbody2D shurikenBody = shuriken.AddComponent<Rigidbody2D>();
        shurikenBody.isKinematic = true;
        Art(shuriken);
        Shuriken star = shuriken.AddComponent<Shuriken>();
        star.maxDistanceFromPlayer = 12;
        star.damageOnHit = 50;

        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        (movement.horizontalSpeed, movement.verticalSpeed, movement.jumpForce, movement.jumperForce) = (20, 200, 8, 14);
        (movement.rb, movement.groundCheck, movement.playerCenter, movement.HookShotRangeRadius) = (rb, groundCheck, center, 6);
        (movement.groundLayer, movement.ladderLayer, movement.wallLayer) = (1 << Ground, 1 << Ladder, 1 << Wall);
        (movement.hookSpotLayer, movement.jumperLayer, movement.airJumpMax) = (1 << HookSpot, 1 << Jumper, 1);
        (movement.animator, movement.spriteRenderer, movement.rope, movement.line) = (animator, sprite, rope, line);

        PlayerCombat combat = player.AddComponent<PlayerCombat>();
        (combat.playerRb, combat.shuriken, combat.animator, combat.VFX) = (rb, shurikenBody, animator, vfx);
        (combat.playerCenter, combat.EnemyLayer) = (center, 1 << EnemyLayer);

        PlayerHealth health = player.AddComponent<PlayerHealth>();
        (health.graphics, health.anim) = (sprite, animator);
        PlayerState state = player.AddComponent<PlayerState>();
        (state.playerHealth, state.inventory, state.playerMovement) = (health, inventory, movement);
        return player;
    }

    /// <summary>A floor on the ground layer whose top is at y = 0, with a wall at each end.</summary>
    public static GameObject Floor(float fromX, float toX)
    {
        Block("Wall", fromX - 0.5f, 5, 1, 10, Wall).tag = "Wall";
        Block("Wall", toX + 0.5f, 5, 1, 10, Wall).tag = "Wall";
        return Block("Floor", (fromX + toX) / 2, -0.5f, toX - fromX, 1);
    }

    /// <summary>The level's PlayerSpawn, which makes the player from its prefab when none came along.</summary>
    public static SpawnPlayer Spawn(float x, float y)
    {
        SpawnPlayer spawn = Make("PlayerSpawn", x, y, tag: "PlayerSpawn").AddComponent<SpawnPlayer>();
        spawn.needPlayer = true;
        spawn.Prefab = Engine.MakeAsset(Player(Object.FindObjectOfType<Inventory>()));
        return spawn;
    }

    public static T Button<T>(string name, float x, Color label) where T : Component
    {
        GameObject button = Block(name, x, 1, 1.5f, 2, 0, true);
        Make("Label", 0, 1.5f, button.transform).AddComponent<TextMeshPro>().color = label;
        return button.AddComponent<T>();
    }

    public static Slider ButtonSlider(Component button)
    {
        Slider slider = Slider(button.transform, "Slider", 18);
        slider.gameObject.SetActive(false);
        return slider;
    }

    public static void Menu()
    {
        Common();
        Floor(-12, 12);
        MenuButtonShop shop = Button<MenuButtonShop>("Shop", -4, Color.white);
        shop.slider = ButtonSlider(shop);
        MenuButtonQuit quit = Button<MenuButtonQuit>("Quit", -8, Color.white);
        quit.slider = ButtonSlider(quit);
        MenuButtonPlay play = Button<MenuButtonPlay>("Play", 4, Color.white);
        play.slider = ButtonSlider(play);
        MenuButtonContinue next = Button<MenuButtonContinue>("Continue", 8, new Color(0.5f, 0.5f, 0.5f));
        next.slider = ButtonSlider(next);
    }

    public static void Level01()
    {
        Spawn(0, 1);
        Floor(-5, 45);
        foreach (float x in new[] { 3f, 4f, 5f })
            Block("Coin", x, 0.5f, 0.5f, 0.5f, 0, true).AddComponent<PickUpObject>();
        Block("Spikes", 10, 0.25f, 1, 0.5f, 0, true).AddComponent<Spikes>();

        EnemyHealth enemy = Enemy("Enemy", 18, 0.75f);
        EnemyPatrol patrol = enemy.gameObject.AddComponent<EnemyPatrol>();
        (patrol.speed, patrol.hitBox, patrol.graphics) = (2, enemy.GetComponent<BoxCollider2D>(), enemy.GetComponent<SpriteRenderer>());
        patrol.waypoints = new[] { Make("Waypoint", 16, 0.75f).transform, Make("Waypoint", 22, 0.75f).transform };
        enemy.componentsToDisableOnDeath = new Behaviour[] { patrol };

        GameObject door = Block("Door", 30, 1.5f, 1, 3, 0, true);
        OpenDoor open = door.AddComponent<OpenDoor>();
        (open.sceneName, open.spriteRenderer, open.nextSprite) = ("Level02", Art(door), new Sprite { name = "DoorOpen" });
        GameObject lever = Block("Lever", -4, -1, 1, 1, 0, true, door.transform);
        Levier levier = lever.AddComponent<Levier>();
        (levier.spriteRenderer, levier.nextSprite) = (Art(lever), new Sprite { name = "LeverDown" });
    }

    public static void Shop()
    {
        Spawn(0, 1);
        Floor(-5, 20);
        Chest<buyItem>(3, (c, r, s) => (c.spriteRenderer, c.nextSprite, c.cost) = (r, s, 5));
        Chest<BuyItemHeal>(6, (c, r, s) => (c.spriteRenderer, c.nextSprite, c.cost) = (r, s, 5));
        Chest<BuyItemJumpPotion>(9, (c, r, s) => (c.spriteRenderer, c.nextSprite, c.cost) = (r, s, 5));
        Chest<BuyItemShield>(12, (c, r, s) => (c.spriteRenderer, c.nextSprite, c.cost) = (r, s, 5));
        Chest<BuyItemSpeedPotion>(15, (c, r, s) => (c.spriteRenderer, c.nextSprite, c.cost) = (r, s, 5));
    }

    public static void Chest<T>(float x, System.Action<T, SpriteRenderer, Sprite> setUp) where T : Component
    {
        GameObject chest = Block(typeof(T).Name, x, 0.5f, 1, 1, 0, true);
        Make("Price", 0, 1, chest.transform).AddComponent<TextMeshPro>().text = "5";
        setUp(chest.AddComponent<T>(), Art(chest), new Sprite { name = "ChestOpen" });
    }
}
