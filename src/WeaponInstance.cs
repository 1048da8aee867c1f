/*
 * Runtime state of the held melee weapon. Init copies damage and durability from the asset, and
 * Update ties the collider to PlayerCombat's swing window. Each Enemy it touches takes damage and
 * wears the weapon down until it breaks.
 */
using UnityEngine;

public class WeaponInstance : MonoBehaviour
{
    private float _damage;

    public float currentDurability;
    private float _totalDurability;

    private float _durabilityLostOnHit;

    public void Init(Weapon weaponData)
    {
        _totalDurability = weaponData.totalDurability;
        currentDurability = _totalDurability;

        _durabilityLostOnHit = weaponData.durabilityLostOnHit;

        _damage = weaponData.damage;
    }

    private void Update()
    {
        // Needs a Collider on the weapon model and a live PlayerCombat.Instance.
        GetComponent<Collider>().enabled = PlayerCombat.Instance.hitboxActive;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Enemy")
        {
            other.gameObject.GetComponent<HealthSystem>().ChangeHealth(gameObject.transform, _damage);

            DurabilityChange(_durabilityLostOnHit);
        }
    }

    private void DurabilityChange(float amount, bool isPositive = false)
    {
        if (isPositive == false)
        {
            currentDurability = Mathf.Clamp(currentDurability - amount, 0, _totalDurability);
        }
        else
        {
            currentDurability = Mathf.Clamp(currentDurability + amount, 0, _totalDurability);
        }

        // For example, 10 durability losing 3 per hit goes 7, 4, 1, 0, so the fourth hit breaks
        // it, clearing the UI and the player's held weapon.
        if (currentDurability <= 0f)
        {
            PlayerCombat.Instance.SetWeaponUI(false);
            PlayerCombat.Instance.heldWeapon = null;
            Destroy(this.gameObject);
        }
    }
}
