/*
 * Tracks health for the player and for enemies, told apart by the Player tag checked in Awake.
 * ChangeHealth is the single entry point for both damage and healing. It clamps health and handles
 * death: an enemy is destroyed with a death sound, a boss also spawns a nuke at its start
 * position, and the player is handed to GameManager.GameOver. It then shakes the camera, plays a
 * hit sound and knocks the owner back. Update keeps the health bar fill in step with health.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSystem : MonoBehaviour
{
    [Header("SFX")]
    AudioManager _audioManager;

    [Header("Components")]
    public Rigidbody _rb;

    private bool _isPlayer;

    public float totalHealth;

    public CameraController cam;

    [Header("PlayerSpecific")]
    [SerializeField]
    private Image _healthImage;
    private float _curHealth;

    public float GetCurHealth { get => _curHealth; }

    private Canvas _canvas;

    public GameObject nukePrefab;
    Vector3 spawnPosition;

    private void Awake()
    {
        cam = FindObjectOfType<CameraController>();
        _audioManager = FindObjectOfType<AudioManager>();
        _rb = GetComponent<Rigidbody>();
        _curHealth = totalHealth;
        // Kept as the place where the boss nuke appears, which is not where the boss dies.
        spawnPosition = transform.position;

        if (transform.tag == "Player")
        {
            _isPlayer = true;
        }
        else
        {
            // Enemies find their bar and canvas among their children. If several match, the last
            // one found is used.
            foreach (Transform child in GetComponentsInChildren<Transform>())
            {
                if (child.tag == "HealthBar")
                {
                    _healthImage = child.GetComponent<Image>();
                }
            }

            foreach (RectTransform element in GetComponentsInChildren<RectTransform>())
            {
                if (element.gameObject.GetComponent<Canvas>() != null)
                {
                    _canvas = element.gameObject.GetComponent<Canvas>();
                    Debug.Log("Add canvas");
                }
            }
        }
    }

    /// <summary>
    /// amount is a magnitude, and isPositive chooses heal or damage. Health is clamped to
    /// 0..totalHealth, so 10 health taking 25 lands on 0. Once dead, or disabled by game over, it
    /// takes no more changes.
    /// </summary>
    public void ChangeHealth(Transform attacker, float amount, bool isPositive = false)
    {
        if (!enabled || _curHealth == 0f)
        {
            return;
        }

        if (isPositive)
        {
            _curHealth = Mathf.Clamp(_curHealth + amount, 0, totalHealth);
        }
        else
        {
            _curHealth = Mathf.Clamp(_curHealth - amount, 0, totalHealth);
        }

        if (_curHealth == 0f)
        {
            if (_isPlayer == false)
            {
                if (GetComponent<Enemy>().isBoss)
                {
                    Destroy(gameObject);
                    SpawnNukeObject();
                }

                _audioManager.PlaySFX("enemyDeath");
                Destroy(gameObject);
            }
            else
            {
                GameManager.Instance.GameOver();
            }
        }

        // This runs even on the call that kills, and also for healing, so a pickup shakes the
        // camera and pushes the player away from the pickup.
        if (_isPlayer == true)
        {
            cam.shakeMod = 2f;
            cam.startShake = true;
            _audioManager.PlaySFX("enemyAttack");
            Knockback(attacker);
        }
        else
        {
            cam.shakeMod = 1f;
            cam.startShake = true;
            _audioManager.PlaySFX("playerAttack");
            Knockback(attacker);
        }
    }

    public void Knockback(Transform attacker)
    {
        if (_rb != null)
        {
            Debug.Log("Doink!");
            // Points from this object toward the attacker, and with y zeroed the push goes the
            // opposite way. An attacker at +x gives force (-50, 50, 0). If both share a position,
            // only the upward 50 remains.
            Vector3 directionVector = attacker.position - transform.position;

            Debug.Log("From: " + directionVector.x + ", " + directionVector.z);
            directionVector.y = 0;
            Debug.Log(directionVector.normalized.ToString());

            Vector3 force = new Vector3(-directionVector.normalized.x * 50, 50, -directionVector.normalized.z * 50);
            _rb.AddForce(force, ForceMode.Impulse);
        }
    }

    private void Update()
    {
        // For example, 30 of 120 health fills a quarter of the bar.
        _healthImage.fillAmount = _curHealth / totalHealth;
        if (!_isPlayer)
        {
            // Enemy bars turn toward the main camera every frame.
            _canvas.transform.LookAt(Camera.main.transform);
        }
    }

    private void SpawnNukeObject()
    {
        Instantiate(nukePrefab, spawnPosition, Quaternion.identity);
    }
}
