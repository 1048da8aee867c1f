/*
 * Spawns every listed particle prefab at this position and destroys each after its main duration.
 * Once none remain, it destroys itself, first calling GameOver when marked as the boss nuke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnParticleSystem : MonoBehaviour
{
    public ParticleSystem[] particleSystemPrefabs;

    private List<ParticleSystem> spawnedParticleSystems = new List<ParticleSystem>();

    [SerializeField]
    private bool bossNuke;

    void Start()
    {
        foreach (ParticleSystem particleSystemPrefab in particleSystemPrefabs)
        {
            ParticleSystem spawnedParticleSystem = Instantiate(particleSystemPrefab, transform.position, Quaternion.identity);
            spawnedParticleSystems.Add(spawnedParticleSystem);
            StartCoroutine(DestroyParticleSystemWhenFinished(spawnedParticleSystem));
        }
    }

    IEnumerator DestroyParticleSystemWhenFinished(ParticleSystem particleSystem)
    {
        yield return new WaitForSeconds(particleSystem.main.duration);
        Destroy(particleSystem.gameObject);
        // Removing the system from the list is what lets Update detect that all have finished.
        spawnedParticleSystems.Remove(particleSystem);
    }

    private void Update()
    {
        // With an empty prefab list, this happens on the first Update.
        if (spawnedParticleSystems.Count == 0)
        {
            if (bossNuke == true)
            {
                GameManager.Instance.GameOver();
            }

            Destroy(gameObject);
        }
    }
}
