/*
 * Checks the rules the jobs rest on: random pickup choice, dropping a held weapon, which side a
 * shot hurts, shot lifetime, cooldowns, bursts, held melee attacks, contact damage and the spawn
 * triggers. Each test sets Weapon, Enemy or SpawnPoint fields directly or through Host.SetField.
 * It then brackets the expected moment with Run calls a little before and after it, so the asserts
 * pin down the rule's timing and amounts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests : World
{
    /// <summary>
    /// The third Build.Weapon argument is the damage (a Gun built with 15 costs the player 15 in
    /// JobTests), so these claws deal 0 on a hit.
    /// </summary>
    static Weapon Claws() => Build.Weapon("Claws", WeaponType.Melee, 0, 1);

    [Fact]
    public void PickupsChooseAtRandomAndPickingUpWithAWeaponHeldDropsIt()
    {
        PlayerCombat combat = Armed(Build.Weapon("Sword", WeaponType.Melee, 20, 1.5f));
        GameObject sword = combat.heldWeapon;
        Weapon[] allData = { Build.Weapon("Axe", WeaponType.Melee, 30, 1.5f), Build.Weapon("Bow", WeaponType.Ranged, 10, 8) };
        // There are twenty pickups, each choosing between two weapons. Both appear unless all
        // twenty pick the same one, a chance of 2 × 0.5^20, about 2 in a million. Ordering by name
        // lines the picks up as Axe, Bow, which is the array's order.
        WeaponPickUp[] pickups = Enumerable.Range(0, 20).Select(_ => PickUp(allData)).ToArray();
        Run(0.1f);
        Assert.Equal(allData, pickups.Select(p => p.data).Distinct().OrderBy(w => w.name));

        // With the sword held, picking up another weapon drops it: the sword is unparented and the
        // new weapon comes from allData.
        combat.PickUp(Build.Pressed);
        Assert.Null(sword.transform.parent);
        Assert.NotSame(sword, combat.heldWeapon);
        Assert.Contains(combat.weaponData, allData);
    }

    [Fact]
    public void DyingEnemyGoesAndABossLeavesItsNukeWhereItWokeWhichEndsTheGame()
    {
        Stage();
        GameObject player = Build.Player(new Vector3(0, 0.5f, -50));
        Build.Game(player);
        Enemy grunt = Spawn(Build.Enemy("Grunt", Claws(), EnemyType.Stationary, 10), new Vector3(5, 0, 0));
        Enemy boss = Spawn(Build.Enemy("Boss", Claws(), EnemyType.Stationary, 10), new Vector3(0, 0, 5));
        boss.isBoss = true;
        boss.GetComponent<HealthSystem>().nukePrefab = Build.Nuke(true);
        Run(0.1f);
        // The boss is moved after the first frames, so a nuke at (0, 0, 5) shows it was placed
        // where the boss first woke, not where it died.
        boss.transform.position = new Vector3(9, 0, 9);

        // The grunt has 10 health, so 25 kills it, and so do the boss's 10 below.
        Assert.Contains("[sound] enemyDeath", Output(() => grunt.GetComponent<HealthSystem>().ChangeHealth(player.transform, 25)));
        boss.GetComponent<HealthSystem>().ChangeHealth(player.transform, 10);
        Run(0.1f);
        Assert.True(grunt == null && boss == null);
        Assert.True(Object.FindObjectOfType<SpawnParticleSystem>().transform.position == new Vector3(0, 0, 5));
        // Right after the boss dies, the player can still move; 2 s later the game has ended and
        // movement is off.
        Assert.True(player.GetComponent<PlayerMovement>().enabled);
        Run(2);
        Assert.False(player.GetComponent<PlayerMovement>().enabled);
    }

    [Fact]
    public void ShotsHurtOnlyTheOtherSideAndVanishAfter30Seconds()
    {
        Stage();
        Build.Player(new Vector3(0, 0, -50));
        HealthSystem enemy = Spawn(Build.Enemy("Grunt", Claws(), EnemyType.Stationary, 50), new Vector3(5, 0, 0)).GetComponent<HealthSystem>();
        Weapon gun = Build.Weapon("Gun", WeaponType.Ranged, 10, 10);
        Run(0.1f);

        // A shot with enemy origin passes the enemy at x 5 without harm; the player-origin shot
        // takes 10 off (50 to 40).
        gun.Shoot(Vector3.zero, new Vector3(0, 90, 0), OriginType.Enemy);
        Run(1);
        Assert.Equal(50, enemy.GetCurHealth);
        gun.Shoot(Vector3.zero, new Vector3(0, 90, 0), OriginType.Player);
        Run(1);
        Assert.Equal(40, enemy.GetCurHealth);
        // The clock is now about 29.6 s. The first shot, fired at about 0.1 s, is about 29.5 s old
        // and the only one left; one more second takes it past 30 and it goes.
        Run(27.5f);
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        Run(1);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
    }

    [Fact]
    public void RangedEnemiesWithOneWeaponEachShootOncePerCooldown()
    {
        Stage();
        HealthSystem player = Build.Player(new Vector3(0, 0.5f, 5)).GetComponent<HealthSystem>();
        Weapon gun = Build.Weapon("Gun", WeaponType.Ranged, 5, 10);
        gun.cooldown = 1;
        // One prefab, and so one Weapon, is shared by both clones at x ±0.3; each shot deals 5.
        Enemy gunner = Build.Enemy("Gunner", gun, EnemyType.Stationary, 30);
        Spawn(gunner, new Vector3(-0.3f, 0.5f, 0)).aggroRange = 10;
        Spawn(gunner, new Vector3(0.3f, 0.5f, 0)).aggroRange = 10;

        // By 0.5 s each gunner has shot once (100 to 90). At 1.1 s no second volley has landed. By
        // 1.5 s the cooldown of 1 has passed and each has fired once more (90 to 80).
        Run(0.5f);
        Assert.Equal(90, player.GetCurHealth);
        Run(0.6f);
        Assert.Equal(90, player.GetCurHealth);
        Run(0.4f);
        Assert.Equal(80, player.GetCurHealth);
    }

    [Fact]
    public void BurstWithoutCooldownFansOutAt15And0AndMinus15Degrees()
    {
        Stage();
        Build.Player(new Vector3(0, 0.5f, 30));
        Weapon cannon = Build.Weapon("Cannon", WeaponType.Ranged, 10, 40);
        cannon.isBurstFire = true;
        cannon.bulletsToShoot = 3;
        cannon.burstCooldown = 5;
        // The player is straight ahead on +z, so the middle bullet's yaw is 0.
        Spawn(Build.Enemy("Boss", cannon, EnemyType.Stationary, 30), new Vector3(0, 0.5f, 0)).aggroRange = 40;

        Run(0.2f);
        // eulerAngles runs from 0 to 360, so -15 reads as 345. Rounding and % 360 turn float noise
        // into whole degrees and a reading of 360 into 0.
        int[] angles = Object.FindObjectsOfType<Projectile>().Select(p => (int)System.MathF.Round(p.transform.eulerAngles.y) % 360).OrderBy(a => a).ToArray();
        Assert.Equal(new[] { 0, 15, 345 }, angles);
    }

    [Fact]
    public void MeleeEnemyHoldsItsAttackAndTurnsToThePlayer()
    {
        Stage();
        // The player is 1 to +x, inside the claws' range of 1.5, so the enemy is expected to
        // attack, turned toward +x (yaw 80 to 90).
        GameObject player = Build.Player(new Vector3(1, 0.5f, 0));
        Weapon claws = Claws();
        claws.range = 1.5f;
        claws.animationSpeedMultiplier = 2;
        Enemy enemy = Spawn(Build.Enemy("Grunt", claws, EnemyType.Fast, 50), Vector3.zero);
        enemy.aggroRange = 10;

        Run(0.5f);
        Assert.Equal(EnemyState.Attack, enemy.State);
        Assert.InRange(enemy.transform.eulerAngles.y, 80, 90);
        // The player is now 20 away. At 0.9 s the attack is still held and the enemy has not
        // moved. By 1.2 s it leaves the attack and chases.
        player.transform.position = new Vector3(20, 0.5f, 0);
        Run(0.4f);
        Assert.Equal(EnemyState.Attack, enemy.State);
        Assert.Equal(0, enemy.transform.position.x);
        Run(0.3f);
        Assert.Equal(EnemyState.Chase, enemy.State);
    }

    [Fact]
    public void ContactDamageWaitsForItsCooldownUnlessATriggerWasLeft()
    {
        Stage();
        // The player is 0.8 ahead of the enemy on z, close enough to touch. Each contact costs 5,
        // and the cooldown of 1 is set by reflection.
        HealthSystem player = Build.Player(new Vector3(0, 0.5f, 0.8f)).GetComponent<HealthSystem>();
        Enemy enemy = Spawn(Build.Enemy("Grunt", Claws(), EnemyType.Stationary, 50), new Vector3(0, 0.5f, 0));
        enemy.damageOnCollision = true;
        Host.SetField(enemy, "collisionDamageCooldown", 1f);

        // There is one hit in the first 0.5 s and a second by about 1.1 s.
        Run(0.5f);
        Assert.Equal(95, player.GetCurHealth);
        Run(0.6f);
        Assert.Equal(90, player.GetCurHealth);
        // The zone sits just behind the enemy, away from the player. Moving it 50 away ends that
        // overlap, and the next contact hurts at once, about 1.3 s in, well before the cooldown of
        // 1 would allow.
        SpawnCollider zone = Build.Zone<SpawnCollider>("Zone", new Vector3(0, 0.5f, -0.5f), 0.2f, Build.Zones);
        Run(0.1f);
        zone.transform.position = new Vector3(50, 0, 0);
        Run(0.1f);
        Assert.Equal(85, player.GetCurHealth);
    }

    [Fact]
    public void DelayedSpawnWaitsAfterThePickupIsTakenAndSpawnsOnce()
    {
        Stage();
        PlayerCombat combat = Build.Player(new Vector3(0, 0.5f, 0)).GetComponent<PlayerCombat>();
        // OnInteract at a far point: in 2 s nothing spawns while its pickup lies untaken.
        SpawnPoint point = Build.SpawnPoint(SpawnType.OnInteract, new Vector3(20, 0, 20), Build.Enemy("Grunt", Claws(), EnemyType.Stationary, 50), 5);
        point.weaponPickup = PickUp(Claws());
        // With a delay and timeToSpawn 1, there is no enemy 0.9 s after the pickup and one at 1.1
        // s, and there is still only one a second later.
        point.hasDelay = true;
        point.timeToSpawn = 1;
        Run(2);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());

        combat.PickUp(Build.Pressed);
        Run(0.9f);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
        Run(0.2f);
        Assert.Single(Object.FindObjectsOfType<Enemy>());
        Run(1);
        Assert.Single(Object.FindObjectsOfType<Enemy>());
    }

    [Fact]
    public void ZoneSpawnWaitsForThePlayerToEnterItsCollider()
    {
        Stage();
        GameObject player = Build.Player(new Vector3(10, 0.5f, 0));
        // The player at x 10 is outside the zone of radius 1 at the origin. Moving the player in
        // is expected to spawn the enemy within 0.1 s.
        SpawnPoint point = Build.SpawnPoint(SpawnType.OnCollision, new Vector3(0, 0, 10), Build.Enemy("Grunt", Claws(), EnemyType.Stationary, 50), 5);
        point.collisionSpawner = Build.Zone<SpawnCollider>("Zone", Vector3.zero, 1, Build.Zones);
        Run(1);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());

        player.transform.position = new Vector3(0, 0.5f, 0);
        Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<Enemy>());
    }
}
