using UnityEngine;

public class WeaponPickUp : MonoBehaviour
{
    [HideInInspector]
    public bool hasBeenPickedUp = false;

    public Weapon data;

    public Weapon[] allData;

    private void Awake()
    {
        // Generate a random index for the array
        int randomIndex = Random.Range(0, allData.Length);

        // Pick the random element
        data = allData[randomIndex];
    }
}
