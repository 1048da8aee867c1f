// The start: the host's part, which Unity and the game's scenes would otherwise do. It builds the menu
// (scene 0) and the level (scene 1) in code on the engine stand-in, presses the menu's buttons, sends
// the player's input as the input component would and runs frames of 1/60 s until the game quits.
// Art is blank placeholders: named clips, sprites and models with no content.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Runs a scripted play-through with no window. Both scenes are registered as builder methods,
// scene 0 is loaded, and the loop then advances the world in fixed 1/60 s steps until
// Application.Quit sets Host.QuitCalled. After each step it fires every input entry whose time has
// been reached, in list order. Once per elapsed second it prints a status line read from live
// objects. Host.Step clears the world and calls Scenes[index] for a pending load at the end of a
// frame, so both builders must be registered before any load.
Host.Scenes[0] = Build.Menu;
Host.Scenes[1] = Build.Level;
SceneManager.LoadScene(0);

// Each entry pairs a game time in seconds with the action to run then. One forward-moving index
// consumes them, so the list must stay sorted: an entry placed after a later one waits until that
// one fires. Move directions have length about 1 (0.5² + 0.87² ≈ 1.0), and (0, 0) stops. Attacks
// are 0.6 s apart, longer than the 0.5 s attack clip and the durationToAttack set in Build.
var input = new (float at, Action press)[]
{
    (0.5f, () => GameManager.Instance.StartGame()),
    (1f, () => Move(0, 1)),
    (1.3f, () => Move(0, 0)),
    (1.4f, () => PlayerCombat.Instance.PickUp(Build.Pressed)),
    (3.6f, Attack), (4.2f, Attack), (4.8f, Attack), (5.4f, Attack),
    (6f, () => Move(-0.5f, 0.87f)),
    (6.8f, () => Move(0.37f, 0.93f)),
    (7.9f, () => Move(0.83f, 0.55f)),
    (8.6f, () => Move(-0.83f, 0.55f)),
    (9.3f, () => Move(0, 1)),
    (9.45f, () => Move(0, 0)),
    (9.6f, Attack), (10.2f, Attack), (10.8f, Attack), (11.4f, Attack),
    (19f, () => GameManager.Instance.EndGame()),
};

// next is the first input entry not yet fired and only ever grows, so no entry runs twice; second
// counts the status lines printed so far.
int next = 0, second = 0;
while (!Host.QuitCalled)
{
    // The step comes first, so an action due at time t runs between frames, right after the step
    // that brings Time.time to t; the 0.5 s StartGame follows about the 30th step.
    Host.Step(1f / 60);
    // A loop rather than a single check, so entries due in the same frame all run, in list order.
    for (; next < input.Length && Time.time >= input[next].at; next++)
    {
        input[next].press();
    }
    // Prints at each whole second of game time: at Time.time 1.0 second is 0, so it prints "[1 s]"
    // and then waits for 2.0. Steps of 1/60 s cannot cross two boundaries at once, so no line is
    // skipped.
    if (Time.time >= second + 1)
    {
        Status(++second);
    }
}

// In the menu there is no live PlayerMovement, so FindObjectOfType gives null and ?. drops the
// move instead of throwing.
void Move(float x, float z) => UnityEngine.Object.FindObjectOfType<PlayerMovement>()?.OnMove(new InputAction.CallbackContext(true, new Vector2(x, z)));

void Attack() => PlayerCombat.Instance.Attack(Build.Pressed);

// In place of a picture: the player, the held weapon and the enemies alive.
void Status(int second)
{
    // FindGameObjectWithTag returns only active objects, so null means no player exists, which is
    // the menu scene.
    GameObject player = GameObject.FindGameObjectWithTag("Player");
    PlayerCombat combat = PlayerCombat.Instance;
    string weapon = combat != null && combat.heldWeapon != null ? combat.weaponData.name + " " + combat.weaponInstance.currentDurability : "none";
    // FindObjectsOfType counts only active objects, so the inactive enemy templates made in Build
    // are left out and only spawned copies count.
    Console.WriteLine(player == null ? $"[{second} s] menu" : $"[{second} s] player at {player.transform.position}, health {player.GetComponent<HealthSystem>().GetCurHealth}, " +
        $"weapon {weapon}, enemies alive {UnityEngine.Object.FindObjectsOfType<Enemy>().Length}");
}

