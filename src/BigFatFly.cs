/*
 * Drives a fly that alternates between idling and walking back and forth around its starting x
 * position, with the animator's "state" integer following the current state. Each frame Update
 * runs the step for that state. While idle, a walk may start at random in the opposite direction;
 * a walk stops past the range on the side it heads to, or on hitting a blocker. Releasing the
 * mouse over the fly while the game's picked object has the matching key swaps the fly for
 * pickableObj.
 */
using UnityEngine;

public class BigFatFly : MonoBehaviour
{
    public enum FatFly { IDLE, WALKS }
    public FatFly state = FatFly.WALKS;

    [Header("Beallitasok:")]
    [Range(0, 10)]
    public float speed = 2f;

    [Range(0, 10)]
    public float range = 4;

    [Range(0, 10)]
    public float idleTimeAvrg = 2;

    [Range(0, 5)]
    public float idleTimeRange = 0.5f;

    [Range(0, 5)]
    public float walkingChance = 1f;
    
    public Animator animator;
    /// <summary>
    /// Starting x position, the centre that range is measured from.
    /// </summary>
    float curPos;

    public string key;
    public GameObject pickableObj;

    void Start ()
    {
        SetState (state);
        curPos = gameObject.transform.position.x;
    }

    void SetState (FatFly toState)
    {
        switch (toState)
        {
            case FatFly.IDLE:
                state = FatFly.IDLE;
                animator.SetInteger("state", 0);
                break;

            case FatFly.WALKS:
                state = FatFly.WALKS;
                animator.SetInteger("state", 1);
                break;
        }
    }

    bool mouseHere;
    private void OnMouseEnter()
    {
        mouseHere = true;
    }

    private void OnMouseExit()
    {
        mouseHere = false;
    }

    void CheckMouse ()
    {
        if (Input.GetMouseButtonUp (0) && mouseHere) {
            MouseUp ();
        }
    }

    void Walking ()
    {
        // Facing is encoded in localScale.x: exactly 1 moves left and any other value moves right;
        // Fordul toggles it between 1 and -1.
        if (gameObject.transform.localScale.x == 1) {
            gameObject.transform.Translate (Vector2.left * speed * Time.deltaTime);
        } else {
            gameObject.transform.Translate (Vector2.right * speed * Time.deltaTime);
        }

        float dist = GetDistance ();
        // A limit stops the fly only while it heads outward. For example, with range 4 and a start
        // x of 0, facing left it idles once x drops below -4, and walking right from there it
        // stops only after x exceeds 4.
        if (dist < -range) {
            if (gameObject.transform.localScale.x == 1) {
                SetState (FatFly.IDLE);
            }
        }

        if (dist > range) {
            if (gameObject.transform.localScale.x == -1) {
                SetState (FatFly.IDLE);
            }
        }
    }

    float GetDistance ()
    {
        return gameObject.transform.position.x - curPos;
    }

    void Fordul ()
    {
        if(gameObject.transform.localScale.x == 1)
        {
            gameObject.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    void WalkingProbe ()
    {
        // The chance is scaled by frame time, so a walk starts on average about walkingChance
        // times per second. The turn sends the fly back toward the side it came from.
        if (Random.value < walkingChance * Time.deltaTime) {
            SetState (FatFly.WALKS);
            Fordul ();
        }
    }

    void MouseUp ()
    {
        GameObject main = GameObject.Find ("TheGame").gameObject;
        TheGame game = main.GetComponent<TheGame> ();
        if(game.pickedObj != null && game.pickedObj.id == key) {
            pickableObj.transform.position = gameObject.transform.position;
            pickableObj.transform.localScale = gameObject.transform.localScale;
            pickableObj.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.tag == "blocker")
        {
            SetState (FatFly.IDLE);
        }
    }
    
    void Update () {
        switch (state) {
            case FatFly.IDLE:
                WalkingProbe ();
                CheckMouse ();
                break;

            case FatFly.WALKS:
                Walking ();
                CheckMouse ();
                break;
        }
    }
}
