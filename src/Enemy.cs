/*
 * Drives an enemy through idle, chase and attack on a NavMesh. Start sets the agent speed from the
 * type and clones the weapon asset. Update does nothing until the player first comes within
 * aggroRange, then runs StateHandler every frame, which picks Chase or Attack by comparing
 * distance with weapon range. A ranged attack fires through the weapon and drops back to Idle,
 * while a melee attack holds the enemy still and keeps its state fixed for the attack's duration.
 * Touch damage is handled separately in OnCollisionStay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public enum EnemyState
{
    Idle,
    Attack,
    Chase
}

public enum EnemyType
{
    ReallyFast,
    Fast,
    Medium,
    Slow,
    Stationary
}

public class Enemy : MonoBehaviour
{
    public bool isBoss;
    public bool damageOnCollision;
    public float turnSpeed;
    [HideInInspector]
    public float aggroRange;
    bool aggroedBefore;

    public Weapon weapon;

    [HideInInspector]
    public EnemyState State;

    public EnemyType Type;

    bool _isAttacking;
    bool _hasLineOfSight;

    NavMeshAgent _agent;
    Vector3 _targetPosition;
    Transform _player;

    [SerializeField]
    float collisionDamageCooldown;
    float curCooldown;

    // Start is called before the first frame update
    void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        // Its own copy of the weapon asset, so its cooldown is its own.
        weapon = Instantiate(weapon);

        if (Type == EnemyType.Stationary)
        {
            _agent.speed = 0;
        }
        else if (Type == EnemyType.Slow)
        {
            _agent.speed = 3;
        }
        else if (Type == EnemyType.Medium)
        {
            _agent.speed = 5;
        }
        else if (Type == EnemyType.Fast)
        {
            _agent.speed = 8;
        }
        else if (Type == EnemyType.ReallyFast)
        {
            _agent.speed = 12;
        }

        _player = GameObject.FindGameObjectWithTag("Player").transform;

        State = EnemyState.Idle;
    }

    private void OnCollisionStay(Collision other)
    {
        // The timer only runs down while contact lasts. Once it reaches zero the player takes a
        // fixed 5 damage and the timer restarts from collisionDamageCooldown.
        curCooldown -= Time.deltaTime;

        if (other.transform.tag == "Player" && damageOnCollision && curCooldown <= 0)
        {
            other.gameObject.GetComponent<HealthSystem>().ChangeHealth(gameObject.transform, 5);
            curCooldown = collisionDamageCooldown;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Zeroing the timer means the next contact deals damage straight away.
        curCooldown = 0;
    }

    private void OnDrawGizmos()
    {
        if (aggroRange > 99f)
        {
            return;
        }

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, aggroRange);
    }

    // Update is called once per frame
    void Update()
    {
        _targetPosition = _player.position;

        if (!_agent.isOnNavMesh)
        {
            return;
        }

        // Once the player has been within aggroRange, aggroedBefore stays true and the enemy
        // pursues at any distance.
        if (Vector3.Distance(transform.position, _player.position) > aggroRange && aggroedBefore == false)
        {
            return;
        }

        aggroedBefore = true;

        // Casts a forward ray up to weapon range, ignoring layers 7, 8 and 10. If nothing is hit,
        // line of sight keeps its previous value.
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out RaycastHit hit, weapon.range, ~((1 << 7) | (1 << 8) | (1 << 10))))
        {
            if (hit.transform.tag == "Player")
            {
                _hasLineOfSight = true;
            }
            else
            {
                Debug.Log(hit.transform.name);
                _hasLineOfSight = false;
            }
        }
        StateHandler();
    }

    private void StateHandler()
    {
        // curCooldown lives on this enemy's copy of the weapon, set at Start.
        weapon.curCooldown -= Time.deltaTime;

        // While a melee attack runs, the state stays fixed. Otherwise being within weapon range
        // means Attack and being beyond it means Chase.
        if (Vector3.Distance(transform.position, _targetPosition) <= weapon.range && !_isAttacking)
        {
            State = EnemyState.Attack;
        }
        else if (Vector3.Distance(transform.position, _targetPosition) > weapon.range && !_isAttacking)
        {
            State = EnemyState.Chase;
        }

        if (State == EnemyState.Chase)
        {
            _agent.SetDestination(_targetPosition);
        }
        else if (State == EnemyState.Attack && !_isAttacking && weapon.curCooldown <= 0)
        {
            // An attack starts only after the weapon's cooldown has run out.
            StartCoroutine("Attack");
        }
        else if (State == EnemyState.Idle || !_isAttacking)
        {
            // Also reached when in range but still cooling down, so the enemy stops where it is
            // instead of closing in.
            _agent.ResetPath();
        }

        if (State == EnemyState.Attack)
        {
            Vector3 direction = _player.position - transform.position;
            // turnSpeed is a per-frame Slerp fraction: at 0.1 the enemy turns a tenth of the
            // remaining angle each frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), turnSpeed);
        }
    }

    private IEnumerator ShootBurst()
    {
        float angle = 15;
        for (int i = 0; i < weapon.bulletsToShoot; i++)
        {
            if (weapon.cooldown == 0)
            {
                // With no cooldown the shots fan out in 15-degree yaw steps: shot 0 at +15, shot 1
                // at 0 and shot 2 at -15 from the enemy's facing. With a cooldown, every shot goes
                // straight ahead, spaced cooldown seconds apart.
                float shotAngle = angle;
                shotAngle -= angle * i;

                Vector3 rot = transform.eulerAngles;
                rot += new Vector3(0, shotAngle, 0);
                weapon.Shoot(transform.position, rot, OriginType.Enemy);
            }
            else
            {
                weapon.Shoot(transform.position, transform.eulerAngles, OriginType.Enemy);
            }
            yield return new WaitForSeconds(weapon.cooldown);
        }
    }

    private IEnumerator Attack()
    {
        // A ranged attack resets the weapon cooldown, fires, stops the agent and drops to Idle
        // without setting _isAttacking, so the next frame chooses the state again. A burst keeps
        // firing from its own coroutine after this returns.
        if (weapon.weaponType == WeaponType.Ranged)
        {
            if (weapon.isBurstFire == true)
            {
                weapon.curCooldown = weapon.burstCooldown;
            }
            else
            {
                weapon.curCooldown = weapon.cooldown;
            }

            if (weapon.isBurstFire)
            {
                StartCoroutine("ShootBurst");

                _agent.ResetPath();
                _agent.velocity = Vector3.zero;
                State = EnemyState.Idle;

                yield break;
            }
            else
            {
                weapon.Shoot(transform.position, transform.eulerAngles, OriginType.Enemy);

                _agent.ResetPath();
                _agent.velocity = Vector3.zero;
                State = EnemyState.Idle;

                yield break;
            }
        }

        // In melee the enemy stands still with _isAttacking set for durationToAttack times
        // animationSpeedMultiplier seconds, e.g. 1 × 1.5 = 1.5 s.
        _agent.ResetPath();
        _agent.velocity = Vector3.zero;
        _isAttacking = true;
        yield return new WaitForSeconds(weapon.durationToAttack * weapon.animationSpeedMultiplier);
        _isAttacking = false;
        State = EnemyState.Idle;
    }
}
