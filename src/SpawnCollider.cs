/*
 * Sets a flag once the Player enters this trigger, and the flag stays set; SpawnPoint reads it.
 */
using UnityEngine;

public class SpawnCollider : MonoBehaviour
{
    public bool hasBeenTriggered;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            hasBeenTriggered = true;
        }
    }
}
