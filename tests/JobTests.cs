using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

// One test a job of the scripts.
public class JobTests : World
{
    [Fact]
    public void MenuStartLoadsTheLevelAndQuitQuits()
    {
        // Scene 1's builder is Build.Level; the SceneManager stub only records LoadScene(1), so
        // the level appears at the end of a frame inside the next Run, not during StartGame.
        Host.Scenes[1] = Build.Level;
        GameManager menu = Build.Game(null);
        Run(0.1f);

        menu.StartGame();
        Run(0.1f);
        // After the load the menu's GameManager is expected to be gone, and a Player-tagged object
        // from the level is expected to exist.
        Assert.True(menu == null);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));

        // EndGame is expected to quit at once, with no frame run after it.
        GameManager.Instance.EndGame();
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void StickTurnsThePlayerAndMovesItInWorldAxes()
    {
        PlayerMovement movement = Build.Player(Vector3.zero).GetComponent<PlayerMovement>();

        // A stick pushed fully right: the performed context carries (1, 0), which
        // ReadValue<Vector2> hands back.
        movement.OnMove(new InputAction.CallbackContext(true, new Vector2(1, 0)));
        Run(1f / 60);
        // One 1/60 s frame is expected to turn the yaw 18 degrees, a fifth of the way to 90. The
        // other 59 frames finish the turn and, over the full second, carry the player to x = 5 (5
        // units a second) with z unchanged.
        Assert.Equal(18, movement.transform.eulerAngles.y, 1);
        Run(59f / 60);
        Assert.Equal(5, movement.transform.position.x, 2);
        Assert.Equal(0, movement.transform.position.z, 2);
        Assert.Equal(90, movement.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void CameraFollowsItsTargetAndShakesOnceBackToWhereItBegan()
    {
        var target = new GameObject("Target");
        CameraController cam = Build.Camera(target.transform);
        // The target moves after the camera is built, so the first frame must ease toward it
        // rather than jump: x stays between 0.01 and 9 of the 10.
        target.transform.position = new Vector3(10, 0, 0);
        Run(1f / 60);
        Assert.InRange(cam.transform.position.x, 0.01f, 9);
        // Three more seconds settle the camera within 0.001 of target plus offset. That point is
        // the rest position the shake has to return to.
        Run(3);
        Vector3 start = cam.transform.position;
        Assert.True(Vector3.Distance(start, target.transform.position + cam.offset) < 0.001f);

        // Without a target, following no longer moves the camera, so any offset seen next comes
        // from the shake alone.
        cam.camTarget = null;
        // With a single key, Evaluate gives 0.3 at every time: FindIndex returns 0 or -1, and both
        // paths end on that one key's value. The test expects the shake to stay within 0.3 of
        // start.
        cam.curve = new AnimationCurve(new Keyframe(0, 0.3f));
        cam.startShake = true;
        Run(0.1f);
        Assert.InRange(Vector3.Distance(start, cam.transform.position), 0.0001f, 0.3f);
        // By 0.3 s the shake must be over and the camera exactly back on start, not merely near
        // it.
        Run(0.2f);
        Assert.True(start == cam.transform.position);
    }

    [Fact]
    public void PickUpTakesTheWeaponInViewIntoTheSlotAndShowsItsUI()
    {
        // The pickup is built at (0, 0.5, 2) with radius 0.5, straight ahead of this player on z
        // and at the same height, so it is the weapon in view.
        PlayerCombat combat = Build.Player(new Vector3(0, 0.5f, 0)).GetComponent<PlayerCombat>();
        Weapon sword = Build.Weapon("Sword", WeaponType.Melee, 20, 1.5f);
        WeaponPickUp pickup = PickUp(sword);
        Run(0.1f);
        Assert.Same(pickup.gameObject, combat.selectedPickUp);

        combat.PickUp(Build.Pressed);
        Run(0.1f);
        // Once taken, the pickup is expected to flag itself and be destroyed. The sword data then
        // sits in weaponData, its instance is parented to the slot at durability 100, and the
        // weapon UI shows the sword's icon.
        Assert.True(pickup.hasBeenPickedUp && pickup == null);
        Assert.Same(sword, combat.weaponData);
        Assert.Same(combat.heldWeaponSlot.transform, combat.heldWeapon.transform.parent);
        Assert.Equal(100, combat.weaponInstance.currentDurability);
        Assert.True(Field<GameObject>(combat, "_weaponUI").activeSelf);
        Assert.Same(sword.icon, Field<Image>(combat, "_weaponImage").sprite);
    }

    [Fact]
    public void AttackOpensTheHitboxThatHurtsAnEnemyAndWearsTheWeaponDownUntilItBreaks()
    {
        Stage();
        Weapon sword = Build.Weapon("Sword", WeaponType.Melee, 20, 1.5f);
        // The doubled animation speed should show up as the animator's speed 2. Losing 50
        // durability a hit means the second hit breaks the sword.
        sword.animationSpeedMultiplier = 2;
        sword.durabilityLostOnHit = 50;
        PlayerCombat combat = Armed(sword);
        // The enemy stands 1.5 ahead on z, the same 1.5 given as the sword's last Build.Weapon
        // argument, so the swing can reach it.
        HealthSystem enemy = Spawn(Build.Enemy("Grunt", sword, EnemyType.Stationary, 100), new Vector3(0, 0.5f, 1.5f)).GetComponent<HealthSystem>();
        Run(0.1f);

        combat.Attack(Build.Pressed);
        Run(0.1f);
        Assert.Equal(2, combat._anim.speed);
        Assert.True(combat.isAttacking);
        // At 0.1 s into the swing, the hitbox collider is still off and no damage has been done.
        Assert.False(combat.heldWeapon.GetComponent<Collider>().enabled);
        Assert.Equal(100, enemy.GetCurHealth);
        // By 0.3 s the hit has landed for 20 (100 to 80), the durability bar stands at 50 of 100
        // and the attack has ended.
        Run(0.2f);
        Assert.Equal(80, enemy.GetCurHealth);
        Assert.Equal(0.5f, Field<Image>(combat, "_durabilityBar").fillAmount);
        Assert.False(combat.isAttacking);

        GameObject held = combat.heldWeapon;
        // On the second swing another 20 lands (80 to 60) and durability drops 50 - 50 = 0. The
        // held weapon is then expected to be destroyed, the slot emptied and the weapon UI hidden.
        combat.Attack(Build.Pressed);
        Run(0.3f);
        Assert.Equal(60, enemy.GetCurHealth);
        Assert.True(held == null && combat.heldWeapon == null);
        Assert.False(Field<GameObject>(combat, "_weaponUI").activeSelf);
    }

    [Fact]
    public void ChangeHealthStaysInBoundsFillsTheBarShakesAndKnocksBack()
    {
        CameraController cam = Stage();
        GameObject player = Build.Player(Vector3.zero);
        Build.Game(player);
        var attacker = new GameObject("Attacker");
        attacker.transform.position = new Vector3(1, 0, 0);
        HealthSystem health = player.GetComponent<HealthSystem>();
        Run(0.1f);

        // The first console line printed during the hit is expected to be the AudioSource stub's
        // sound line for the enemy attack clip.
        Assert.Equal("[sound] enemyAttack", Output(() => health.ChangeHealth(attacker.transform, 25)).Split('\n')[0]);
        Assert.True(cam.startShake);
        // The attacker is 1 to the +x of the player, so the knockback points to -x with 50 up. The
        // Rigidbody stub adds an impulse straight to velocity, so velocity equals the impulse.
        Assert.True(player.GetComponent<Rigidbody>().velocity == new Vector3(-50, 50, 0));
        Run(0.1f);
        // 25 off 100 leaves 75, so the bar fills to 0.75 after a frame has run.
        Assert.Equal(0.75f, Field<Image>(health, "_healthImage").fillAmount);

        // Healing 50 on 75 would give 125, which is clamped to 100. A hit of 150 then clamps
        // health to 0 and is expected to disable movement.
        health.ChangeHealth(attacker.transform, 50, true);
        Assert.Equal(100, health.GetCurHealth);
        health.ChangeHealth(attacker.transform, 150);
        Assert.Equal(0, health.GetCurHealth);
        Assert.False(player.GetComponent<PlayerMovement>().enabled);
        // A dead player takes no more knockback: a further hit leaves the velocity as it was.
        Vector3 flung = player.GetComponent<Rigidbody>().velocity;
        health.ChangeHealth(attacker.transform, 5);
        Assert.True(flung == player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void HealingPickupHealsThePlayerThatEntersAndGoes()
    {
        Stage();
        HealthSystem health = Build.Player(Vector3.zero).GetComponent<HealthSystem>();
        Run(0.1f);
        health.ChangeHealth(health.transform, 50);
        // The 50 damage leaves 50. The pickup sphere of radius 0.5 at z 0.5 reaches the player at
        // the origin, and the amount of 30, set by reflection, should bring health to 80 before
        // the pickup removes itself.
        HealingPickup pickup = Build.Zone<HealingPickup>("Healing", new Vector3(0, 0, 0.5f), 0.5f, Build.Zones);
        Host.SetField(pickup, "amount", 30f);

        Run(0.1f);
        Assert.Equal(80, health.GetCurHealth);
        Assert.True(pickup == null);
    }

    [Fact]
    public void EnemyWaitsForAggroThenChasesForGood()
    {
        Stage();
        GameObject player = Build.Player(new Vector3(0, 0.5f, 8));
        Enemy enemy = Spawn(Build.Enemy("Grunt", Build.Weapon("Claws", WeaponType.Melee, 0, 1), EnemyType.Medium, 50), new Vector3(0, 0.5f, 0));
        // The first assert expects a Medium enemy to get speed 5. The player at z 8 is outside
        // aggro range 5, so the enemy stays at z 0.
        enemy.aggroRange = 5;
        Run(0.5f);
        Assert.Equal(5, enemy.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(0, enemy.transform.position.z);

        // At z 4 the player is inside range. Then 0.2 s there starts the chase, and moving the
        // player to 30 does not end it. The NavMeshAgent stub walks straight at speed 5, so about
        // 1.2 s of chasing covers about 6 on z, hence 5.5 to 6.5.
        player.transform.position = new Vector3(0, 0.5f, 4);
        Run(0.2f);
        player.transform.position = new Vector3(0, 0.5f, 30);
        Run(1);
        Assert.InRange(enemy.transform.position.z, 5.5f, 6.5f);
        Assert.Equal(EnemyState.Chase, enemy.State);
    }

    [Fact]
    public void ShotFliesAlongItsFacingAndHurtsThePlayerItHits()
    {
        Stage();
        HealthSystem player = Build.Player(new Vector3(10, 0, 0)).GetComponent<HealthSystem>();
        Run(0.1f);

        // A yaw of 90 faces +x, toward the player at x 10. The shot is expected near x 6 after 0.5
        // s; within the next 0.5 s it should hit for 15 (100 to 85) and vanish.
        Build.Weapon("Gun", WeaponType.Ranged, 15, 10).Shoot(Vector3.zero, new Vector3(0, 90, 0), OriginType.Enemy);
        Run(0.5f);
        Assert.Equal(6, Object.FindObjectOfType<Projectile>().transform.position.x, 1);
        Run(0.5f);
        Assert.Equal(85, player.GetCurHealth);
        Assert.Null(Object.FindObjectOfType<Projectile>());
    }

    [Fact]
    public void TimedSpawnPointSpawnsItsEnemyOnceLiftedByHalfItsHeight()
    {
        Stage();
        Build.Player(new Vector3(50, 0.5f, 50));
        Enemy prefab = Build.Enemy("Grunt", Build.Weapon("Claws", WeaponType.Melee, 0, 1), EnemyType.Stationary, 50);
        // A height of 2 gives a half-height of 1, so the spawn at (1, 0, 1) lands at (1, 1, 1).
        // The last SpawnPoint argument, 7, is expected as the spawned enemy's aggroRange.
        prefab.transform.localScale = new Vector3(1, 2, 1);
        Build.SpawnPoint(SpawnType.OnTimer, new Vector3(1, 0, 1), prefab, 7).timeToSpawn = 1;

        // With timeToSpawn 1, nothing exists at 0.9 s, and exactly one enemy exists by 2.0 s.
        Run(0.9f);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
        Run(1.1f);
        Enemy spawned = Assert.Single(Object.FindObjectsOfType<Enemy>());
        Assert.True(spawned.transform.position == new Vector3(1, 1, 1));
        Assert.Equal(7, spawned.aggroRange);
    }

    [Fact]
    public void NukeZoneSpawnsItsExplosionOnceWhichClearsItself()
    {
        GameObject player = Build.Player(new Vector3(20, 0, 0));
        Build.Zone<SpawnNuke>("Nuke zone", Vector3.zero, 1, Build.Zones).nukePrefab = Build.Nuke(false);
        Run(0.1f);

        // In, out and in again: two entries into the zone must still give a single explosion. Two
        // seconds later both the particle system and its SpawnParticleSystem are expected gone.
        player.transform.position = Vector3.zero;
        Run(0.1f);
        player.transform.position = new Vector3(20, 0, 0);
        Run(0.1f);
        player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<SpawnParticleSystem>());
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
        Run(2);
        Assert.Empty(Object.FindObjectsOfType<ParticleSystem>());
        Assert.Empty(Object.FindObjectsOfType<SpawnParticleSystem>());
    }

    [Fact]
    public void FallingPlayerIsFlungDisabledAndTheMenuLoadsFourSecondsLater()
    {
        bool menu = false;
        Host.Scenes[0] = () => menu = true;
        GameObject player = Build.Player(Vector3.zero);
        Build.Game(player);
        Run(0.1f);

        // A y of -20 is expected to count as a fall. Within one frame, movement, combat and health
        // are off and the player is flung up at 50 to 200. Scene 0's builder has not run about
        // 3.92 s after the fall, and has run by about 4.12 s.
        player.transform.position = new Vector3(0, -20, 0);
        Run(1f / 60);
        Assert.False(player.GetComponent<PlayerMovement>().enabled || player.GetComponent<PlayerCombat>().enabled || player.GetComponent<HealthSystem>().enabled);
        Assert.InRange(player.GetComponent<Rigidbody>().velocity.y, 50, 200);
        Run(3.9f);
        Assert.False(menu);
        Run(0.2f);
        Assert.True(menu);
    }

    [Fact]
    public void PlaySFXPlaysTheClipOfAKnownKeyOnly()
    {
        AudioManager audio = Build.Audio();

        // For a known key, the AudioSource stub prints the clip's name, and Trim drops the
        // newline. An unknown key is expected to print nothing at all.
        Assert.Equal("[sound] enemyDeath", Output(() => audio.PlaySFX("enemyDeath")).Trim());
        Assert.Empty(Output(() => audio.PlaySFX("explosion")));
    }

    [Fact]
    public void ScreenEffectDrainsColourWhenThePlayerEnters()
    {
        GameObject player = Build.Player(new Vector3(10, 0, 0));
        // The Volume profile of lolfunny is expected to hold both effects and to give the same
        // objects to colAdj and chrom.
        lolfunny screen = Build.Screen(Vector3.zero);
        Run(0.1f);
        screen.vol.profile.TryGet(out ColorAdjustments colour);
        screen.vol.profile.TryGet(out ChromaticAberration chromatic);
        Assert.Same(colour, screen.colAdj);
        Assert.Same(chromatic, screen.chrom);

        // With the player on the screen's origin, saturation is expected at -100 and chromatic
        // intensity at 1.
        player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal(-100, colour.saturation.value);
        Assert.Equal(1, chromatic.intensity.value);
    }
}