/// <summary>
/// Creates every object of both scenes in code. Each method returns what it made, so callers can
/// set further fields on it. Public fields are set directly and private ones by name through
/// Host.SetField, where a misspelt name makes GetField return null and SetValue throw.
/// </summary>
public static class Build
{
    // The layers that the enemies' sight ray ignores: pickups, zones, weapons and shots.
    public const int PickUps = 7, Zones = 8, Weapons = 10;

    public static readonly InputAction.CallbackContext Pressed = new InputAction.CallbackContext(true);

    public static void Menu()
    {
        Camera(null);
        Audio();
        Game(null);
    }

    /// <summary>
    /// The player is made first because the camera follows its transform and GameManager holds it.
    /// Along +z from the player at z 0 lie the weapon pickup (3), healing (5), the grunt's spawn
    /// point (6), the gunner's (8), the boss zone (10), the nuke zone (12), the volume (14) and the
    /// boss's spawn point (16).
    /// </summary>
    public static void Level()
    {
        GameObject player = Player(new Vector3(0, 0.5f, 0));
        Camera(player.transform);
        Audio();
        Game(player);

        WeaponPickUp pickup = Zone<WeaponPickUp>("Weapon pickup", new Vector3(0, 0.5f, 3), 0.5f, PickUps);
        pickup.allData = new[] { Weapon("Sword", WeaponType.Melee, 20, 1.5f), Weapon("Pistol", WeaponType.Ranged, 15, 8) };

        // The claws deal 0 damage, so the grunt hurts only through damageOnCollision, limited by
        // the private collisionDamageCooldown of 1 s.
        Enemy grunt = Enemy("Grunt", Weapon("Claws", WeaponType.Melee, 0, 1), EnemyType.Medium, 40);
        grunt.damageOnCollision = true;
        Host.SetField(grunt, "collisionDamageCooldown", 1f);
        SpawnPoint onPickUp = SpawnPoint(SpawnType.OnInteract, new Vector3(3, 0, 6), grunt, 10);
        onPickUp.weaponPickup = pickup;
        onPickUp.hasDelay = true;
        onPickUp.timeToSpawn = 1;

        Weapon gun = Weapon("Gun", WeaponType.Ranged, 5, 10);
        gun.cooldown = 2;
        SpawnPoint(SpawnType.OnTimer, new Vector3(-6, 0, 8), Enemy("Gunner", gun, EnemyType.Stationary, 30), 12).timeToSpawn = 3;

        Weapon cannon = Weapon("Cannon", WeaponType.Ranged, 10, 9);
        cannon.isBurstFire = true;
        cannon.bulletsToShoot = 3;
        cannon.burstCooldown = 2;
        Enemy boss = Enemy("Boss", cannon, EnemyType.Slow, 60);
        boss.isBoss = true;
        boss.GetComponent<HealthSystem>().nukePrefab = Nuke(true);
        // Zone returns the SpawnCollider script itself, so the trigger at z 10 with radius 1.5 is
        // assigned straight to collisionSpawner.
        SpawnPoint(SpawnType.OnCollision, new Vector3(0, 0, 16), boss, 20).collisionSpawner = Zone<SpawnCollider>("Boss zone", new Vector3(0, 0.5f, 10), 1.5f, Zones);

        Host.SetField(Zone<HealingPickup>("Healing pickup", new Vector3(-2, 0.5f, 5), 0.5f, Zones), "amount", 30f);
        Zone<SpawnNuke>("Nuke zone", new Vector3(3, 0.5f, 12), 1, Zones).nukePrefab = Nuke(false);
        Screen(new Vector3(0, 0.5f, 14));
    }

