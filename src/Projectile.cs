/*
 * Moves a spawned bullet straight along its facing, which Initialize sets once, and damages the
 * first opposing target it touches.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private OriginType _origin;
    private float _speed;
    private float _damage;
    private float timeSpawned;

    public void Initialize(float speed, Vector3 eulerAngles, float damage, OriginType origin)
    {
        timeSpawned = Time.time;

        _damage = damage;
        _origin = origin;
        _speed = speed;

        transform.eulerAngles = eulerAngles;
    }

    void Update()
    {
        transform.Translate(Vector3.forward * Time.deltaTime * _speed);

        // Bullets that hit nothing remove themselves 30 seconds after spawning.
        if (Time.time > timeSpawned + 30)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // && binds before ||, so enemy bullets hit only the Player and player bullets hit only
        // Enemy-tagged objects. All others pass through.
        if (other.gameObject.tag == "Player" && _origin == OriginType.Enemy || other.gameObject.tag == "Enemy" && _origin == OriginType.Player)
        {
            other.gameObject.GetComponent<HealthSystem>().ChangeHealth(gameObject.transform, _damage);
            Destroy(this.gameObject);
        }
    }
}
