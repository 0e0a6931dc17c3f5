/*
 * Drives the player through scripted key presses and timed runs, then checks the physics,
 * animator, audio and health state that result. Each test builds a scene with OnFloor, sometimes
 * adding props in its callback, then alternates Press and Run to advance frames before asserting.
 * Movement tests cover walking, jumps, air and wall jumps, jumper pads, hook spots and ladders.
 * They run for PlayerMovement and for two other controllers that take over once it is disabled.
 * Combat and health tests cover sword reach, block, cooldowns, shuriken flight, shield absorption,
 * invincibility, healing and respawn.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Looked up on every access, so assertions read the body's current velocity and gravity scale
    /// at that moment.
    /// </summary>
    static Rigidbody2D Body => Get<Rigidbody2D>();

    /// <summary>
    /// All spots share the name HookSpot, so tests tell the hooked one apart by the joint's anchor
    /// position rather than by name.
    /// </summary>
    static void Spot(float x, float y) => Scenes.Block("HookSpot", x, y, 0.3f, 0.3f, Scenes.HookSpot, true);

    [Fact]
    public void J1_ArrowsWalkWithTheirSoundAndSpaceJumpsAndLands()
    {
        OnFloor();
        // Holding right for 18 frames reaches a walk speed of 8. The animator's Speed parameter is
        // expected to equal that velocity, and flipX is set when moving right.
        Press(KeyCode.RightArrow, 18);
        Assert.Equal(8, Body.velocity.x, 3);
        Assert.True(Get<SpriteRenderer>().flipX);
        Assert.True(Get<Animator>().GetBool("Grounded"));
        Assert.Equal(8, Get<Animator>().GetFloat("Speed"), 3);
        // No walk sound after the first hold, but one more press makes it play, so the sound does
        // not start in the first frames of walking.
        Assert.False(Played("Walk"));
        Press(KeyCode.RightArrow);
        Assert.True(Played("Walk"));
        Press(KeyCode.Space);
        Assert.True(Played("Jump2"));
        // After 0.4 s the jump has lifted the player above y 2 and cleared Grounded. Two more
        // seconds bring it back down to the standing height of 0.9.
        Run(0.4f);
        Assert.True(Player.transform.position.y > 2);
        Assert.False(Get<Animator>().GetBool("Grounded"));
        Run(2);
        Assert.Equal(0.9f, Player.transform.position.y, 3);
    }

    [Fact]
    public void J1_AirJumpsStopAtTheMaxAndOneWallJumpLastsUntilLeavingTheWall()
    {
        OnFloor();
        // An air jump 0.3 s after the floor jump restores upward speed above 7.5. A third Space
        // 0.4 s later adds nothing, so the speed keeps falling below 5: the air-jump count is used
        // up.
        Press(KeyCode.Space);
        Run(0.3f);
        Press(KeyCode.Space);
        Assert.True(Body.velocity.y > 7.5f);
        Run(0.4f);
        Press(KeyCode.Space);
        Assert.True(Body.velocity.y < 5);

        // At x 9.6 against the wall the player gets one wall jump, and a second press without
        // leaving the wall gives no lift.
        Place("Player", 9.6f, 4);
        Run(0.1f);
        Press(KeyCode.Space);
        Assert.True(Body.velocity.y > 7.5f);
        Run(0.4f);
        Press(KeyCode.Space);
        Assert.True(Body.velocity.y < 5);
        // Moving away to x 5 re-arms the wall jump, which shows in canWallJump.
        Place("Player", 5, 4);
        Run(0.1f);
        Assert.True(Get<PlayerMovement>().canWallJump);
    }

    [Fact]
    public void J1_AJumperPadThrowsWithJumperForceAndPlaysItsTrigger()
    {
        // The pad gets its own Animator so the Jumper trigger it sets can be read afterwards.
        OnFloor(() => Scenes.Block("Jumper", 3, 0.25f, 2, 0.5f, Scenes.Jumper).AddComponent<Animator>());
        Place("Player", 3, 1.5f);
        Run(0.3f);
        Press(KeyCode.Space);
        // Above 13 exceeds the 7.5 seen for ordinary jumps, so the pad's own force was applied.
        Assert.True(Body.velocity.y > 13);
        Assert.True(GameObject.Find("Jumper").GetComponent<Animator>().GetTrigger("Jumper"));
    }

    [Fact]
    public void J2_RHooksTheNearestSpotAboveAndSpaceLetsGoWithAPush()
    {
        // Spot (1, 0.5) lies below the 0.9 standing height, and (-1, 3) is nearer than (3, 4), so
        // (-1, 3) is hooked. The rope line's far end is drawn to the same point.
        OnFloor(() => { Spot(1, 0.5f); Spot(3, 4); Spot(-1, 3); });
        Run(0.2f);
        Press(KeyCode.R);
        Assert.True(Get<DistanceJoint2D>().enabled);
        Assert.Equal(new Vector2(-1, 3), Get<DistanceJoint2D>().connectedAnchor);
        Assert.True(Get<LineRenderer>().enabled);
        Assert.Equal(new Vector3(-1, 3), Get<LineRenderer>().GetPosition(1));
        // From y 4.5 every spot is below the player, and R leaves the joint disabled.
        Place("Player", 0, 4.5f);
        Press(KeyCode.R);
        Assert.False(Get<DistanceJoint2D>().enabled);

        Place("Player", 0, 1.5f);
        Press(KeyCode.R);
        // The release push is checked against the velocity just before Space. The expected value
        // is before + 4 - 9.81 × 0.02: a push of 4, less one 0.02 s step of gravity, about 0.196.
        float before = Body.velocity.y;
        Press(KeyCode.Space);
        Assert.False(Get<DistanceJoint2D>().enabled);
        Assert.Equal(before + 4 - 9.81f * 0.02f, Body.velocity.y, 2);
    }

    [Fact]
    public void J2_NoSpotAboveLeavesTheRopeOff()
    {
        // The only spot is below the player, so R finds nothing to hook.
        OnFloor(() => Spot(1, 0.5f));
        Run(0.2f);
        Press(KeyCode.R);
        Assert.False(Get<DistanceJoint2D>().enabled);
    }

    [Fact]
    public void J3_UpOnALadderClimbsWithoutGravityAndOffItGravityReturns()
    {
        // A 1 by 6 ladder centred at (3, 3), with the player placed inside it at standing height.
        OnFloor(() => Scenes.Block("Ladder", 3, 3, 1, 6, Scenes.Ladder, true));
        Place("Player", 3, 0.9f);
        // While Up is held on the ladder, gravity scale is 0 and the climb speed is exactly 4.
        Press(KeyCode.UpArrow, 10);
        Assert.Equal(0, Body.gravityScale);
        Assert.Equal(4, Body.velocity.y, 3);
        Assert.True(Player.transform.position.y > 1.5f);
        // Off the ladder at x -3, gravity scale returns to 1 within 0.1 s.
        Place("Player", -3, 0.9f);
        Run(0.1f);
        Assert.Equal(1, Body.gravityScale);
    }

    [Fact]
    public void J4_TheOlderControllerJumpsAirJumpsHooksClimbsAndWalks()
    {
        OnFloor(() => { Spot(0, 3); Scenes.Block("Ladder", 5, 3, 1, 6, Scenes.Ladder, true); });
        PlayerMovement movement = Get<PlayerMovement>();
        // With PlayerMovement disabled, only the added older controller reacts to input. Its
        // references and layers are copied from PlayerMovement, and the speeds, jump force, one
        // air jump and a hook range of 6 are set here.
        movement.enabled = false;
        oldPlayerMovement old = Player.AddComponent<oldPlayerMovement>();
        (old.horizontalSpeed, old.verticalSpeed, old.jumpForce, old.airJumpMax) = (20, 200, 8, 1);
        (old.groundCheck, old.centerCheck, old.HookShotRangeRadius, old.rb) = (movement.groundCheck, movement.playerCenter, 6, Body);
        (old.groundLayer, old.ladderLayer, old.wallLayer, old.hookSpotLayer) = (movement.groundLayer, movement.ladderLayer, movement.wallLayer, movement.hookSpotLayer);
        (old.animator, old.spriteRenderer, old.rope, old.line) = (movement.animator, movement.spriteRenderer, movement.rope, movement.line);
        Run(0.2f);
        Press(KeyCode.R);
        Assert.True(old.rope.enabled);
        Place("Player", 0, 4.5f);
        Press(KeyCode.R);
        Assert.False(old.rope.enabled);
        // 1.2 s lets the player fall from y 4.5 and land before the next jump.
        Run(1.2f);
        Press(KeyCode.Space);
        Assert.True(Played("Jump2"));
        Run(0.3f);
        Press(KeyCode.Space);
        Assert.True(Body.velocity.y > 7.5f);
        Run(2);
        // Although horizontalSpeed is 20, the expected walk speed is 8, the same as
        // PlayerMovement's.
        Press(KeyCode.RightArrow, 10);
        Assert.Equal(8, Body.velocity.x, 3);
        // The ladder in this scene is centred at x 5.
        Place("Player", 5, 0.9f);
        Press(KeyCode.UpArrow, 5);
        Assert.Equal(0, Body.gravityScale);
        Assert.Equal(4, Body.velocity.y, 3);
    }

    [Fact]
    public void J5_TheMenuWalkerMovesJumpsOnceInTheAirAndClimbs()
    {
        OnFloor(() => Scenes.Block("Ladder", 5, 3, 1, 6, Scenes.Ladder, true));
        PlayerMovement movement = Get<PlayerMovement>();
        // Same pattern for the menu walker: PlayerMovement is off, fields are copied over, and
        // moveSpeed is 400 with jumpForce 12.
        movement.enabled = false;
        MovesPlayerMenu walker = Player.AddComponent<MovesPlayerMenu>();
        (walker.moveSpeed, walker.jumpForce, walker.groundCheck, walker.groundCheckRadius) = (400, 12, movement.groundCheck, 0.1f);
        (walker.collisionLayers, walker.ladder, walker.rb) = (movement.groundLayer, movement.ladderLayer, Body);
        (walker.animator, walker.spriteRenderer) = (movement.animator, movement.spriteRenderer);
        Run(0.2f);
        Press(KeyCode.LeftArrow, 10);
        // -8 is 400 × 0.02. Unlike PlayerMovement, this walker sets flipX when moving left.
        Assert.Equal(-8, Body.velocity.x, 1);
        Assert.True(walker.spriteRenderer.flipX);
        Press(KeyCode.Space);
        Run(0.2f);
        Assert.True(Player.transform.position.y > 2.9f);
        // The single air jump sets vertical speed to exactly jumpForce 12. A further press 0.2 s
        // later adds nothing, so the speed has decayed below 11.
        Press(KeyCode.Space);
        Assert.Equal(12, Body.velocity.y, 3);
        Run(0.2f);
        Press(KeyCode.Space);
        Assert.True(Body.velocity.y < 11);
        // Dropped at rest from y 6.9, the player settles back at 0.9 within 1.5 s.
        Place("Player", -5, 6.9f);
        Body.velocity = Vector2.zero;
        Run(1.5f);
        Assert.Equal(0.9f, Player.transform.position.y, 2);
        Place("Player", 5, 0.9f);
        Press(KeyCode.UpArrow, 10);
        // Climbing sets isClimbing and drops gravity scale to 0.
        Assert.True(walker.animator.GetBool("isClimbing"));
        Assert.Equal(0, Body.gravityScale);
        Assert.True(Player.transform.position.y > 1.5f);
    }

    [Fact]
    public void J6_JSwingsAndTheHitDamagesEnemiesAndBossesInRangeOnly()
    {
        OnFloor(() =>
        {
            Scenes.Enemy("Near", 1.5f, 0.75f);
            Scenes.Enemy("Far", 5, 0.75f);
            Scenes.Enemy("Untagged", -0.5f, 3).gameObject.tag = "Untagged";
            Boss(-1.5f, 1);
        });
        Press(KeyCode.J);
        Assert.True(Get<Animator>().GetTrigger("Attack"));
        Run(0.2f);
        // The hit and its sound land within 0.2 s of J. Near drops from 100 to 50 while Far and
        // the untagged enemy keep 100, so the tag as well as the range decides who is hit. The
        // boss ends at 450.
        Assert.True(Played("Player-sword"));
        Assert.Equal(50, Get<EnemyHealth>("Near").currentHealth);
        Assert.Equal(100, Get<EnemyHealth>("Far").currentHealth);
        Assert.Equal(100, Get<EnemyHealth>("Untagged").currentHealth);
        Assert.Equal(450, Get<BossHealth>("Boss").currentHealth);

        // A hit box parented to the player one unit ahead, carrying PlayerSwordHitBox, removes
        // Near within 0.1 s while Far survives.
        GameObject hitBox = Scenes.Block("SwordHitBox", 1, 0, 1, 1, 0, true, Player.transform);
        hitBox.AddComponent<PlayerSwordHitBox>();
        Run(0.1f);
        Assert.Null(GameObject.Find("Near"));
        Assert.NotNull(GameObject.Find("Far"));
    }

    [Fact]
    public void J6_J7_J8_SwordBlockAndShurikenWaitOutTheirCooldown()
    {
        OnFloor();
        Animator animator = Get<Animator>();
        // All three actions fire once. The triggers are then reset so that any new trigger can be
        // detected.
        Press(KeyCode.J);
        Press(KeyCode.K);
        Press(KeyCode.L);
        animator.ResetTrigger("Attack");
        animator.ResetTrigger("Block");
        // 0.5 s is still inside the cooldown, so the second J and K set no trigger.
        Run(0.5f);
        Press(KeyCode.J);
        Press(KeyCode.K);
        Press(KeyCode.L);
        Assert.False(animator.GetTrigger("Attack") || animator.GetTrigger("Block"));
        // By 1.2 s the first shuriken is gone, and by 1.7 s J and K work again, placing the
        // cooldown between 0.5 and 1.7 s.
        Run(0.7f);
        Assert.Null(GameObject.Find("Shuriken(Clone)"));
        Run(0.5f);
        Press(KeyCode.J);
        Press(KeyCode.K);
        Assert.True(animator.GetTrigger("Attack") && animator.GetTrigger("Block"));
    }

    [Fact]
    public void J7_KBlocksAndOnlyTheBlockStateTurnsDamageAway()
    {
        OnFloor();
        PlayerCombat combat = Get<PlayerCombat>();
        Press(KeyCode.K);
        Assert.True(Get<Animator>().GetTrigger("Block"));
        Assert.True(combat.VFX.GetTrigger("BlockEffect"));
        // The VFX animator is forced into its Block state because damage is turned away by that
        // state, not by the trigger. In Block, 30 damage is ignored and the success sound plays;
        // in Idle it lands, taking health from 100 to 70.
        combat.VFX.Play("Block");
        combat.takeDamageFromEnemy(30);
        Assert.Equal(100, Get<PlayerHealth>().currentHealth);
        Assert.True(Played("Block-succes"));
        combat.VFX.Play("Idle");
        combat.takeDamageFromEnemy(30);
        Assert.Equal(70, Get<PlayerHealth>().currentHealth);
    }

    [Fact]
    public void J8_LThrowsAShurikenTheWayThePlayerMovedThatHitsOrFliesOutOfRange()
    {
        OnFloor(() => { Scenes.Enemy("Enemy", 4, 0.75f); Boss(-4, 1); });
        Press(KeyCode.L);
        // With the player at rest, the shuriken flies right at 10 units per second.
        Assert.Equal(new Vector2(10, 0), GameObject.Find("Shuriken(Clone)").GetComponent<Rigidbody2D>().velocity);
        Assert.True(Played("Shuriken"));
        // Within 0.5 s it reaches the enemy at x 4, takes 50 of its 100 health and is destroyed.
        Run(0.5f);
        Assert.Equal(50, Get<EnemyHealth>("Enemy").currentHealth);
        Assert.Null(GameObject.Find("Shuriken(Clone)"));

        // A small leftward velocity sets the throw direction, and 0.6 s waits out the cooldown.
        // The throw then hits the boss at x -4.
        Body.velocity = new Vector2(-0.5f, 0);
        Run(0.6f);
        Press(KeyCode.L);
        Run(0.5f);
        Assert.Equal(450, Get<BossHealth>("Boss").currentHealth);
        Object.Destroy(GameObject.Find("Enemy"));
        Object.Destroy(GameObject.Find("Boss"));
        // With no targets, the shuriken still exists after 1 s and is gone by 1.4 s, so its range
        // runs out in between.
        Run(0.5f);
        Press(KeyCode.L);
        Run(1);
        Assert.NotNull(GameObject.Find("Shuriken(Clone)"));
        Run(0.4f);
        Assert.Null(GameObject.Find("Shuriken(Clone)"));
    }

    [Fact]
    public void J8_AShurikenIsGoneOnAWall()
    {
        OnFloor();
        // Thrown right with nothing in the way, it is gone within 1 s on reaching a wall.
        Press(KeyCode.L);
        Run(1);
        Assert.Null(GameObject.Find("Shuriken(Clone)"));
    }

    [Fact]
    public void J9_DamageGoesThroughTheShieldWithFlashingInvincibilityAndAPickupHeals()
    {
        OnFloor(() => Scenes.Block("Spikes", 2, 0.25f, 1, 0.5f, 0, true).AddComponent<Spikes>());
        PlayerHealth health = Get<PlayerHealth>();
        // The player walks into spikes at x 2. A shield of 30 makes the shield slider visible.
        health.Shield(30);
        Assert.True(GameObject.Find("ShieldSlider").activeSelf);
        Press(KeyCode.RightArrow, 8);
        // The spike hit takes the shield from 30 to 15 and leaves health at 100. It also starts
        // invincibility, with the sprite alpha at 0 while it flashes.
        Assert.Equal((100, 15), (health.currentHealth, health.currentShield));
        Assert.True(health.isInvincible);
        Assert.Equal(0, health.graphics.color.a);
        Assert.Equal(15, health.shieldBar.slider.value);
        // After 2.3 s invincibility has ended and alpha is back at 1.
        Run(2.3f);
        Assert.False(health.isInvincible);
        Assert.Equal(1, health.graphics.color.a);
        // 40 damage against a 15 shield spills 25 onto health, 100 - 25 = 75. The empty shield's
        // slider is removed, and at 75 of 100 the bar is coloured halfway from yellow to green.
        health.TakeDamage(40);
        Assert.Equal((75, 0), (health.currentHealth, health.currentShield));
        Assert.Null(GameObject.Find("ShieldSlider"));
        Assert.Equal(75, health.healthBar.slider.value);
        Assert.Equal(Color.Lerp(Color.yellow, Color.green, 0.5f), health.healthBar.fill.color);
        // The heal pickup is consumed within 0.1 s and adds 20, taking health from 75 to 95.
        Scenes.Block("Heal", 9, 0.5f, 0.5f, 0.5f, 0, true).AddComponent<HealPlayer>();
        Run(0.1f);
        Assert.Null(GameObject.Find("Heal"));
        Assert.Equal(95, health.currentHealth);
    }

    [Fact]
    public void J9_ShieldTakesLessThanItselfSpillsTheRestAndHealAndShieldClamp()
    {
        OnFloor();
        PlayerHealth health = Get<PlayerHealth>();
        // 40 + 20 is capped at 50.
        health.Shield(40);
        health.Shield(20);
        Assert.Equal(50, health.currentShield);
        // The second hit of 20 lands during the invincibility the first one started, so only 20 is
        // taken: 50 - 20 = 30. Before each later hit, isInvincible is cleared by hand.
        health.TakeDamage(20);
        health.TakeDamage(20);
        Assert.Equal((100, 30), (health.currentHealth, health.currentShield));
        health.isInvincible = false;
        // Damage of 30, equal to the shield, empties it with nothing reaching health. The next 25
        // goes straight to health.
        health.TakeDamage(30);
        Assert.Equal((100, 0), (health.currentHealth, health.currentShield));
        Assert.True(Played("DamageTaken"));
        health.isInvincible = false;
        health.TakeDamage(25);
        Assert.Equal(75, health.currentHealth);
        // 75 + 10 + 20 would be 105, but health is capped at 100.
        health.Heal(10);
        health.Heal(20);
        Assert.Equal(100, health.currentHealth);
    }

    [Fact]
    public void J9_AtZeroHealthThePlayerDiesAndRespawnsFullAtPlayerSpawn()
    {
        OnFloor(() => Scenes.Make("PlayerSpawn", -3, 2));
        PlayerHealth health = Get<PlayerHealth>();
        // Full damage triggers the Die animation and the fade. Health is still 0 at 0.9 s, and by
        // 1.1 s it is refilled to 100 at PlayerSpawn's x of -3.
        health.TakeDamage(100);
        Assert.True(health.anim.GetTrigger("Die"));
        Assert.True(Get<Animator>("FadeSystem").GetTrigger("FadeIn"));
        Run(0.9f);
        Assert.Equal(0, health.currentHealth);
        Run(0.2f);
        Assert.Equal(100, health.currentHealth);
        Assert.Equal(-3, Player.transform.position.x, 3);
    }
}
