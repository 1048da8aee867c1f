/*
 * Follows a target with smoothed motion and shakes on request. Other code sets startShake, and the
 * next Update clears it and starts a shake coroutine, so any number of requests made within one
 * frame start a single shake.
 */
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform camTarget;
    public Vector3 offset;
    public float smoothTime = 0.3f;

    private Vector3 velocity = Vector3.zero;
    public GameObject cam;

    public float duration;
    public bool startShake;

    public AnimationCurve curve;

    public float shakeMod;

    void Update()
    {
        // Smoothly move the camera to follow the target
        if (camTarget != null)
        {
            Vector3 targetPosition = camTarget.position + offset;
            // smoothTime is roughly the seconds taken to close the gap, and velocity carries over
            // between frames so the motion stays continuous.
            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
        }

        if (startShake)
        {
            startShake = false;
            StartCoroutine(Shake());
        }
    }

    private IEnumerator Shake()
    {
        Vector3 startPosition = transform.position;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Strength comes from the curve at normalized time: with duration 0.5, a frame at 0.25
            // s samples the curve at 0.5.
            float strength = curve.Evaluate(elapsedTime / duration);
            transform.position = startPosition + UnityEngine.Random.insideUnitSphere * strength;
            yield return null;
        }

        transform.position = startPosition;
    }
}
