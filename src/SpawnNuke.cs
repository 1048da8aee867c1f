/*
 * Spawns the nuke prefab here when the Player first enters the trigger.
 */
using UnityEngine;

public class SpawnNuke : MonoBehaviour
{
    public GameObject nukePrefab;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            SpawnNukeObject();
        }
    }

    private void SpawnNukeObject()
    {
        Instantiate(nukePrefab, transform.position, Quaternion.identity);
        // Removes only this component, so the trigger fires once while the object remains.
        Destroy(this);
    }
}
