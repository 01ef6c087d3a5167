/*
 * Controls a flying form of the character. Awake registers it in the static instance and Start
 * makes it the camera target. Each frame, PlayerControll moves it only in directions the
 * CircleCast in isFreeToGo finds open. AnimControll then copies the resulting state into the
 * Animator and flips facing, followed by random idle triggers and a mouse check that can end the
 * form through Player.SetNikiFly(false). Explode replaces the object with the exploding prefab and
 * damages the player, and contacts with some bodies are switched off for myAktiveCollider.
 */
using UnityEngine;

public class NikiLegy : MonoBehaviour
{

    public enum State { Idle, Elore, Fel, Le }

    /// <summary>
    /// Each Awake overwrites this, so the most recently awakened one is the one other code reaches.
    /// </summary>
    public static NikiLegy instance;

    /// <summary>
    /// Holds the spawned explosion; a non-null value means Explode has already run.
    /// </summary>
    GameObject myPrefab;

    public State state;
    Animator myAnim;
    public TextingCanvas myTextingCanvas;

    public GameObject explodingPrefab;
    public Collider2D myAktiveCollider;

    [Header("---Settings---")]
    public float flySpeed = 4;

    /// <summary>
    /// Upward moves are skipped once y reaches this world height.
    /// </summary>
    public float highLimit = 40;

    public float chanceToPotroh = 0.1f;
    public float chanceToPislog = 0.1f;

    /// <summary>
    /// Serves as both the look-ahead distance for the movement casts and the click radius in
    /// ItemHandle.
    /// </summary>
    public float raycastDist = 1.5f;

    void Awake()
    {
        instance = this;
    }

    public void Explode()
    {

        // Destroy only takes effect at the end of the frame. This guard stops a second call in the
        // same frame from spawning another explosion and damaging the player again.
        if (myPrefab != null)
        {
            return;
        }

        myPrefab = Instantiate(explodingPrefab);
        myPrefab.transform.position = gameObject.transform.position;
        // Copying the scale keeps the debris mirrored the same way the fly was facing.
        myPrefab.transform.localScale = gameObject.transform.localScale;

        Player.instance.AddDamage(5, Player.DieOf.FlyExplode); //KILL PLAYER-5HP
        Destroy(this.gameObject);
    }
    // Use this for initialization
    void Start()
    {
        if (CamControll.instance.target != gameObject)
        {
            CamControll.instance.target = gameObject;
        }

        myAnim = gameObject.GetComponent<Animator>();
        if(myAnim == null) {
            Debug.Log("<color=red>Nincs Animator komponens, nikiLegy-en.</color>");
        }
    }

    // Update is called once per frame
    void Update()
    {
        PlayerControll();
        AnimControll();
        TryPislog();
        TryPotroh();
        ItemHandle();
    }

    public void Say(string toSay)
    {
        myTextingCanvas.Say(toSay);
    }

    void PlayerControll()
    {

        // State is rebuilt from input every frame. It stays Idle when nothing is held or when
        // every pressed direction is blocked.
        State toState = State.Idle;

        if (HInput.KeyUp("QuickSave"))
        {
            TheGame.instance.GameMessage("You Can't save now.", 3f);
        }

        // Left wins over Right when both are held, and Up wins over Down.
        if (HInput.Key("Left"))
        {
            if (isFreeToGo(Vector2.left, raycastDist))
            {
                toState = State.Elore;
                gameObject.transform.Translate(Vector3.left * flySpeed * Time.deltaTime);
            }
        }
        else if (HInput.Key("Right"))
        {
            if (isFreeToGo(Vector2.right, raycastDist))
            {
                toState = State.Elore;
                gameObject.transform.Translate(Vector3.right * flySpeed * Time.deltaTime);
            }
        }

        // The vertical result overwrites Elore, so holding Up and Left gives Fel while still
        // moving left.
        if (HInput.Key("Up"))
        {
            if (isFreeToGo(Vector2.up, raycastDist))
            {
                toState = State.Fel;
                // At the ceiling the state stays Fel, so the up animation plays without any
                // movement. Example: highLimit 40 and y 40.2 gives no step.
                if (gameObject.transform.position.y < highLimit)
                {
                    gameObject.transform.Translate(Vector3.up * flySpeed * Time.deltaTime);
                }
            }
        }
        else if (HInput.Key("Down"))
        {
            if (isFreeToGo(Vector2.down, raycastDist))
            {
                toState = State.Le;
                gameObject.transform.Translate(Vector3.down * flySpeed * Time.deltaTime);
            }
        }

        state = toState;

    }

