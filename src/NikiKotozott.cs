/*
 * Runs a sequence in which input swings this object through the hooked rigidbody kampoRigid. Start
 * makes it the camera target, hides the Player object and turns off speaking and saving, and
 * Update turns Left/Right into sideways force and animator states. Jump frees the object only
 * while it is inside an "escapeZone" trigger. Touching a "torheto" trigger breaks that object and
 * deactivates this one.
 */
using UnityEngine;

public class NikiKotozott : MonoBehaviour
{
    public Rigidbody2D kampoRigid;
    public Animator myAnimator;
    /// <summary>
    /// Set and cleared by the trigger callbacks, which match the collider's GameObject name rather
    /// than its tag.
    /// </summary>
    bool inEscapeZone;
    public Collider2D kampoCollider;
    public AudioSource lancHang;

    // Use this for initialization
    void Start()
    {
        CamControll.instance.target = this.gameObject;
        kampoCollider.enabled = true;

        Player.instance.gameObject.SetActive(false);

        TheGame.playerCanSpeak = false;
        TheGame.canSave = false;

        CamControll.instance.ShowInfo(
            InfoZone.CheckLength(
                InfoZone.FilterOutKeyCodes(Languange.GetText(Languange.GetMD5("A \"#Left#\" és a \"#Right#\" gombokkal hintázól. A \"#Jump#\" pedig rugsz."), Options.instance.languange))));
    }

    // Update is called once per frame
    void Update()
    {
        // While control is off, the chain sound, force and animation all stop updating, and the
        // state integer keeps its last value.
        if (TheGame.playerControll == false)
        {
            return;
        }

        if (HInput.Key("Right") || HInput.Key("Left"))
        {
            if (lancHang.isPlaying == false)
            {
                lancHang.Play();
            }
        }

        // A unit force is added every frame the key is held, and Right wins when both keys are
        // pressed. Animator state 3 means right and 2 means left.
        if (HInput.Key("Right"))
        {
            myAnimator.SetInteger("state", 3);
            kampoRigid.AddForce(new Vector2(1, 0), ForceMode2D.Force);
        }
        else if (HInput.Key("Left"))
        {
            myAnimator.SetInteger("state", 2);
            kampoRigid.AddForce(new Vector2(-1, 0), ForceMode2D.Force);
        }
        else
        {
            // Releasing both keys sets state 1, but a state still at 0 stays 0, so 1 only appears
            // after the first swing.
            if (myAnimator.GetInteger("state") != 0)
            {
                myAnimator.SetInteger("state", 1);
            }
        }

        if (HInput.KeyDown("Jump"))
        {
            myAnimator.SetTrigger("ugrik");
            if (inEscapeZone == true)
            {
                // Unparenting keeps the world position, and turning off kinematic lets gravity and
                // collisions move the object from there.
                this.gameObject.transform.SetParent(null);
                GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }

        if (HInput.KeyUp("QuickSave"))
        {
            TheGame.instance.GameMessage("You Can't save now.", 3f);
        }

    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name == "escapeZone")
        {
            inEscapeZone = true;
        }

        if(collider.tag == "torheto") {

            // Assumes every "torheto" collider carries a Torheto component. The camera shake
            // starts before this object is deactivated.
            collider.gameObject.GetComponent<Torheto>().Tores();
            CamControll.instance.CameraShake(0.2f, 0.5f);
            this.gameObject.SetActive(false);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {

        if (collider.name == "escapeZone")
        {
            inEscapeZone = false;
        }

    }
}
