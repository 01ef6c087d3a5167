/*
 * Jitters the object's position for a time after an optional delay. Shake starts a coroutine, and
 * each step removes the previous random offset before applying a new one, so other movement is
 * kept and no drift builds up. A duration of 0 shakes until StopShake. At the end the last offset
 * is removed.
 */
using UnityEngine;
using System.Collections;

public class ObjectShaker : MonoBehaviour
{
    [HideInInspector]
    public bool shaking = false;
    [Header("Settings:")]
    [Range(0, 2)]
    public float amplitude = 0.05f;
    [Range(0, 10)]
    public float duration;
    [Range(0, 10)]
    public float delay = 0f;
    public bool shakeVertical = true;
    public bool shakeHorizontal = true;


    public void Shake()
    {
        shaking = true;
        // Each call starts its own coroutine; the shaking flag is only set here and in StopShake.
        StartCoroutine(ShakeEnum(amplitude, duration, delay));
    }

    public void StopShake()
    {
        shaking = false;
        StopAllCoroutines();
    }

    IEnumerator ShakeEnum(float amplitude, float duration, float delay)
    {
        float curDur = 0;
        float xPos = 0;
        float yPos = 0;
        float waitTime = 0;
        yield return new WaitForSeconds(delay);
        Vector3 curPos;
        // duration 0 makes this loop run until StopShake ends it.
        while (curDur < duration || duration == 0)
        {
            // Subtracting the last offset from the current position keeps any movement made since
            // then by other code.
            curPos = gameObject.transform.position;
            curPos.x -= xPos;
            curPos.y -= yPos;
            if (shakeHorizontal)
            {
                // Random.value * 2 - 1 is in -1..1, so offsets run from -amplitude to amplitude.
                xPos = (Random.value * 2 - 1) * amplitude;
            }
            if (shakeVertical)
            {
                yPos = (Random.value * 2 - 1) * amplitude;
            }
            curPos.x += xPos;
            curPos.y += yPos;
            gameObject.transform.position = curPos;
            // Steps wait a random 0 to 0.05 s and curDur adds up these waits, so duration 1 takes
            // about 40 steps on average.
            waitTime = Random.value * 0.05f;
            curDur += waitTime;
            yield return new WaitForSeconds(waitTime);
        }
        // Removes the final offset, leaving the object where it would be without shaking.
        curPos = gameObject.transform.position;
        curPos.x -= xPos;
        curPos.y -= yPos;
        gameObject.transform.position = curPos;

    }

}