    public static GameObject Player(Vector3 at)
    {
        // The "Player" tag is how Status finds this object. Of its components, only the
        // SphereCollider takes part in Host's contact checks.
        var player = new GameObject("Player", typeof(Rigidbody), typeof(SphereCollider), typeof(Animator), typeof(PlayerMovement), typeof(PlayerCombat), typeof(HealthSystem)) { tag = "Player" };
        player.transform.position = at;
        var attack = new AnimationClip { name = "Player_ATTACK", length = 0.5f };
        Animator animator = player.GetComponent<Animator>();
        animator.clips.Add(attack);

        PlayerMovement movement = player.GetComponent<PlayerMovement>();
        movement._anim = animator;
        movement.moveSpeed = 5;
        movement.turnSpeed = 0.2f;

        PlayerCombat combat = player.GetComponent<PlayerCombat>();
        combat._anim = animator;
        combat.Player_ATTACK = attack;
        combat.pickUpRange = 2;
        combat.pickUpLayer = 1 << PickUps;
        combat.heldWeaponSlot = Child(player, "Weapon slot", new Vector3(0, 0, 0.8f));
        GameObject weaponUI = new GameObject("Weapon UI", typeof(RectTransform));
        weaponUI.SetActive(false);
        Host.SetField(combat, "_weaponUI", weaponUI);
        Host.SetField(combat, "_weaponImage", Child(weaponUI, "Icon", Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        Host.SetField(combat, "_durabilityBar", Child(weaponUI, "Durability", Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>());

        HealthSystem health = player.GetComponent<HealthSystem>();
        health.totalHealth = 100;
        Host.SetField(health, "_healthImage", new GameObject("Health bar", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        return player;
    }

    public static CameraController Camera(Transform target)
    {
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(CameraController)) { tag = "MainCamera" }.GetComponent<CameraController>();
        cam.camTarget = target;
        cam.offset = new Vector3(0, 12, -8);
        // The camera starts at its offset from the target, or at the offset alone with no target;
        // for the player at (0, 0.5, 0) that is (0, 12.5, -8).
        cam.transform.position = (target == null ? Vector3.zero : target.position) + cam.offset;
        cam.duration = 0.2f;
        cam.curve = new AnimationCurve(new Keyframe(0, 0.3f), new Keyframe(1, 0));
        return cam;
    }

    public static AudioManager Audio()
    {
        var audio = new GameObject("Audio", typeof(AudioManager)).GetComponent<AudioManager>();
        audio.backgroundMusic = audio.gameObject.AddComponent<AudioSource>();
        audio.soundEffects = audio.gameObject.AddComponent<AudioSource>();
        audio.playerAttack = new AudioClip { name = "playerAttack" };
        audio.enemyAttack = new AudioClip { name = "enemyAttack" };
        audio.enemyDeath = new AudioClip { name = "enemyDeath" };
        audio.playerWalk = new AudioClip { name = "playerWalk" };
        return audio;
    }

    public static GameManager Game(GameObject player)
    {
        var game = new GameObject("Game", typeof(GameManager)).GetComponent<GameManager>();
        game.player = player;
        return game;
    }

    // Melee and ranged alike have a model and a projectile model, each a prefab with a trigger.
    public static Weapon Weapon(string name, WeaponType type, float damage, float range)
    {
        // Durability starts at 100 and drops by 10 per hit, so it reaches 0 after 10 hits.
        // Cooldown stays 0 unless the caller raises it, as with the gun's 2.
        Weapon weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.name = name;
        weapon.icon = new Sprite { name = name };
        weapon.weaponType = type;
        weapon.damage = damage;
        weapon.range = range;
        weapon.animationSpeedMultiplier = 1;
        weapon.durationToAttack = 0.5f;
        weapon.totalDurability = 100;
        weapon.durabilityLostOnHit = 10;
        weapon.model = Prefab(Trigger(name, Vector3.zero, 0.6f, Weapons));
        weapon.projectileModel = Prefab(Trigger(name + " shot", Vector3.zero, 0.2f, Weapons));
        weapon.projectileSpeed = 12;
        weapon.cooldown = 0;
        return weapon;
    }

    // A prefab: an enemy with its agent, collider, health and a canvas holding its health bar.
    public static Enemy Enemy(string name, Weapon weapon, EnemyType type, float health)
    {
        // Prefab leaves the template inactive, so it runs no scripts, touches nothing and is not
        // counted by Status; spawn points keep it as enemyToSpawn.
        var enemy = Prefab(new GameObject(name, typeof(NavMeshAgent), typeof(SphereCollider), typeof(Enemy), typeof(HealthSystem)) { tag = "Enemy" }).GetComponent<Enemy>();
        enemy.GetComponent<SphereCollider>().radius = 0.6f;
        enemy.weapon = weapon;
        enemy.Type = type;
        enemy.turnSpeed = 0.1f;
        enemy.GetComponent<HealthSystem>().totalHealth = health;
        GameObject canvas = Child(enemy.gameObject, "Canvas", Vector3.up, typeof(RectTransform), typeof(Canvas));
        Child(canvas, "Health bar", Vector3.zero, typeof(RectTransform), typeof(Image)).tag = "HealthBar";
        return enemy;
    }

    // A prefab: the explosion's particle system and what spawns it; a boss's ends the game.
    public static GameObject Nuke(bool boss)
    {
        ParticleSystem explosion = Prefab(new GameObject("Explosion", typeof(ParticleSystem))).GetComponent<ParticleSystem>();
        explosion.main.duration = 2;
        SpawnParticleSystem nuke = Prefab(new GameObject("Nuke", typeof(SpawnParticleSystem))).GetComponent<SpawnParticleSystem>();
        nuke.particleSystemPrefabs = new[] { explosion };
        Host.SetField(nuke, "bossNuke", boss);
        return nuke.gameObject;
    }

    // A volume whose profile holds the two overrides, and its trigger.
    public static lolfunny Screen(Vector3 at)
    {
        lolfunny screen = Zone<lolfunny>("Volume", at, 1.5f, Zones);
        screen.vol = screen.gameObject.AddComponent<Volume>();
        screen.vol.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        screen.vol.profile.Add<ColorAdjustments>();
        screen.vol.profile.Add<ChromaticAberration>();
        return screen;
    }

    public static SpawnPoint SpawnPoint(SpawnType type, Vector3 at, Enemy enemy, float aggroRange)
    {
        var point = new GameObject("Spawn point " + type, typeof(SpawnPoint)).GetComponent<SpawnPoint>();
        point.transform.position = at;
        point.spawnType = type;
        point.enemyToSpawn = enemy;
        point.enemyAggroRange = aggroRange;
        return point;
    }

    // An object with a trigger sphere and the script that listens to it.
    public static T Zone<T>(string name, Vector3 at, float radius, int layer) where T : MonoBehaviour =>
        Trigger(name, at, radius, layer, typeof(T)).GetComponent<T>();

    static GameObject Trigger(string name, Vector3 at, float radius, int layer, params Type[] scripts)
    {
        // SphereCollider is put ahead of the scripts, so GetComponent<SphereCollider> finds it.
        // isTrigger makes Host's contact check send OnTriggerEnter and OnTriggerExit to it instead
        // of OnCollisionStay.
        var trigger = new GameObject(name, scripts.Prepend(typeof(SphereCollider)).ToArray()) { layer = layer };
        trigger.transform.position = at;
        trigger.GetComponent<SphereCollider>().isTrigger = true;
        trigger.GetComponent<SphereCollider>().radius = radius;
        return trigger;
    }

    static GameObject Child(GameObject parent, string name, Vector3 offset, params Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.parent = parent.transform;
        child.transform.position = parent.transform.position + offset;
        return child;
    }

    // A prefab stays inactive in the world; its clones are active.
    static GameObject Prefab(GameObject original)
    {
        // Host.Step skips inactive objects, so a template never gets Awake, Start or Update and
        // its colliders take no part in contacts.
        original.SetActive(false);
        return original;
    }
}
