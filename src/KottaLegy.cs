/*
 * Moves a UI element to a target local position over a set time, and controls the visibility,
 * colour and width of a cover child object. GoTo only records the target and the duration; Update
 * does the movement each frame until arrival or timeout, then snaps to the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class KottaLegy : MonoBehaviour
{
    public Vector3 target;
    public bool inMotion = false;
    public float timeLeft;
    public float minDistance = 0.1f;

    public GameObject cover;
    public Color redCoverColor;
    public Color greenCoverColor;


    /// <summary>
    /// The Vector2 target becomes a Vector3 with z of 0. Calling again mid-move replaces both the
    /// target and the remaining time.
    /// </summary>
    public void GoTo(Vector2 coordinates,float inTime)
    {
        target = coordinates;
        inMotion = true;
        timeLeft = inTime;
    }

    public void TurnCover(bool on)
    {
        if (on)
        {
            cover.SetActive(true);
        }
        else
        {
            cover.SetActive(false);
        }
    }

    public void GreenCover()
    {
        cover.GetComponent<Image>().color = greenCoverColor;
    }

    public void RedCover()
    {
        cover.GetComponent<Image>().color = redCoverColor;
    }

    public void ChangeCoverSize(float newSize)
    {
        // sizeDelta returns a copy of the struct, so the new width takes effect only when it is
        // assigned back.
        Vector2 aktSize = cover.GetComponent<RectTransform>().sizeDelta;
        aktSize.x = newSize;
        cover.GetComponent<RectTransform>().sizeDelta = aktSize;
    }

    private void Update()
    {
        if (inMotion)
        {
            float dist = Vector3.Distance(gameObject.transform.localPosition, target);
            if(dist < minDistance || timeLeft <= 0)
            {
                inMotion = false;
                gameObject.transform.localPosition = target;
            }
            else
            {
                Vector3 vec = target - gameObject.transform.localPosition;
                vec.Normalize();
                // Flips scale.x so its sign ends up opposite to the x direction of travel: moving
                // right leaves it negative.
                if ((vec.x < 0 && gameObject.transform.localScale.x < 0) ||(vec.x > 0 && gameObject.transform.localScale.x > 0))
                {
                    Vector3 aktScale = gameObject.transform.localScale;
                    aktScale.x *= -1;
                    gameObject.transform.localScale = aktScale;
                }

                // Each frame covers the share deltaTime/timeLeft of the remaining distance, so
                // arrival lands close to when timeLeft runs out. With 10 units left, 2 s left and
                // a 0.1 s frame, the step is 0.5 units. Unscaled time keeps it moving while the
                // time scale is 0.
                gameObject.transform.localPosition += (Time.unscaledDeltaTime / timeLeft)*dist*vec;
                timeLeft -= Time.unscaledDeltaTime;
            }
        }
    }
}
