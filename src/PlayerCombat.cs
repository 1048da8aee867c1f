/*
 * Handles the player's weapon: equipping it from a pickup in front of them, melee swings and the
 * durability UI. Update keeps the held model on its slot, refreshes the durability bar, reads
 * isAttacking from the animator and re-aims the pickup ray. An attack input plays the attack clip
 * and runs a timed window in which hitboxActive is true. WeaponInstance reads that flag through
 * the static Instance to enable its collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PlayerCombat : MonoBehaviour
{
    public static PlayerCombat Instance;

    [Header("Components")]
    public Animator _anim;

    public AnimationClip Player_IDLE;
    public AnimationClip Player_ATTACK;

    [Header("Weapon")]
    public Weapon weaponData;

    public GameObject heldWeapon;

    public GameObject heldWeaponSlot;
    public GameObject heldWeaponModel;

    public WeaponInstance weaponInstance;

    [Header("Pick Up")]
    public float pickUpRange;

    public GameObject selectedPickUp;
    public LayerMask pickUpLayer;

    [Header("Durability")]
    [SerializeField]
    private Image _durabilityBar;

    [SerializeField]
    private Image _weaponImage;

    [SerializeField]
    private GameObject _weaponUI;

    public bool isAttacking;
    public bool hitboxActive;

    public List<GameObject> hits;

    private void Awake()
    {
        // The latest instance to wake becomes Instance, which WeaponInstance relies on.
        if (Instance != this)
        {
            Instance = this;
        }

        isAttacking = false;
        hitboxActive = false;
    }

    public void Attack(InputAction.CallbackContext context)
    {
        // isAttacking mirrors the animator, so a new swing is accepted only once the attack state
        // has left layer 0.
        if (context.performed && isAttacking == false && heldWeapon != null)
        {
            _anim.speed = weaponData.animationSpeedMultiplier;
            _anim.Play(Player_ATTACK.name);
            StartCoroutine(Attack());
        }
    }

    public void PickUp(InputAction.CallbackContext context)
    {
        if (context.performed == true && selectedPickUp != null)
        {
            // Marking the pickup lets a SpawnPoint that watches it begin its countdown.
            selectedPickUp.GetComponent<WeaponPickUp>().hasBeenPickedUp = true;

            if (heldWeapon != null)
            {
                // The previous weapon is unparented and stays in the scene; only the reference is
                // dropped.
                heldWeapon.transform.parent = null;
                heldWeapon = null;
            }

            weaponData = selectedPickUp.GetComponent<WeaponPickUp>().data;

            // The model is spawned under the slot and given a WeaponInstance built from the same
            // weapon asset.
            heldWeapon = Instantiate(weaponData.model, heldWeaponSlot.transform);
            heldWeapon.AddComponent<WeaponInstance>();

            heldWeapon.GetComponent<WeaponInstance>().Init(weaponData);
            weaponInstance = heldWeapon.GetComponent<WeaponInstance>();

            SetWeaponUI(true);

            Destroy(selectedPickUp.gameObject);
        }
    }

    public void SetWeaponUI(bool enabled)
    {
        if (enabled == true)
        {
            _weaponUI.SetActive(true);
            _weaponImage.sprite = weaponData.icon;
        }
        else
        {
            _weaponUI.SetActive(false);
        }
    }

    private void UpdateWeaponUI()
    {
        // For example, 15 of 60 durability fills a quarter of the bar.
        _durabilityBar.fillAmount = weaponInstance.currentDurability / weaponData.totalDurability;
    }

    private void Update()
    {
        if (heldWeapon != null)
        {
            heldWeapon.transform.position = heldWeaponSlot.transform.position;
            heldWeapon.transform.rotation = heldWeaponSlot.transform.rotation;
            UpdateWeaponUI();
        }
        isAttacking = _anim.GetCurrentAnimatorStateInfo(0).IsName(Player_ATTACK.name);

        CheckPickup();

        // Falling below y = -15 counts as death, and GameOver is requested every frame while the
        // player stays below.
        if (transform.position.y < -15f)
        {
            GameManager.Instance.GameOver();
        }
    }

    private void CheckPickup()
    {
        // Get the current position of the object that the script is attached to
        Vector3 currentPosition = new Vector3(transform.position.x, 0.5f, transform.position.z);

        // Check if there's a collider in front of the current position
        if (Physics.Raycast(new Ray(currentPosition, transform.forward), out RaycastHit result, pickUpRange, pickUpLayer))
        {
            // Do something if there's a collider in front
            selectedPickUp = result.collider.gameObject;
        }
        else
        {
            // Do something if there's no collider in front
            selectedPickUp = null;
        }
    }

    private IEnumerator Attack()
    {
        Debug.Log("Charge");
        // Wind-up and swing scale with the weapon's speed multiplier: at 2, the hitbox opens after
        // 0.15 s and stays open for 0.05 s.
        yield return new WaitForSeconds(0.3f / weaponData.animationSpeedMultiplier);

        Debug.Log("Swing");
        hitboxActive = true;
        yield return new WaitForSeconds(0.1f / weaponData.animationSpeedMultiplier);

        Debug.Log("Swoosh");
        hitboxActive = false;

        yield return null;
    }

    private void OnDrawGizmosSelected()
    {
        // Mirrors the ray in CheckPickup so its range can be seen in the editor.
        Vector3 pos = new Vector3(transform.position.x, 0.5f, transform.position.z);

        Gizmos.color = Color.red;
        Vector3 direction = transform.TransformDirection(Vector3.forward) * pickUpRange;
        Gizmos.DrawRay(pos, direction);
    }

    private void CheckHits()
    {
        if (hitboxActive == true)
        {
        }
    }
}
