/*
 * Spawns its enemy prefab once, in one of three modes: at a fixed game time, after a watched
 * weapon pickup is taken, or after a watched SpawnCollider is entered. In the last two modes,
 * setting hasDelay makes it wait timeToSpawn seconds after the trigger. Spawn hands the enemy this
 * point's aggro range.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public float enemyAggroRange;

    public SpawnType spawnType;

    public Enemy enemyToSpawn;

    [Header("Time Specific")]
    public float timeToSpawn;

    [Header("Interact Specific")]
    public bool hasDelay;
    private bool startSpawnCountdown;

    public WeaponPickUp weaponPickup;

    [Header("Collision Specific")]
    public SpawnCollider collisionSpawner;

    bool _hasSpawned;

    float _timePassedSinceInteraction;

    // Update is called once per frame
    void Update()
    {
        if (_hasSpawned)
        {
            return;
        }

        if (spawnType == SpawnType.OnTimer)
        {
            // Time.time counts from the start of the game, so 10 spawns ten seconds into play, not
            // ten seconds after this object appears.
            if (Time.time >= timeToSpawn)
            {
                Spawn();
            }
        }
        else if (spawnType == SpawnType.OnInteract)
        {
            if (weaponPickup != null && weaponPickup.hasBeenPickedUp == true)
            {
                // Once raised, the flag stays set, so the countdown continues even if the trigger
                // later changes.
                startSpawnCountdown = true;
            }
        }
        else if (spawnType == SpawnType.OnCollision)
        {
            if (collisionSpawner != null && collisionSpawner.hasBeenTriggered == true)
            {
                startSpawnCountdown = true;
            }
        }

        if (startSpawnCountdown == true)
        {
            if (hasDelay == true)
            {
                _timePassedSinceInteraction += Time.deltaTime;

                if (_timePassedSinceInteraction >= timeToSpawn)
                {
                    Spawn();
                }
            }
            else
            {
                Spawn();
            }
        }
    }

    void Spawn()
    {
        float height = enemyToSpawn.transform.localScale.y;

        // Raised by half the prefab's Y scale, so a scale of 2 puts the enemy 1 unit above the
        // point.
        Vector3 position = new Vector3(transform.position.x, transform.position.y + height * 0.5f, transform.position.z);
        Enemy spawnedEnemy = Instantiate(enemyToSpawn, position, transform.rotation);

        spawnedEnemy.aggroRange = enemyAggroRange;

        _hasSpawned = true;
    }

    private void OnDrawGizmos()
    {
        if (enemyAggroRange > 99f)
        {
            return;
        }

        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, enemyAggroRange);
    }
}
