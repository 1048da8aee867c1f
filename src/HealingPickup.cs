/*
 * When the Player touches it, heals them by amount through the same path as damage, then removes
 * itself.
 */
using UnityEngine;

public class HealingPickup : MonoBehaviour
{
    [SerializeField]
    float amount;

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            other.transform.GetComponent<HealthSystem>().ChangeHealth(gameObject.transform, amount, true);
            Destroy(gameObject);
        }
    }
}
