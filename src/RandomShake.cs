/*
 * Shakes this object in place: every frame for shakeDuration seconds it sets the local position to
 * a random offset of up to shakeStrength on each axis from where the shake began, then puts it
 * back there.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A short shake of the local position that ends where it began.
/// </summary>
public class RandomShake : MonoBehaviour
{
    public float shakeDuration = 0.3f;
    public float shakeStrength = 0.1f;

    public void PlayShake()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        Vector3 origin = transform.localPosition;
        float time = 0f;

        while (time < shakeDuration)
        {
            transform.localPosition = origin + new Vector3(Random.Range(-shakeStrength, shakeStrength),
                Random.Range(-shakeStrength, shakeStrength), Random.Range(-shakeStrength, shakeStrength));
            time += Time.deltaTime;
            yield return null;
        }

        transform.localPosition = origin;
    }
}
