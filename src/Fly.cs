/*
 * A small ambient fly that moves forward along its local up axis every frame and jitters its
 * heading randomly. When its localPosition leaves the square of plus or minus range, a coroutine
 * turns it 270 degrees one way and 90 back, for a net turn of about 180. While isTurning is set,
 * no further turn or jitter is started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fly : MonoBehaviour
{
    [Header("Légy beállítások:")]
    [Range(1f, 10f)]
    public float speed = 6;
    [Range(500, 2000)]
    public int turnable = 1000;
    [Range(0f, 10f)]
    public float range = 3;

    private bool isTurning;

    // Update is called once per frame
    void Update()
    {
        GoFoward();
        // Movement continues during a turn, but the bounds check and jitter pause.
        if (!isTurning) TulMessze();
    }
    void TulMessze()
    {
        // The bounds are in parent-local space, so a range of 3 allows plus or minus 3 on each
        // axis around the parent.
        if (this.gameObject.transform.localPosition.x > range || this.gameObject.transform.localPosition.x < -range || this.gameObject.transform.localPosition.y > range || this.gameObject.transform.localPosition.y < -range)
        {
            if (Random.value < 0.49)
                TurnBack(true);
            else
                TurnBack(false);
        }
        else
        {
            FreeFly();
        }
    }
    void FreeFly()
    {
        // At 1000 degrees per second and 60 fps, each frame jitters the heading by about 17
        // degrees.
        if (Random.value < 0.5f)
            this.gameObject.transform.Rotate(new Vector3(0f, 0f, 1f), turnable * Time.deltaTime, Space.World);
        else
            this.gameObject.transform.Rotate(new Vector3(0f, 0f, 1f), -turnable * Time.deltaTime, Space.World);
    }
    void GoFoward()
    {
        this.gameObject.transform.Translate(Vector3.up * Time.deltaTime * speed, Space.Self);
    }
    void TurnBack(bool left)
    {
        StartCoroutine(TurnBackEnum(left));
    }
    /// <summary>
    /// The counter is advanced before rotating, so the final step can overshoot 270 or 90 slightly.
    /// At 1000 degrees per second and 60 fps, the first loop takes about 17 frames.
    /// </summary>
    IEnumerator TurnBackEnum(bool left)
    {
        isTurning = true;
        float rotated = 0f;
        while (rotated < 270f)
        {
            rotated += turnable * Time.deltaTime;
            if (left) this.gameObject.transform.Rotate(new Vector3(0f, 0f, 1f), turnable * Time.deltaTime, Space.World);
            else this.gameObject.transform.Rotate(new Vector3(0f, 0f, 1f), -turnable * Time.deltaTime, Space.World);
            // Resumes once per frame after rendering.
            yield return new WaitForEndOfFrame();
        }
        rotated = 0;
        while (rotated < 90f)
        {
            rotated += turnable * Time.deltaTime;
            if (left) this.gameObject.transform.Rotate(new Vector3(0f, 0f, 1f), -turnable * Time.deltaTime, Space.World);
            else this.gameObject.transform.Rotate(new Vector3(0f, 0f, 1f), turnable * Time.deltaTime, Space.World);
            yield return new WaitForEndOfFrame();
        }
        isTurning = false;
    }
}
