/*
 * Weapon stats held as a ScriptableObject asset, used by both weapon pickups and enemies.
 * curCooldown is runtime state stored on the asset, which is why Enemy works on its own clone.
 * Shoot spawns the projectile model and attaches a Projectile that carries speed, aim, damage and
 * origin.
 */
using UnityEngine;

public enum OriginType
{
    Enemy,
    Player
}

[CreateAssetMenu(fileName = "Weapon", menuName = "Weapons/New Weapon", order = 1)]

public class Weapon : ScriptableObject
{
    [Header("General")]
    public new string name;

    public Sprite icon;

    public WeaponType weaponType;

    public float damage;
    public float range;

    public float animationSpeedMultiplier;
    public float durationToAttack;
    public float totalDurability;
    public float durabilityLostOnHit;

    public GameObject model;

    [Header("Projectile")]
    public GameObject projectileModel;

    public float projectileSpeed;
    public bool isBurstFire;
    public float cooldown;
    public float bulletsToShoot;
    public float burstCooldown;

    [HideInInspector]
    public float curCooldown;

    [Header("Effects")]
    public GameObject warningSignal;

    public void Shoot(Vector3 position, Vector3 rot, OriginType origin)
    {
        // Spawned with identity rotation; Initialize then sets the facing from rot.
        GameObject instance = Instantiate(projectileModel, position, Quaternion.identity);
        instance.AddComponent<Projectile>();
        instance.GetComponent<Projectile>().Initialize(projectileSpeed, rot, damage, origin);
    }
}
