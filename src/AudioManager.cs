/*
 * Plays sound effects by key. PlaySFX matches one of four fixed strings to its clip and plays it
 * as a one-shot on the soundEffects source, so overlapping calls layer rather than cut each other
 * off.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("Sources")]
    public AudioSource backgroundMusic;
    public AudioSource soundEffects;

    [Header("Sound Effects")]
    public AudioClip playerAttack;

    public AudioClip enemyAttack;
    public AudioClip enemyDeath;
    public AudioClip playerWalk;

    public void PlaySFX(string sfx)
    {
        switch (sfx)
        {
            case "playerAttack":
                soundEffects.PlayOneShot(playerAttack);
                break;

            case "enemyAttack":
                soundEffects.PlayOneShot(enemyAttack);
                break;

            case "enemyDeath":
                soundEffects.PlayOneShot(enemyDeath);
                break;

            case "playerWalk":
                soundEffects.PlayOneShot(playerWalk);
                break;

            // Any other key, including null, plays nothing.
            default:
                break;
        }
    }
}
