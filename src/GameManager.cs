/*
 * Holds the global Instance and handles scene flow. StartGame loads build index 1 and EndGame
 * quits. GameOver runs a death sequence that disables the player's movement, combat and health
 * components and throws the body with a random impulse and spin, then loads build index 0 after 4
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameObject player;

    void Awake()
    {
        // The latest GameManager to run Awake becomes Instance.
        if (Instance != this)
        {
            Instance = this;
        }
    }

    public void StartGame()
    {
        SceneManager.LoadScene(1);
    }

    public void EndGame()
    {
        Application.Quit();
    }

    public void GameOver()
    {
        StartCoroutine("Death");
    }

    IEnumerator Death()
    {
        player.GetComponent<Rigidbody>().freezeRotation = false;
        player.GetComponent<PlayerMovement>().enabled = false;
        player.GetComponent<PlayerCombat>().enabled = false;
        // Disabling HealthSystem makes its ChangeHealth ignore further hits during the sequence.
        player.GetComponent<HealthSystem>().enabled = false;

        Vector3 directionForce = new Vector3(Random.Range(10f, 0f), Random.Range(200f, 50f), Random.Range(10f, 0f));
        Vector3 turnForce = new Vector3(Random.Range(180f, -180f), Random.Range(360f, 0f), Random.Range(180f, -180f));

        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        player.GetComponent<Rigidbody>().AddForce(directionForce, ForceMode.Impulse);
        player.GetComponent<Rigidbody>().AddTorque(turnForce, ForceMode.Impulse);

        yield return new WaitForSeconds(4f);
        SceneManager.LoadScene(0);
        yield return null;
    }
}
