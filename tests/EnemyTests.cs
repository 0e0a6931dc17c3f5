/*
 * Drives the enemy, boss-health and audio scripts through frames of the stub engine and checks
 * what they leave behind: animator triggers and bools, sprite flips, positions, played sounds and
 * the player's health. Each test builds a scene, by loading levels or inside OnFloor, wires its
 * enemy through the factory methods below, then advances time with Run or Engine.Step before
 * asserting. The factories set ranges and layer masks by tuple assignment and attach an Animator,
 * a sprite and, where something moves or is spawned, a Rigidbody2D and a prefab made with
 * Engine.MakeAsset. Hits are fired directly with SendMessage, as an animation event would.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// A layer index n becomes the single bit 1 &lt;&lt; n, the form the stub's Physics2D.Circle
    /// tests with layerMask &amp; (1 &lt;&lt; layer); layer 3, for one, gives 8.
    /// </summary>
    const int PlayerMask = 1 << Scenes.PlayerLayer, WallMask = 1 << Scenes.Wall;

    static GameObject Body(string name, float x) => Scenes.Block(name, x, 0.75f, 1, 1.5f, Scenes.EnemyLayer);
    /// <summary>
    /// A property, so every read looks the PlayerHealth up again rather than keeping a reference.
    /// </summary>
    static PlayerHealth Health => Get<PlayerHealth>();

    /// <summary>
    /// sightRange 8 is the figure J27 tests against: a player at -4, 10 away from x 6, must leave
    /// it idle, one at 0, 6 away, must start its run.
    /// </summary>
    static Gobelin Goblin(float x)
    {
        GameObject body = Body("Gobelin", x);
        Gobelin gobelin = body.AddComponent<Gobelin>();
        (gobelin.sightRange, gobelin.distanceNeeded, gobelin.attackRange, gobelin.playerLayer, gobelin.wallLayer) = (8, 1.5f, 2, PlayerMask, WallMask);
        (gobelin.anim, gobelin.spriteRenderer, gobelin.rb) = (body.AddComponent<Animator>(), Scenes.Art(body), body.AddComponent<Rigidbody2D>());
        return gobelin;
    }

    static Kamikaze Bomber(float x)
    {
        GameObject body = Body("Kamikaze", x);
        Kamikaze kamikaze = body.AddComponent<Kamikaze>();
        (kamikaze.sightRange, kamikaze.explosionRange, kamikaze.explosionHitBox, kamikaze.playerLayer, kamikaze.wallLayer) = (8, 1.5f, 2, PlayerMask, WallMask);
        (kamikaze.anim, kamikaze.sprite) = (body.AddComponent<Animator>(), Scenes.Art(body));
        // The explosion effect is a separate child Animator, so J29 can check its Explosion
        // trigger apart from the body's animator.
        kamikaze.VFX = Scenes.Make("Explosion", 0, 0, body.transform).AddComponent<Animator>();
        return kamikaze;
    }

    static Archer Bowman(float x)
    {
        GameObject body = Body("Archer", x);
        Archer archer = body.AddComponent<Archer>();
        (archer.securityRange, archer.wallRange, archer.attackRange, archer.arrowSpeed, archer.playerLayer, archer.wallLayer) = (3, 1, 8, 10, PlayerMask, WallMask);
        (archer.anim, archer.spriteRenderer, archer.firePosition) = (body.AddComponent<Animator>(), Scenes.Art(body), Scenes.Make("Bow", 0, 0.3f, body.transform).transform);
        // The arrow prefab's body is kinematic, so in the stub's Physics2D.Step a fired clone
        // skips gravity and moves by its velocity alone.
        GameObject arrow = Engine.MakeAsset(Scenes.Block("Arrow", 0, 0, 0.5f, 0.2f, 0, true));
        arrow.AddComponent<Arrow>();
        archer.arrow = arrow.AddComponent<Rigidbody2D>();
        archer.arrow.isKinematic = true;
        return archer;
    }

    static MudMonster Mud()
    {
        BossHealth health = Boss(4, 1);
        MudMonster mud = health.gameObject.AddComponent<MudMonster>();
        (mud.slashRange, mud.exploRange, mud.sightRange, mud.timeToWaitAfterJump, mud.playerLayer) = (2, 3, 8, 1, PlayerMask);
        (mud.center, mud.anim, mud.spriteRenderer) = (Scenes.Make("Center", 0, 0, mud.transform).transform, health.animator, Scenes.Art(mud.gameObject));
        mud.rb = mud.gameObject.AddComponent<Rigidbody2D>();
        GameObject key = Engine.MakeAsset(Scenes.Block("Key", 0, 0, 0.5f, 0.5f, 0));
        key.AddComponent<Key>();
        Scenes.Art(key);
        // The key's body is not kinematic, so a dropped clone falls under the stub's gravity; J30
        // checks its upward speed right after one step.
        mud.key = key.AddComponent<Rigidbody2D>();
        return mud;
    }

    [Fact]
    public void J26_EnemyPatrolLoopsFacingItsWayAndOnContactHurtsTurnsAndDropsItsHitBox()
    {
        LoadScene("Menu");
        LoadScene("Level01");
        SpriteRenderer look = Get<SpriteRenderer>("Enemy");
        // After 1.2 s of patrol the sprite is not flipped, which is its facing on the first leg.
        Run(1.2f);
        Assert.False(look.flipX);
        Place("Player", 20, 0.9f);
        Run(1.5f);
        // 100 less 15 from the contact; the enemy has turned and switched off its hit box, which
        // must be on again one second later.
        Assert.Equal(85, Health.currentHealth);
        Assert.True(look.flipX);
        Assert.False(Get<EnemyPatrol>("Enemy").hitBox.enabled);
        Run(1);
        Assert.True(Get<EnemyPatrol>("Enemy").hitBox.enabled);
    }

    [Fact]
    public void J26_TheSnakeHurtsByContactLetsThePlayerThroughAndDiesWhenStompedOnItsWeakSpot()
    {
        OnFloor(() =>
        {
            EnemyHealth snake = Scenes.Enemy("Snake", 2.5f, 0.3f, Scenes.Make("Nest", 0, 0).transform);
            snake.GetComponent<BoxCollider2D>().size = new Vector2(1, 0.6f);
            SnakePatrol patrol = snake.gameObject.AddComponent<SnakePatrol>();
            (patrol.speed, patrol.hitBox, patrol.graphics) = (2, snake.GetComponent<Collider2D>(), snake.GetComponent<SpriteRenderer>());
            patrol.waypoints = new[] { Scenes.Make("W0", -3, 0.3f).transform, Scenes.Make("W1", 6, 0.3f).transform };
            // The weak spot is a child block carrying a WeakSpot script, so it moves with the
            // snake.
            patrol.weakSpot = Scenes.Block("WeakSpot", 0, 0.4f, 0.6f, 0.2f, 0, parent: snake.transform).GetComponent<BoxCollider2D>();
            patrol.weakSpot.gameObject.AddComponent<WeakSpot>();
            // Listing the patrol here is what lets the test see the death through
            // SnakePatrol.enabled turning false.
            snake.componentsToDisableOnDeath = new Behaviour[] { patrol };
        });
        Run(1);
        Assert.Equal(85, Health.currentHealth);
        // One second in, the contact has cost 15 and the hit box is a trigger, letting the player
        // through; by 2.2 s it must be solid again.
        Assert.True(Get<SnakePatrol>("Snake").hitBox.isTrigger);
        Run(1.2f);
        Assert.False(Get<SnakePatrol>("Snake").hitBox.isTrigger);
        // Dropping the player from 1.8 just beside the snake's centre is the stomp that must set
        // IsDead within 0.3 s.
        Place("Player", X("Snake") + 0.5f, 1.8f);
        Run(0.3f);
        Assert.True(Get<Animator>("Snake").GetBool("IsDead"));
        Assert.False(Get<SnakePatrol>("Snake").enabled);
    }

    [Fact]
    public void J26_EnemyHealthHurtsOrFlashesAndDiesByIsDeadOrByAFadeThatRemovesItsParent()
    {
        OnFloor(() =>
        {
            Scenes.Enemy("Animated", 5, 0.75f);
            // hasDeathAnim false picks the fade death, which must remove the Holder parent and not
            // only the enemy.
            Scenes.Enemy("Faded", -5, 0.75f, Scenes.Make("Holder", 0, 0).transform).hasDeathAnim = false;
        });
        EnemyHealth animated = Get<EnemyHealth>("Animated"), faded = Get<EnemyHealth>("Faded");
        animated.componentsToDisableOnDeath = new Behaviour[] { animated.animator };
        // The first 50 only sets Hurt; the second 50 sets IsDead and disables the animator listed
        // above.
        animated.TakeDamage(50);
        Assert.True(animated.animator.GetTrigger("Hurt"));
        animated.TakeDamage(50);
        Assert.True(animated.animator.GetBool("IsDead"));
        Assert.False(animated.animator.enabled);
        faded.TakeDamage(30);
        // A 30 hit on the fading enemy flashes its sprite: alpha drops to 0 and is back to 1
        // within 0.3 s.
        Assert.Equal(0, Get<SpriteRenderer>("Faded").color.a);
        Run(0.3f);
        Assert.Equal(1, Get<SpriteRenderer>("Faded").color.a);
        // 30 + 70 is lethal; the parent is still there at once and gone within 2 s.
        faded.TakeDamage(70);
        Assert.NotNull(GameObject.Find("Holder"));
        Run(2);
        Assert.Null(GameObject.Find("Holder"));
    }

    [Fact]
    public void J27_TheGobelinWaitsRunsAtThePlayerInItsRunStateAttacksAndItsHitsHurt()
    {
        OnFloor(() => { Goblin(6); Scenes.Block("HitBox", -6, 1, 1, 1, 0, true).AddComponent<GobelinHitBox>(); });
        Animator anim = Get<Animator>("Gobelin");
        Place("Player", -4, 0.9f);
        // Player at -4 is 10 from the gobelin at 6, beyond sightRange 8, so only Idle is set.
        Run(0.1f);
        Assert.True(anim.GetTrigger("Idle"));
        Place("Player", 0, 0.9f);
        // At 6 away Run is set but the gobelin still stands at x 6 to 3 decimals; it moves only
        // once the test plays its GobelinRun state.
        Run(0.5f);
        Assert.True(anim.GetTrigger("Run"));
        Assert.Equal(6, X("Gobelin"), 3);
        anim.Play("GobelinRun");
        Run(1.5f);
        Assert.True(Get<SpriteRenderer>("Gobelin").flipX);
        // Chasing leftwards flips the sprite and it stops 1.5 to 2.5 from the player at 0, around
        // attackRange 2, then sets Attack1.
        Assert.InRange(X("Gobelin"), 1.5f, 2.5f);
        Assert.True(anim.GetTrigger("Attack1"));
        // The attack event deals 20 (100 to 80); with invincibility cleared, the GobelinHitBox
        // block at -6, where the player then stands, must deal 20 more.
        GameObject.Find("Gobelin").SendMessage("didAttackHit");
        Assert.Equal(80, Health.currentHealth);
        Health.isInvincible = false;
        Place("Player", -6, 0.9f);
        Run(0.1f);
        Assert.Equal(60, Health.currentHealth);
    }

    [Fact]
    public void J27_J29_AWallBetweenHidesThePlayerFromTheGobelinAndTheKamikaze()
    {
        // The pillars are on Scenes.Wall, the layer in WallMask, at x 3 and -3 between the enemies
        // at 6 and -6; half a second later neither may have started running.
        OnFloor(() => { Goblin(6); Bomber(-6); Scenes.Block("Pillar", 3, 1, 0.5f, 2, Scenes.Wall); Scenes.Block("Pillar", -3, 1, 0.5f, 2, Scenes.Wall); });
        Run(0.5f);
        Assert.True(Get<Animator>("Gobelin").GetTrigger("Idle"));
        Assert.False(Get<Animator>("Gobelin").GetTrigger("Run"));
        Assert.True(Get<Animator>("Kamikaze").GetTrigger("None"));
        Assert.False(Get<Animator>("Kamikaze").GetTrigger("Run"));
    }

    [Fact]
    public void J28_TheArcherIdlesOutOfRangeShootsOncePerIntervalAndItsArrowHurts()
    {
        OnFloor(() => Bowman(6));
        Animator anim = Get<Animator>("Archer");
        Place("Player", -5, 0.9f);
        // Player at -5 is 11 from the archer at 6, past attackRange 8, so it idles.
        Run(1.1f);
        Assert.True(anim.GetTrigger("Idle"));
        anim.ResetTrigger("Attack");
        Place("Player", 0, 0.9f);
        // At 6 away it attacks within 0.1 s, facing left.
        Run(0.1f);
        Assert.True(anim.GetTrigger("Attack"));
        Assert.True(Get<SpriteRenderer>("Archer").flipX);
        anim.ResetTrigger("Attack");
        // No new Attack by 0.9 s after the first but one by 1.2 s pins the shot interval to
        // roughly 0.8 to 1.2 s.
        Run(0.8f);
        Assert.False(anim.GetTrigger("Attack"));
        Run(0.3f);
        Assert.True(anim.GetTrigger("Attack"));
        GameObject.Find("Archer").SendMessage("FireArrow");
        Assert.True(Played("Arrow"));
        // The clone flies at arrowSpeed 10 to the left; 0.6 s covers the 6 units from x 6 to the
        // player at 0, so it hits for 20 and is gone.
        Assert.Equal(new Vector2(-10, 0), Get<Rigidbody2D>("Arrow(Clone)").velocity);
        Run(0.6f);
        Assert.Equal(80, Health.currentHealth);
        Assert.Null(GameObject.Find("Arrow(Clone)"));
    }

    [Fact]
    public void J28_TheArcherRunsFromAPlayerTooCloseUnlessAgainstAWallAndAWallBlocksItsShot()
    {
        OnFloor(() => Bowman(6));
        Animator anim = Get<Animator>("Archer");
        Place("Player", 4, 0.9f);
        anim.ResetTrigger("Attack");
        anim.Play("Archer_Run");
        // Player at 4 is 2 away, inside securityRange 3, so the archer runs instead of shooting
        // and ends past x 7, away from the player.
        Run(0.4f);
        Assert.True(anim.GetTrigger("Run"));
        Assert.False(anim.GetTrigger("Attack"));
        Assert.True(X("Archer") > 7);
        // At 9.3 with the player 1.8 away it is still inside securityRange 3, yet the test expects
        // it to attack.
        Place("Archer", 9.3f, 0.75f);
        Place("Player", 7.5f, 0.9f);
        Run(0.7f);
        Assert.True(anim.GetTrigger("Attack"));
        // A pillar on the Wall layer, tagged Wall, stands between archer at 6 and player at 0: the
        // archer must idle without shooting, and a forced shot must be stopped, leaving health at
        // 100.
        Scenes.Block("Pillar", 3, 1, 0.5f, 2, Scenes.Wall).tag = "Wall";
        Place("Archer", 6, 0.75f);
        Place("Player", 0, 0.9f);
        anim.ResetTrigger("Attack");
        Run(1.1f);
        Assert.False(anim.GetTrigger("Attack"));
        Assert.True(anim.GetTrigger("Idle"));
        GameObject.Find("Archer").SendMessage("FireArrow");
        Run(0.5f);
        Assert.Null(GameObject.Find("Arrow(Clone)"));
        Assert.Equal(100, Health.currentHealth);
    }

    [Fact]
    public void J29_TheKamikazeRunsAtThePlayerAndExplodesOnceHurtingWithinItsHitBox()
    {
        OnFloor(() => Bomber(6));
        Kamikaze kamikaze = Get<Kamikaze>("Kamikaze");
        Run(0.1f);
        Assert.True(kamikaze.anim.GetTrigger("Run"));
        kamikaze.anim.Play("Run");
        // The run ends in Stop with the Explode sound; afterwards the body must not move and Stop
        // must not come again, so it explodes only once.
        Run(1.5f);
        Assert.True(kamikaze.anim.GetTrigger("Stop"));
        Assert.True(Played("Explode"));
        kamikaze.anim.ResetTrigger("Stop");
        float x = X("Kamikaze");
        Run(0.5f);
        Assert.Equal(x, X("Kamikaze"));
        Assert.True(kamikaze.VFX.GetTrigger("Explosion"));
        Assert.False(kamikaze.anim.GetTrigger("Stop"));
        GameObject.Find("Kamikaze").SendMessage("DidExplosionHit");
        // The explosion event takes 80, leaving 20, and the kamikaze is gone within 2 s.
        Assert.Equal(20, Health.currentHealth);
        Run(2);
        Assert.Null(GameObject.Find("Kamikaze"));
    }

    [Fact]
    public void J30_TheMudMonsterIdlesMovesAndSlashesWithACooldownAndItsHitsHurt()
    {
        OnFloor(() => Mud());
        Animator anim = Get<Animator>("Boss");
        Place("Player", -6, 0.9f);
        // With the player far left at -6 the boss only idles.
        Run(0.6f);
        Assert.True(anim.GetTrigger("Idle"));
        anim.ResetTrigger("Move");
        Place("Player", 0, 0.9f);
        Run(0.6f);
        Assert.True(anim.GetTrigger("Move"));
        anim.Play("Move");
        // Once its Move state plays, the boss walks left below x 3.9 with flipX false.
        Run(0.3f);
        Assert.True(X("Boss") < 3.9f);
        Assert.False(Get<SpriteRenderer>("Boss").flipX);
        // 1.5 to the boss's left is inside slashRange 2, so the next step sets Slash.
        Place("Player", X("Boss") - 1.5f, 0.9f);
        Engine.Step();
        Assert.True(anim.GetTrigger("Slash"));
        int slashes = 0;
        // Each read comes before that iteration's step, so the 40 reads cover the state left by
        // the step above and by the next 39 steps; 1 to 3 slashes in that window is the cooldown
        // check.
        for (int frame = 0; frame < 40; frame++, Engine.Step())
            slashes += anim.GetTrigger("Slash") ? 1 : 0;
        Assert.InRange(slashes, 1, 3);
        // Slash events deal 20 (100 to 80) and, with invincibility cleared, explosion events 30
        // (80 to 50).
        GameObject.Find("Boss").SendMessage("didSlashHit");
        Assert.Equal(80, Health.currentHealth);
        Health.isInvincible = false;
        GameObject.Find("Boss").SendMessage("didExploHit");
        Assert.Equal(50, Health.currentHealth);
        Assert.True(Played("Mud-Slash") && Played("Mud-Spikes"));
    }

    [Fact]
    public void J30_JumpHopsAwayTheJumpStateCachesItsReferencesAndDeathDropsTheKey()
    {
        OnFloor(() => Mud());
        MudMonster mud = Get<MudMonster>("Boss");
        var jump = new MudMonster_Jump();
        // Playing the Jump state makes the behaviour cache, in private fields read here by
        // reflection, the boss's Rigidbody2D and the position of the player's first child.
        mud.anim.AddBehaviour("Jump", jump);
        mud.anim.Play("Jump");
        Assert.Same(mud.rb, typeof(MudMonster_Jump).GetField("rb", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(jump));
        Assert.Equal((Vector2)Player.transform.GetChild(0).position, typeof(MudMonster_Jump).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(jump));
        mud.gameObject.SendMessage("Jump");
        // The jump event sets velocity (4, 3) and clears canMove; canMove is back after a further
        // second, matching timeToWaitAfterJump 1.
        Assert.Equal(new Vector2(4, 3), mud.rb.velocity);
        Assert.False(mud.anim.GetBool("canMove"));
        Run(0.1f);
        Assert.True(mud.spriteRenderer.flipX);
        Run(1);
        Assert.True(mud.anim.GetBool("canMove"));
        // After DieEvent and one step the boss is gone and a key clone moves upward faster than
        // 2.5.
        mud.gameObject.SendMessage("DieEvent");
        Engine.Step();
        Assert.Null(GameObject.Find("Boss"));
        Assert.True(GameObject.Find("Key(Clone)").GetComponent<Rigidbody2D>().velocity.y > 2.5f);
    }

    [Fact]
    public void J30_BossHealthFillsItsBarEnragesOnceAtHalfIgnoringHitsWhileInvincibleAndDiesAtZero()
    {
        OnFloor(() => Boss(4, 1));
        BossHealth boss = Get<BossHealth>("Boss");
        HealthBar bar = Get<HealthBar>("BossHealthBar");
        // The bar starts full at 500 of 500.
        Assert.Equal((500, 500), (bar.slider.maxValue, bar.slider.value));
        boss.TakeDamage(200);
        Assert.Equal(300, bar.slider.value);
        Assert.True(boss.animator.GetTrigger("Hurt"));
        Assert.False(boss.isEnraged);
        // 200 left 300 with Hurt but no rage; 60 more leaves 240, under half of 500, which enrages
        // and makes it invincible, so the next 100 changes nothing.
        boss.TakeDamage(60);
        Assert.True(boss.isEnraged && boss.isInvincible && boss.animator.GetBool("isEnraged") && boss.animator.GetTrigger("Enrage"));
        boss.TakeDamage(100);
        Assert.Equal(240, boss.currentHealth);
        // After 2.1 s invincibility has ended, and 240 more kills it without a second Enrage.
        Run(2.1f);
        boss.animator.ResetTrigger("Enrage");
        boss.TakeDamage(240);
        Assert.True(boss.animator.GetBool("isDead"));
        Assert.False(boss.animator.GetTrigger("Enrage") || boss.isInvincible);
    }

    [Fact]
    public void J31_EachSoundPlaysOnItsOwnSourceAroundItsBaseAndTheFirstManagerIsKept()
    {
        OnFloor();
        AudioManager audio = AudioManager.instance;
        // Every Sound in Scenes.Sounds gets its own AudioSource on the manager.
        Assert.Equal(Scenes.Sounds.Length, audio.gameObject.GetComponents<AudioSource>().Length);
        audio.Play("Jump");
        AudioSource source = System.Array.Find(audio.sounds, s => s.name == "Jump").source;
        Assert.True(source.isPlaying);
        // The Jump source plays at volume 0.75 and pitch 1, each within 5 %.
        Assert.InRange(source.volume, 0.75f * 0.95f, 0.75f * 1.05f);
        Assert.InRange(source.pitch, 0.95f, 1.05f);
        audio.Play("Nope");
        Assert.Contains("Sound: Nope not found!", Log.ToString());
        // The second manager is added while inactive, so its empty sounds array is set before it
        // is switched on; loading Level02 must destroy it and keep the first instance alive.
        GameObject second = Scenes.Make("AudioManager2", 0, 0);
        second.SetActive(false);
        second.AddComponent<AudioManager>().sounds = new Sound[0];
        second.SetActive(true);
        LoadScene("Level02");
        Assert.False(second);
        Assert.Same(audio, AudioManager.instance);
        Assert.True(audio);
    }
}