    void ItemHandle() { // USE OF THE ITEM

        // Acts on left-button release only when the picked item's id is "legyKabalaOff" and the
        // click lands within raycastDist in x and y. Example: with 1.5, a click 1.2 away ends the
        // form and a click 2 away does nothing.
        if (Input.GetMouseButtonUp(0))
        {

            if (TheGame.instance.pickedObj != null)
            {
                if (TheGame.instance.pickedObj.id == "legyKabalaOff")
                {

                    Vector3 mouseClickedPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (Vector2.Distance(new Vector2(mouseClickedPos.x, mouseClickedPos.y),
                        new Vector2(gameObject.transform.position.x, gameObject.transform.position.y)) < raycastDist)
                    {
                        if (Player.instance != null)
                        {
                            Player.instance.SetNikiFly(false);
                        }
                    }
                }
            }
        }

    }

    //valamilyen irányba tud-e repülni, ha csak raycast blocker van elötte, akkor nem
    bool isFreeToGo(Vector2 way, float distance)
    {
        bool toReturn = true;

        Vector2 circOrgin = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
        // The circle has radius 0.5 and only hits colliders on the "Rayer" layer. Only the nearest
        // hit is checked, so a Platform in front hides any blocker behind it.
        RaycastHit2D hit = Physics2D.CircleCast(circOrgin, 0.5f, way, distance, LayerMask.GetMask("Rayer"));

        if (hit.collider != null)
        {
            if (hit.collider.tag == "blocker" || hit.collider.tag == "talaj")
            {
                // A collider with a Platform component never blocks, even when tagged "blocker" or
                // "talaj".
                if (hit.collider.GetComponent<Platform>() == null)
                {
                    toReturn = false;
                }
            }
        }

        //DEBUG
        Vector3 raychast = new Vector3(circOrgin.x, circOrgin.y, 0);
        Vector3 raychast2 = raychast + (new Vector3(way.x, way.y, 0) * distance);
        Color dircol = Color.green;
        if (toReturn == false)
        {
            dircol = Color.red;
        }

        // The line is drawn for one frame, green when the way is free and red when it is blocked.
        Debug.DrawLine(raychast, raychast2, dircol);

        return toReturn;
    }


    void OnCollisionEnter2D(Collision2D collision)
    {

        // IgnoreCollision only affects later contacts, so the first contact with a Platform,
        // PsychoFater or HingeJoint2D body still happens; after that the pair stays ignored.
        if (collision.collider.tag == "talaj")
        {
            if (collision.collider.GetComponent<Platform>() != null)
            {
                //platfomra azt mondtuk hogy nem ütközik
                Physics2D.IgnoreCollision(collision.collider, myAktiveCollider);
            }
        }
        else if (collision.collider.GetComponent<PsychoFater>() != null)
        {
            //ez io mondja hogy csak pici és félbevágva bír felmenni.
            Physics2D.IgnoreCollision(myAktiveCollider, collision.collider);
        }
        else if (collision.collider.GetComponent<HingeJoint2D>())
        {
            Physics2D.IgnoreCollision(myAktiveCollider, collision.collider);
        }


    }

    void AnimControll()
    {
        // moveWay uses 0 for sideways, 1 for up and -1 for down, and is only written while moving.
        switch (state)
        {
            case State.Idle:
                myAnim.SetBool("moveing", false);
                break;
            case State.Elore:
                myAnim.SetBool("moveing", true);
                myAnim.SetInteger("moveWay", 0);
                break;
            case State.Fel:
                myAnim.SetBool("moveing", true);
                myAnim.SetInteger("moveWay", 1);
                break;
            case State.Le:
                myAnim.SetBool("moveing", true);
                myAnim.SetInteger("moveWay", -1);
                break;
        }

        //ha az irány bentlévő irány mondja hogy balra akkor megfordulunk
        if ((HInput.Key("Left") && !isSeeLeft()) || (HInput.Key("Right") && isSeeLeft() && !HInput.Key("Left")))
        {
            Megfordul();
        }
    }

    void Megfordul()
    {
        Vector3 sc = gameObject.transform.localScale;
        sc.x *= -1;
        gameObject.transform.localScale = sc;
    }

    bool isSeeLeft()
    {
        if (gameObject.transform.localScale.x > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //próbáljon meg pislogni
    void TryPislog()
    {
        // Per-frame chance scaled by Time.deltaTime, so 0.1 gives about one "pislog" trigger every
        // ten seconds.
        if (Random.value < (chanceToPislog * Time.deltaTime))
        {
            myAnim.SetTrigger("pislog");
        }
    }

    //próbáljon meg potroh animációt játszani
    void TryPotroh()
    {
        // Rolled independently of "pislog", so both triggers can fire in the same frame.
        if (Random.value < (chanceToPotroh * Time.deltaTime))
        {
            myAnim.SetTrigger("potroh");
        }
    }
}
