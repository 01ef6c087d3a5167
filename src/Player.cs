/*
 * Drives the player character frame by frame in Unity. Update reads HInput keys, measures vertical
 * motion and casts rays behind and ahead to set the blocked flags. It then walks, runs, jumps,
 * pushes "tolhato" objects or steers a slide on "csuzda" ground, mostly by writing the integer
 * "state" parameter of the Animator. Ground contact is tracked across frames, so each landing
 * turns the height dropped into damage through AddDamage, and Die spawns a rag doll and starts
 * loading GameOver. Trigger callbacks keep the activeObjects list of nearby interactables, and
 * CheckActiveList activates at most one of them. UseThis maps item ids to effects; several of
 * these are coroutines that take away TheGame.playerControll and TheGame.canSave, blink the camera
 * or hand the camera to a prefab while this component is disabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Expects an Animator, a BoxCollider2D and a Rigidbody2D on the same GameObject, fetched with
/// GetComponent throughout. Much of the code reaches the player through the static instance that
/// Awake sets rather than through this.
/// </summary>
public class Player : MonoBehaviour
{
    
    // Types:
    public enum PlayerType
    {
        /// <summary>
        /// Niki makes Update cast the side rays one unit below the pivot; Valter casts them at
        /// pivot height.
        /// </summary>
        Niki,
        Valter
    };
    /// <summary>
    /// Update does nothing outside Natural. HalfFly and Fly are entered by SetHalfFly,
    /// SetNikiFlyHead and SetNikiFly, which also disable this component. Save stores the value as
    /// its enum name.
    /// </summary>
    public enum State
    {
        Natural,
        HalfFly,
        Fly
    }
    /// <summary>
    /// Passed to AddDamage and Die. Fall damage is dropped while fallDamage is off, FlyExplode
    /// skips the rag doll, and Fall, Hit, Fire and Shotgun each pick a rag doll effect in Die.
    /// </summary>
    public enum DieOf
    {
        Boss,
        Weapon,
        Fall,
        Fire,
        Natural,
        Hit,
        Shotgun,
        FlyExplode
    }
    // Közvetlen elérhetőség
    public static Player instance;
    /// <summary>
    /// Static and assigned outside this class. IgniteNikiRoutine waits for it and ignites its
    /// RagDoll, and the uvegszilank item sends it a message.
    /// </summary>
    public static GameObject tempPlayer;
    /// <summary>
    /// Parallel to spriteRenderers and filled on the first SetHide(true), so SetHide(false) can
    /// restore each renderer's sorting order and colour by index.
    /// </summary>
    int[] originalShortingOrders;
    Color[] originalSpriteColors;

    //
    // PUBLIC S:
    //
    // Could hide custumizations:
    [Header("Settings")]
    public bool canHide = true;
    /// <summary>
    /// SetHide assigns this colour directly to every cached sprite renderer while hiding.
    /// </summary>
    public Color hideingColorAdd = Color.grey;
    /// <summary>
    /// canRun and canJump are read by the run and jump checks in Update. OzTetemEnum and
    /// InstantOzTetem switch both, and FlyPotroh and LegyPotroh switch canRun.
    /// </summary>
    public bool canRun = true;
    public bool canJump = true;
    public string cantReachText = "Nem érem el.";    
    /// <summary>
    /// Starts at 4. HealthWatch shows blood at 2 and 1, KohogesProba coughs more often as it falls,
    /// and AddDamage calls Die once it drops below 1. The mandarin items heal only at 3 or less, so
    /// they never raise it past 4.
    /// </summary>
    public int health = 4;
    /// <summary>
    /// Last health value that HealthWatch applied. The -1 makes the first call at health 4 switch
    /// the blood objects.
    /// </summary>
    int healthState = -1;
    /// <summary>
    /// When false, AddDamage drops Fall damage before the camera blood effect.
    /// </summary>
    public bool fallDamage = true;
    
    // Speeds and forces:
    [Range(1, 20)]
    public float playerSpeed = 5f;
    /// <summary>
    /// Base run speed. Running adds playerAdditiveSpeed and clamps the sum to playerSpeedCap, so
    /// with 10 and a cap of 14 the extra part never goes above 4.
    /// </summary>
    [Range(1, 20)]
    public float playerRunSpeed = 10f;
    /// <summary>
    /// Growth rate of the run bonus. Each running frame multiplies playerAdditiveSpeed by (1 + this
    /// × deltaTime), so 5 at 50 fps gives ×1.1 per frame.
    /// </summary>
    [Range(1, 20)]
    public float playerGyorsulas = 5f;
    [Range(8, 30)]
    public float playerSpeedCap = 14f;
    /// <summary>
    /// Units per second that both the player and the pushed object move while Tart is held.
    /// </summary>
    [Range(1, 20)]
    public float playerPushSpeed = 2.5f;
    /// <summary>
    /// Length of the side rays in RaycastHatra and RaycastElore.
    /// </summary>
    [Range(0.1f, 10)]
    public float rayDistance = 0.7f;
    /// <summary>
    /// Applied once with AddForce in the default Force mode, so the height reached depends on the
    /// body's mass. Left or Right input adds a quarter of it sideways.
    /// </summary>
    public float jumpForce = 10000;
    [Range(0, 30)]
    public float reachDistance = 5f;
    // Valuables:
    [HideInInspector]
    public List<GameObject> activeObjects = new List<GameObject>();
    /// <summary>
    /// Switched by the ozTetem code together with TheGame.canSave; the QuickSave key in Update
    /// checks TheGame.canSave.
    /// </summary>
    [HideInInspector]
    public bool canSave = true;
    /// <summary>
    /// Prefab that DropLight spawns at the lamp's position.
    /// </summary>
    public GameObject dropLight;
    public State state;
    /// <summary>
    /// kurt is true while the riasztokurt weapon is sounding; Csapkodas sets and clears it.
    /// </summary>
    [HideInInspector]
    public bool kurt = false;
    /// <summary>
    /// ozTetem is true while an ozTetemPrefab instance is attached to myTorzo. It blocks save,
    /// hide, run and jump, and it makes LegyKabala mix items instead of flying.
    /// </summary>
    [HideInInspector]
    public bool ozTetem = false;
    /// <summary>
    /// Run bonus that grows each running frame. It resets to 1 when Futas, Left or Right is
    /// released or a push starts, so every run begins at playerRunSpeed + 1.
    /// </summary>
    float playerAdditiveSpeed = 1f;


    // I am ...
    public PlayerType iAm;
    /// <summary>
    /// Set to a hideingZone trigger entered while not hiding, and cleared when leaving it while
    /// hidden.
    /// </summary>
    [HideInInspector]
    public GameObject myBarrier;
    /// <summary>
    /// Switched by CheckPushLightState while pushing with the light on.
    /// </summary>
    public GameObject secondLight;

    //
    // PUBLIC BODYES:
    //
    [Header("Bodyes:")]
    public Animator animator;
    /// <summary>
    /// Its active flag is saved as flyTor and toggled by FlyPotroh and LegyPotroh; DropArmors
    /// copies it with spiderTorDropPrefab.
    /// </summary>
    public GameObject spiderTorObj;
    public GameObject spiderTorDropPrefab;
    /// <summary>
    /// The active flag of index 0 decides for the whole set in DropArmors, PokArmor and Save.
    /// spiderArmorsDropPrefab must have at least as many entries, matched by index.
    /// </summary>
    public GameObject[] spiderArmors;
    public GameObject[] spiderArmorsDropPrefab;
    public AudioSource stepAudioSource;
    /// <summary>
    /// Needs at least five clips. PlayStepSound uses 0 as the default and 1 to 4 for Wood, Ground,
    /// Metal and Rock.
    /// </summary>
    public AudioClip[] stepSounds;
    public TextingCanvas textingCanvas;
    /// <summary>
    /// Each array needs three entries. HealthWatch shows the first set at health 2 and the second
    /// at health 1.
    /// </summary>
    public GameObject[] bloodLvl1;
    public GameObject[] bloodLvl2;
    public ParticleSystem vertKohog, vertHany;
    public ItemInfo itemInfo;
    /// <summary>
    /// IgniteNikiRoutine plays random entries and removes them from this list, so the list shrinks
    /// while the player burns.
    /// </summary>
    public List<GameObject> tuzek;
    public GameObject ozTetemPrefab;
    public GameObject ozTetemRagDollPref;
    /// <summary>
    /// The instance currently attached to myTorzo. It is destroyed when ozTetem is switched off, or
    /// replaced by a rag doll in Die.
    /// </summary>
    GameObject curOzTetem;
    public GameObject myTorzo;
    /// <summary>
    /// Played when leaving either fly form.
    /// </summary>
    public AudioSource fustAudio;

    //
    // PUBLIC ELSE:
    //
    [Header("Else:")]
    public bool lightOn;
    /// <summary>
    /// Its name is looked up in the inventory before the light may be turned on.
    /// </summary>
    public ShortItem lampItem;
    public bool hideing;
    public bool moveing;
    public bool running;
    /// <summary>
    /// leftBlocked and rightBlocked are written by the behind ray in Update and by ObjEnter and
    /// ObjExit for "blocker" objects ahead. They stop walking toward that side and raise the jump.
    /// </summary>
    public bool leftBlocked;
    public bool rightBlocked;
    /// <summary>
    /// Collider last found by RaycastElore, kept so that ObjEnter runs once when a hit appears and
    /// ObjExit once when the ray loses it.
    /// </summary>
    private Collider2D rayCollider;
    /// <summary>
    /// The BoxCollider2D from Start. Both rays skip it, and DropArmors makes dropped pieces ignore
    /// it.
    /// </summary>
    private Collider2D myCollider;

    //
    // PUBLIC HEALTH TEXTS:
    //
    [Header("---HEALTH TEXTS---")]
    public string hungry;
    public string notHungry;
    
    //
    // HIDEN S:
    // 
    private List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();

    /// <summary>
    /// Vertical displacement over the last window of just over 0.1 seconds, not a rate per second.
    /// Above 0.6 Update sets state 5, and below -0.6 it sets state 6.
    /// </summary>
    public float ySpeed;
    /// <summary>
    /// yTime gathers the time in the current window; zero marks the start of a new window.
    /// </summary>
    float yTime;
    float yStartPos;
    
    /// <summary>
    /// Computed each Natural frame by Grounded. It gates jumping, quick save, ground animation
    /// states and the fall damage check.
    /// </summary>
    public bool grounded;
    
    // Lámpa anim beállítása
    public GameObject lampObj;

    // Falánk Niki
    public GameObject ragDollPrefab;

    [Header("----FLY SETTINGS----")]
    public GameObject halfFlyPrefab;
    /// <summary>
    /// Object spawned from a fly or half-fly prefab, which the camera follows. Leaving the form
    /// moves the player 0.2 above it and destroys it, so it must still exist then.
    /// </summary>
    GameObject fakePlayer;
    /// <summary>
    /// Emits 200 particles each time a fly or half-fly form ends.
    /// </summary>
    public ParticleSystem blackCloud;
    public GameObject flyHeadNikiPrefab;
    public GameObject flyNikiPrefab;
    /// <summary>
    /// True while the mouse is inside the collider box computed in Update; clicks on the player
    /// count only while it is set.
    /// </summary>
    bool mouseHere;

    /// <summary>
    /// celoz mirrors the Animator's celoz flag. Csapkodas sets it on the first frame a weapon other
    /// than pajzs or riasztokurt is held, and clears it when control or the weapon is gone.
    /// </summary>
    [Header("---Csapkodas---")]
    bool celoz;
    /// <summary>
    /// Instance of a TheGame.fegyverek prefab parented to fegyverTartoKez. GetSpriteRenderers skips
    /// it.
    /// </summary>
    public GameObject myWeapon;
    public Transform fegyverTartoKez;

    // Levegőben eltöltött idő
    float inAirTimer;
    /// <summary>
    /// inAirBegin is the height where the current drop started; it is reset while rising fast and
    /// when leaving the ground. inAirTimer holds a start time while airborne and the elapsed
    /// seconds after landing.
    /// </summary>
    float inAirBegin;
    float inAirEnd;

    /// <summary>
    /// Sound and particles switched on by Grounded when a csuzda is touched, and off in Update once
    /// it is gone.
    /// </summary>
    [Header("---Csuszas---")]
    // Csúszkálhat-e
    public AudioSource csuszasAudio;
    public GameObject csuszasParticles;

    // ---SELF COLLISION---
    // Saját Collider engedélyezése
    [Header("---SELF COLLISION---")]
    public bool useSelfCollision;
    /// <summary>
    /// Draws the rectangle's edges, each green when the cursor is on its inner side.
    /// </summary>
    public bool debugSelfCollider;
    static Dictionary<string, int> pz;

    /// <summary>
    /// Rebuilt each frame. Its position holds the collider centre, not a corner, and the tests add
    /// and subtract half the size around it.
    /// </summary>
    Rect borders = new Rect();
    // Use this for initialization
    void Awake()
    {
        // Awake runs before any Start, so other objects can reach the player through instance from
        // their Start.
        instance = this;
    }

    void Start()
    {
        if (animator == null)
        {
            animator = gameObject.GetComponent<Animator>();
        }
        // Only the BoxCollider2D is taken; the rays and DropArmors compare against it.
        myCollider = gameObject.GetComponent<BoxCollider2D>();

        // hardStart gets the same value as lightOn here, while SwitchLight passes it separately
        // later.
        if (lightOn)
        {
            animator.SetBool("lightOn", true);
            animator.SetBool("hardStart", true);
        }
        else
        {
            animator.SetBool("lightOn", false);
            animator.SetBool("hardStart", false);
        }

        // Two endless coroutines fire the blinks and seeSide triggers at random gaps.
        StartCoroutine(BlinksAndSee("blinks"));
        StartCoroutine(BlinksAndSee("seeSide"));
        // The body turns dynamic only after half a second, through NonKinematicEnum.
        StartCoroutine(NonKinematicEnum(0.5f));
    }
    /// <summary>
    /// Makes the next landing count as a zero drop by setting both heights to the current one, and
    /// stops the body. SetNikiFly calls it when the player reappears.
    /// </summary>
    void ResetFall()
    {
        inAirBegin = gameObject.transform.position.y;
        inAirEnd = gameObject.transform.position.y;
        inAirTimer = Time.realtimeSinceStartup;
        gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
    /// <summary>
    /// Turning on freezes and hides the real body, disables the Animator and this component, and
    /// hands the camera to a new halfFlyPrefab instance. Turning off reverses each step, moves the
    /// player 0.2 above fakePlayer and destroys it, so off must follow on. Unlike SetNikiFly it
    /// plays no smoke sound and leaves the fall data alone.
    /// </summary>
    public void SetHalfFly(bool on)
    {
        if (on)
        {
            state = State.HalfFly;
            gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            gameObject.GetComponent<Collider2D>().enabled = false;
            // The child Niki_Torzo must exist, or Find returns null and SetActive throws.
            gameObject.transform.Find("Niki_Torzo").gameObject.SetActive(false);
            animator.enabled = false;
            fakePlayer = Instantiate(halfFlyPrefab);
            fakePlayer.transform.position = gameObject.transform.position;
            CamControll.instance.target = fakePlayer;
            TheGame.canSave = false;
            // Update stops running from here, so the off call must come from outside this
            // component's Update.
            instance.enabled = false;
        }
        else
        {
            instance.enabled = true;
            state = State.Natural;
            animator.SetInteger("state", 0);
            gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            gameObject.GetComponent<Collider2D>().enabled = true;
            gameObject.transform.Find("Niki_Torzo").gameObject.SetActive(true);
            animator.enabled = true;
            CamControll.instance.target = gameObject;
            gameObject.transform.position = fakePlayer.transform.position + new Vector3(0, 0.2f, 0);
            Destroy(fakePlayer);
            blackCloud.Emit(200);
            TheGame.canSave = true;
        }
    }
	/// <summary>
	/// Runs only in the Natural state. It handles mouse hover and clicks first, then the normal
	/// ground controls or, while the Animator state is 9, slide steering. Next come ground tracking
	/// and the helpers for idle state, weapon input, interactables, push light, blood and cough.
	/// The order matters because later steps can overwrite the Animator state set earlier in the
	/// same frame.
	/// </summary>
	void Update ()
    {
        if(state == State.Natural )
        {
            if (useSelfCollision && gameObject.GetComponent<BoxCollider2D>().enabled)
            {
                Vector3 mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                BoxCollider2D col = gameObject.GetComponent<BoxCollider2D>();
                Vector3 pos = gameObject.transform.position;
                // p is the collider centre in world space, with scale not applied. Example: player
                // at (2, 0), offset (0, -0.5) and size (1, 3) give x between 1.5 and 2.5 and y
                // between -2 and 1.
                Vector2 p = new Vector2(pos.x, pos.y) + col.offset;
                borders = new Rect(p, col.size);
                // Ha a kurzor a saját Collideren belül van
                bool mouseInside = false;
                if (mp.x > borders.position.x - borders.size.x * 0.5f)
                {
                    if (mp.x < borders.position.x + borders.size.x * 0.5f)
                    {
                        if (mp.y > borders.position.y - borders.size.y * 0.5f)
                        {
                            if (mp.y < borders.position.y + borders.size.y * 0.5f)
                            {
                                // OnMouseEnter fires only on the frame the cursor arrives, because
                                // mouseHere stays true afterwards.
                                if (!mouseHere) OnMouseEnter();
                                mouseInside = true;
                            }
                        }
                    }
                }
                if (!mouseInside && mouseHere) OnMouseExit();
                // Debug jelzés, hogy meg van e nyomva
                if (debugSelfCollider)
                {
                    Vector3 topLeft, topRight, bottomLeft, bottomRight;
                    Color topColor, bottomColor, leftColor, rightColor;
                    topLeft = new Vector3(borders.position.x - borders.size.x * 0.5f, borders.position.y + borders.size.y * 0.5f, 0f);
                    topRight = new Vector3(borders.position.x + borders.size.x * 0.5f, borders.position.y + borders.size.y * 0.5f, 0f);
                    bottomLeft = new Vector3(borders.position.x - borders.size.x * 0.5f, borders.position.y - borders.size.y * 0.5f, 0f);
                    bottomRight = new Vector3(borders.position.x + borders.size.x * 0.5f, borders.position.y - borders.size.y * 0.5f, 0f);
                    topColor = Color.red;
                    bottomColor = Color.red;
                    leftColor = Color.red;
                    rightColor = Color.red;
                    if (mp.x > borders.position.x - borders.size.x * 0.5f) leftColor = Color.green;
                    if (mp.x < borders.position.x + borders.size.x * 0.5f) rightColor = Color.green;
                    if (mp.y > borders.position.y - borders.size.y * 0.5f) topColor = Color.green;
                    if (mp.y < borders.position.y + borders.size.y * 0.5f) bottomColor = Color.green;
                    Debug.DrawLine(topLeft, topRight, topColor);
                    Debug.DrawLine(bottomLeft, bottomRight, bottomColor);
                    Debug.DrawLine(topLeft, bottomLeft, leftColor);
                    Debug.DrawLine(bottomRight, topRight, rightColor);
                }
            }

            // A click counts only while mouseHere. OnMouseUp then offers the item picked in
            // TheGame to UseThis.
            if(Input.GetMouseButtonUp(0) && mouseHere)
            {
                OnMouseUp();
            }
            // State 9 is the slide that Grounded starts. During it the normal controls below are
            // skipped, and the else branch steers the slide.
            if (animator.GetInteger("state") != 9)
            {
                if (HInput.KeyUp("QuickSave"))
                {
                    Debug.Log("QuickSave");
                    // Quick save needs the player grounded, in control and TheGame.canSave true;
                    // otherwise a three-second message is shown.
                    if (grounded && TheGame.playerControll && TheGame.canSave)
                        TheGame.instance.QuickSave();
                    else
                    {
                        Debug.Log("You Can't save now."); TheGame.instance.GameMessage("You Can't save now.", 3f);
                    }
                }
                if (HInput.KeyUp("QuickLoad"))
                {
                    Debug.Log("QuickLoad");
                    if (TheGame.playerControll)
                    {
                        // A new GameLoader is created for every quick load.
                        TheGame.instance.gameLoader = new GameLoader();
                        TheGame.instance.gameLoader.LoadLatest();
                        Debug.Log("LoadLatest");
                    }
                }

                // A zero yTime marks a new window, so its start height is taken now.
                if (yTime == 0)
                    yStartPos = gameObject.transform.position.y;
                yTime += Time.deltaTime;
                // Example: rising 0.8 units during the window gives ySpeed 0.8, which the next
                // check turns into state 5. ySpeed then holds until the next window closes.
                if (yTime > 0.1)
                {
                    
                    yTime = 0;
                    ySpeed = gameObject.transform.position.y - yStartPos;
                }

                // While the player rises fast, the drop start keeps moving up, so a later landing
                // measures the fall from about where the rise ended, not from the take-off point.
                if (ySpeed > 0.6f)
                {
                    animator.SetInteger("state", 5);
                    inAirTimer = 0;
                    inAirTimer = Time.realtimeSinceStartup;
                    inAirBegin = gameObject.transform.position.y;
                }
                if (ySpeed < -0.6f)
                {
                    animator.SetInteger("state", 6);
                }
                Vector3 theScale = gameObject.transform.localScale;

                GameObject hatra;
                // The behind ray looks opposite the facing side. With scale.x positive it points
                // right, so a hit sets rightBlocked.
                if (iAm == PlayerType.Niki)
                {
                    hatra = RaycastHatra(1);
                }
                else
                {
                    hatra = RaycastHatra(0);
                }

                // Only the flag on the side the ray checks changes; the other flag keeps what
                // ObjEnter or an earlier frame set.
                if (hatra == null)
                {
                    if (gameObject.transform.localScale.x > 0)
                    {
                        rightBlocked = false;
                    }
                    else
                    {
                        leftBlocked = false;
                    }
                }
                else
                {
                    if (gameObject.transform.localScale.x > 0)
                    {
                        rightBlocked = true;
                    }
                    else
                    {
                        leftBlocked = true;
                    }
                }

                GameObject elore;
                // The ahead ray feeds pushing and, through ObjEnter and ObjExit, the blocked flags
                // for blocker objects.
                if (iAm == PlayerType.Niki)
                {
                    elore = RaycastElore(1);
                }
                else
                {
                    elore = RaycastElore(0);
                }

                //Lámpa
                if (HInput.KeyDown("Light") && TheGame.playerControll)
                {
                    if (lightOn)
                    {
                        SwitchLight(false, false);
                    }
                    else
                    {
                        // ellenörizd, van-e az itemtárban mé-e lámpa
                        if (Inventory.instance.HaveItem(lampItem.name))
                        {
                            SwitchLight(true, false);
                        }
                    }
                }

                // Ugrás:
                if (HInput.KeyDown("Jump") && !HInput.Key("Down") && TheGame.playerControll && canJump && grounded)
                {
                    Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
                    
                    // With the default 10000, holding Left gives (-2500, 10000); facing left
                    // (scale.x 1) with leftBlocked raises y to 12000.
                    Vector2 jumpVector = new Vector2(0f, jumpForce);
                    
                    if (HInput.Key("Left"))
                    {
                        jumpVector.x = jumpForce / -4;
                    }
                    else if (HInput.Key("Right"))
                    {
                        jumpVector.x = jumpForce / 4;
                    }
                    // The 1.2× height applies when the side the player faces is blocked. scale.x
                    // must be exactly 1 or -1 for either case to match.
                    if (gameObject.transform.localScale.x == 1)
                    {
                        if (leftBlocked)
                        {
                            jumpVector.y = jumpForce * 1.2f;
                        }
                    }
                    else if (gameObject.transform.localScale.x == -1)
                    {
                        if (rightBlocked)
                        {
                            jumpVector.y = jumpForce * 1.2f;
                        }
                    }

                    // Running scales only the sideways part. With playerRunSpeed 10 and the bonus
                    // at 1, x is multiplied by 1.1.
                    if (HInput.Key("Futas"))
                    {
                        jumpVector.x *= (playerRunSpeed + playerAdditiveSpeed)*0.1f;
                    }

                    body.AddForce(jumpVector);

                    animator.SetInteger("state", 5);
                }
                // Objektum Tolása:
                bool amitTartok = false;
                // Holding Tart with a tolhato object straight ahead starts a push. amitTartok then
                // keeps the walking code below from also moving the player this frame, and the run
                // bonus and animation speed are reset.
                if (HInput.Key("Tart") && elore != null && elore.tag == "tolhato" && TheGame.playerControll)
                {
                    animator.SetBool("lightOn", false);
                    animator.SetInteger("state", 7);
                    amitTartok = true;
                    animator.speed = 1f;
                    playerAdditiveSpeed = 1f;
                    Tolhato tol = elore.GetComponent<Tolhato>();
                    // The object's own Tolhato flags can stop a move. Moving toward the faced side
                    // (Left while scale.x is 1) moves both with state 2. Moving away uses state 3
                    // and also needs the player's own side to be free.
                    if (HInput.Key("Left") && TheGame.playerControll && !tol.leftBlocked)
                    {
                        moveing = true;
                        if (gameObject.transform.localScale.x == 1)
                        {
                            elore.transform.Translate(Vector3.left * playerPushSpeed * Time.deltaTime);
                            gameObject.transform.Translate(Vector3.left * playerPushSpeed * Time.deltaTime);
                            animator.SetInteger("state", 2);
                        }
                        else
                        {
                            if (!leftBlocked)
                            {
                                elore.transform.Translate(Vector3.left * playerPushSpeed * Time.deltaTime);
                                gameObject.transform.Translate(Vector3.left * playerPushSpeed * Time.deltaTime);
                                animator.SetInteger("state", 3);
                            }
                            else
                            {
                                animator.SetInteger("state", 7);
                            }
                        }
                    }
                    else if (HInput.Key("Right") && TheGame.playerControll && !tol.rightBlocked)
                    {
                        moveing = true;
                        if (gameObject.transform.localScale.x == 1)
                        {
                            if (!rightBlocked)
                            {
                                elore.transform.Translate(Vector3.right * playerPushSpeed * Time.deltaTime);
                                gameObject.transform.Translate(Vector3.right * playerPushSpeed * Time.deltaTime);
                                animator.SetInteger("state", 3);
                            }
                            else
                            {
                                animator.SetInteger("state", 7);
                            }
                        }
                        else
                        {
                            elore.transform.Translate(Vector3.right * playerPushSpeed * Time.deltaTime);
                            gameObject.transform.Translate(Vector3.right * playerPushSpeed * Time.deltaTime);
                            animator.SetInteger("state", 2);
                        }
                    }
                    else
                    {
                        animator.SetInteger("state", 7);
                    }

                }
                // Pushing switches the Animator's lightOn off; releasing Tart or Jump copies the
                // real lightOn value back.
                if (HInput.KeyUp("Tart") || HInput.KeyUp("Jump"))
                {
                    if (lightOn)
                    {
                        animator.SetBool("lightOn", true);
                    }
                    else
                    {
                        animator.SetBool("lightOn", false);
                    }
                }
                // Megfordulás

                MegfordulasAlloHelyzetben();

                // Haladás balra:
                if (HInput.Key("Left") && !leftBlocked && !HInput.Key("Right") && !amitTartok && Time.timeScale != 0 && (TheGame.playerControll))
                {
                    moveing = true;
                    // Run speed grows with the bonus. With the defaults it starts at 11 units per
                    // second and grows by about 1.1× per 20 ms frame up to the cap of 14, where
                    // the animation plays at 1.4× speed.
                    if (HInput.Key("Futas") && canRun)
                    {
                        running = true;
                        playerAdditiveSpeed *= (playerGyorsulas * Time.deltaTime + 1f);
                        if (playerAdditiveSpeed + playerRunSpeed > playerSpeedCap)
                        {
                            playerAdditiveSpeed = playerSpeedCap - playerRunSpeed;
                        }
                        float localAnimSpeed = (playerRunSpeed + playerAdditiveSpeed) / playerRunSpeed;
                        gameObject.transform.Translate(Vector3.left * (playerRunSpeed + playerAdditiveSpeed) * Time.deltaTime);
                        // Animation states change only on the ground, so steering in the air keeps
                        // the jump or fall state.
                        if (grounded)
                        {
                            animator.SetInteger("state", 4);
                            animator.speed = localAnimSpeed;
                        }
                    }
                    else
                    {
                        gameObject.transform.Translate(Vector3.left * playerSpeed * Time.deltaTime);
                        if (grounded)
                        {
                            animator.SetInteger("state", 1);
                        }

                    }
                    theScale.x = 1;
                    gameObject.transform.localScale = theScale;
                    // Runs after each flip. The canvas's parent must carry an ObjNormalizer, or
                    // GetComponent returns null and this throws.
                    textingCanvas.gameObject.GetComponent<RectTransform>().parent.gameObject.GetComponent<ObjNormalizer>().KeepCanvasNormal();
                }
                // Jobbra
                else if (HInput.Key("Right") && !rightBlocked && !HInput.Key("Left") && !amitTartok && Time.timeScale != 0 && (TheGame.playerControll))
                {
                    // Mirror of the left branch, with scale.x set to -1.
                    moveing = true;
                    if (HInput.Key("Futas") && canRun)
                    {
                        running = true;
                        playerAdditiveSpeed *= (playerGyorsulas * Time.deltaTime + 1f);
                        if (playerAdditiveSpeed + playerRunSpeed > playerSpeedCap)
                        {
                            playerAdditiveSpeed = playerSpeedCap - playerRunSpeed;
                        }
                        float localAnimSpeed = (playerRunSpeed + playerAdditiveSpeed) / playerRunSpeed;
                        gameObject.transform.Translate(Vector3.right * (playerRunSpeed + playerAdditiveSpeed) * Time.deltaTime);
                        if (grounded)
                        {
                            animator.SetInteger("state", 4);
                            animator.speed = localAnimSpeed;
                        }
                    }
                    else
                    {
                        gameObject.transform.Translate(Vector3.right * playerSpeed * Time.deltaTime);
                        if (grounded)
                        {
                            animator.SetInteger("state", 1);
                        }

                    }
                    theScale.x = -1;
                    gameObject.transform.localScale = theScale;
                    textingCanvas.gameObject.GetComponent<RectTransform>().parent.gameObject.GetComponent<ObjNormalizer>().KeepCanvasNormal();
                }
            }
            else
            {
                // Csuszkálás
                Vector2 rayOrigin = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y - 1.7f);
                // Casts 1 unit down from 1.7 below the pivot. Losing the csuzda, or hitting
                // anything else first, ends the slide with state 0.
                RaycastHit2D hitRight = Physics2D.Raycast(rayOrigin, Vector2.down, 1f, LayerMask.GetMask("Rayer"));
                if (hitRight.collider == null)
                {
                    animator.SetInteger("state", 0);
                    csuszasAudio.Pause();
                    csuszasParticles.SetActive(false);
                }
                else
                {
                    if (hitRight.collider.tag != "csuzda")
                    {
                        animator.SetInteger("state", 0);
                        csuszasAudio.Pause();
                        csuszasParticles.SetActive(false);
                    }
                    else
                    {
                        // Turns the player so the sign of its scale.x ends opposite to the
                        // slide's. A slide with positive scale leaves the player at negative
                        // scale, facing right.
                        if (hitRight.collider.gameObject.transform.localScale.x > 0)
                        {
                            if (instance.gameObject.transform.localScale.x > 0)
                            {
                                instance.Megfordul();
                            }
                        }
                        else if (hitRight.collider.gameObject.transform.localScale.x < 0)
                        {
                            if (instance.gameObject.transform.localScale.x < 0)
                            {
                                instance.Megfordul();
                            }
                        }
                    }
                }
            }
            //Földön van-e?
            if (!grounded)
            {
                // On landing, a step sound plays and the drop from inAirBegin to the current
                // height goes to CalculateFallSpeed; inAirTimer becomes the elapsed seconds.
                grounded = Grounded();
                if (grounded)
                {
                    PlayStepSound();
                    inAirEnd = gameObject.transform.position.y;

                    inAirTimer = Time.realtimeSinceStartup - inAirTimer;
                    CalculateFallSpeed(inAirTimer, inAirBegin, inAirEnd);
                }

            }
            else
            {
                // Leaving the ground, except into a slide, records where and when the drop began.
                grounded = Grounded();
                if (!grounded && animator.GetInteger("state") != 9)
                {
                    inAirBegin = gameObject.transform.position.y;
                    inAirTimer = Time.realtimeSinceStartup;
                }
            }

            //  Semmi leütés
            if (HInput.KeyUp("Futas") || HInput.KeyUp("Left") || HInput.KeyUp("Right"))
            {
                // Releasing any movement key resets the run bonus and animation speed, so the next
                // run starts again from the base speed.
                animator.speed = 1f;
                playerAdditiveSpeed = 1f;
                running = false;
            }

            // Once a slide ends on solid ground, the Animator leaves state 9.
            if (animator.GetInteger("state") == 9 && grounded)
            {
                animator.SetInteger("state", 0);
            }

            // Műtétek:
            Csapkodas();

            // State 8 comes from SetNikiFear; skipping SemmiGomb keeps it from being reset to
            // idle.
            if (animator.GetInteger("state") != 8)
            {
                SemmiGomb();
            }
            // RemoveLostTrigger drops at most one stale interactable per frame.
            RemoveLostTrigger();
            CheckPushLightState();
            HealthWatch();
            KohogesProba();
        }
    }

    IEnumerator NonKinematicEnum(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Until this runs, the body stays as the scene left it.
        GetComponent<Rigidbody2D>().isKinematic = false;
    }

    /// <summary>
    /// Acts only while the light is on. It spawns dropLight at the lamp found by a fixed child
    /// path, which must exist, gives it a small random push and switches the light off.
    /// </summary>
    public void DropLight()
    {
        if (lightOn)
        {
            Vector3 hold = gameObject.transform.Find("Niki_Torzo/Niki_leftArmUpper/Niki_leftArmMiddle/Niki_holdingHandBack/handBody/oilLampOn").transform.position;
            GameObject light = Instantiate(dropLight);
            light.transform.position = hold;
            light.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(Random.value, Random.value),new Vector2(Random.value, Random.value));
            SwitchLight(false);
        }
    }

    /// <summary>
    /// Equips the first fegyverek prefab whose Weapon.wname equals id. Unlike UseWeapon, it does
    /// not destroy a weapon already held in myWeapon.
    /// </summary>
    public void AddWeapon(string id)
    {
        for (int i = 0; i < TheGame.instance.fegyverek.Length; i++)
        {
            if (TheGame.instance.fegyverek[i].GetComponent<Weapon>().wname == id)
            {
                GameObject fegyv = Instantiate(TheGame.instance.fegyverek[i]);
                fegyv.transform.SetParent(fegyverTartoKez, false);
                myWeapon = fegyv;
                break;
            }
        }
    }
    /// <summary>
    /// Turns the height dropped into damage. A drop over 7 and under 9 units costs 1, 9 to under 11
    /// costs 2, and 11 or more costs 4, which kills from full health. Example: inAirBegin 12 and
    /// landing at 2 give a drop of 10 and 2 damage; a drop of exactly 7 costs nothing.
    /// </summary>
    void CalculateFallSpeed(float time, float begin, float end)
    {
        // Landings in the first second after a level load never hurt.
        if (Time.timeSinceLevelLoad < 1)
        {
            return;
        }
        // Landing higher than the start, as after a jump onto a ledge, costs nothing.
        if (end < begin)
        {
            
            float speed = begin - end;

            if (speed > 7 && speed < 9)
            {
                AddDamage(1, DieOf.Fall);
            }
            else if (speed >= 9 && speed < 11)
            {
                AddDamage(2, DieOf.Fall);
            }
            else if (speed >= 11)
            {
                AddDamage(4, DieOf.Fall);
            }
            
        }
    }

    /// <summary>
    /// Destroys the held weapon, and clearing myWeapon makes the weapon checks in Csapkodas and
    /// Save see none.
    /// </summary>
    public void DisableWeapon()
    {
        if (myWeapon != null)
        {
            Destroy(myWeapon);
            myWeapon = null;
        }
    }

    /// <summary>
    /// Each frame plays the cough with chance 0.016 × deltaTime at health 2 and 0.05 × deltaTime at
    /// health 1. That is roughly 1.6% and 5% per second at any frame rate, and other health values
    /// never cough.
    /// </summary>
    void KohogesProba()
    {
        if (health == 2)
        {
            if (Random.value > (1f - 0.016f * Time.deltaTime))
            {
                vertKohog.Play();
            }
        }

        else if (health == 1)
        {
            if (Random.value > (1f - 0.05f * Time.deltaTime))
            {
                vertKohog.Play();
            }
        }
    }

    /// <summary>
    /// Applies the blood overlay only when health becomes a new value from 1 to 4; other values
    /// leave the overlay as it is.
    /// </summary>
    void HealthWatch()
    {
        if (health == 4 && healthState != 4)
        {
            healthState = 4;
            bloodLvl1[0].SetActive(false);
            bloodLvl1[1].SetActive(false);
            bloodLvl1[2].SetActive(false);
            bloodLvl2[0].SetActive(false);
            bloodLvl2[1].SetActive(false);
            bloodLvl2[2].SetActive(false);
        }

        else if (health == 3 && healthState != 3)
        {
            healthState = 3;
            bloodLvl1[0].SetActive(false);
            bloodLvl1[1].SetActive(false);
            bloodLvl1[2].SetActive(false);
            bloodLvl2[0].SetActive(false);
            bloodLvl2[1].SetActive(false);
            bloodLvl2[2].SetActive(false);
        }

        else if (health == 2 && healthState != 2)
        {
            healthState = 2;
            bloodLvl1[0].SetActive(true);
            bloodLvl1[1].SetActive(true);
            bloodLvl1[2].SetActive(true);
            bloodLvl2[0].SetActive(false);
            bloodLvl2[1].SetActive(false);
            bloodLvl2[2].SetActive(false);
        }

        else if (health == 1 && healthState != 1)
        {
            healthState = 1;
            bloodLvl1[0].SetActive(false);
            bloodLvl1[1].SetActive(false);
            bloodLvl1[2].SetActive(false);
            bloodLvl2[0].SetActive(true);
            bloodLvl2[1].SetActive(true);
            bloodLvl2[2].SetActive(true);
        }
    }

    /// <summary>
    /// Sets attack on the Weapon at the root of myWeapon and plays the sound of the first Weapon in
    /// it or its children. myWeapon must be set.
    /// </summary>
    public void CsapasOn()
    {
        myWeapon.GetComponent<Weapon>().attack = true;
        myWeapon.GetComponentInChildren<Weapon>().PlaySound();
    }

    public void CsapasOff()
    {
        myWeapon.GetComponent<Weapon>().attack = false;
    }

    /// <summary>
    /// Weapon input for each frame. pajzs and riasztokurt respond only while Csap is held. Any
    /// other weapon enters aiming on the first frame, then reads Up or Down for the aim direction
    /// and fires the csap trigger while Csap is held. Without a weapon or control, aiming and the
    /// horn are cleared.
    /// </summary>
    void Csapkodas()
    {
        if (TheGame.playerControll && myWeapon != null && myWeapon.GetComponent<Weapon>().wname == "pajzs")
        {
            if (HInput.Key("Csap"))
            {
                animator.SetBool("pajzs", true);
            }
            else
            {
                animator.SetBool("pajzs", false);
            }
        }
        else if (TheGame.playerControll && myWeapon != null && myWeapon.GetComponent<Weapon>().wname == "riasztokurt")
        {
            if (HInput.Key("Csap"))
            {
                animator.SetBool("kurt", true);
                // The horn audio starts once and keeps playing while Csap is held; releasing stops
                // it.
                if (!myWeapon.GetComponent<AudioSource>().isPlaying)
                {
                    myWeapon.GetComponent<AudioSource>().Play();
                }
                kurt = true;
            }
            else
            {
                animator.SetBool("kurt", false);
                myWeapon.GetComponent<AudioSource>().Stop();
                kurt = false;
            }
        }
        else
        {
            if (TheGame.playerControll && myWeapon != null)
            {
                if (!celoz)
                {
                    celoz = true;
                    animator.SetBool("celoz", true);
                }
                else
                {
                    if (HInput.Key("Up"))
                    {
                        animator.SetInteger("celozIrany", 1);
                    }
                    else if (HInput.Key("Down"))
                    {
                        animator.SetInteger("celozIrany", -1);
                    }
                    else
                    {
                        animator.SetInteger("celozIrany", 0);
                    }

                    if (HInput.Key("Csap"))
                    {
                        animator.SetTrigger("csap");
                    }
                }
            }
            else if (celoz || animator.GetBool("celoz") || animator.GetBool("kurt") || instance.kurt)
            {

                // This reset runs only while a flag is still set, so idle frames change nothing.
                celoz = false;
                animator.SetBool("celoz", false);
                animator.SetBool("kurt", false);

                if (instance.kurt)
                {
                    // The horn may be gone already; its sound went with it.
                    if (myWeapon != null) myWeapon.GetComponent<AudioSource>().Stop();
                    kurt = false;
                }
            }
        }
    }

    /// <summary>
    /// Forwards ObjEnter to the object. For a blocker, it sets the flag for the side the blocker is
    /// on: an x greater than the player's blocks right.
    /// </summary>
    void ObjEnter(GameObject obj)
    {
        obj.SendMessage("ObjEnter", gameObject, SendMessageOptions.DontRequireReceiver);
        if(obj.tag == "blocker")
        {
            if(gameObject.transform.position.x < obj.transform.position.x)
            {
                rightBlocked = true;
            }
            else
            {
                leftBlocked = true;
            }
        }
    }

    /// <summary>
    /// Repeats the side test with the current positions, so if the player moved past the blocker's
    /// x in the meantime, the other flag is cleared.
    /// </summary>
    void ObjExit(GameObject obj)
    {
        obj.SendMessage("ObjExit", gameObject, SendMessageOptions.DontRequireReceiver);
        if (obj.tag == "blocker")
        {
            if (gameObject.transform.position.x < obj.transform.position.x)
            {
                rightBlocked = false;
            }
            else
            {
                leftBlocked = false;
            }
        }
    }
    /// <summary>
    /// Adds door, switch, item and mapItem triggers to activeObjects without a duplicate check and
    /// tells them PlayerHere. A hideingZone is remembered only while not hiding.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "ajto"
            || collider.gameObject.tag == "switch"
            || collider.gameObject.tag == "item"
            || collider.gameObject.tag == "mapItem")
        {
            activeObjects.Add(collider.gameObject);
            collider.gameObject.SendMessage("PlayerHere", true, SendMessageOptions.DontRequireReceiver);
            CheckActiveList();
        }
        if(collider.tag == "hideingZone" && !instance.hideing)
        {
            myBarrier = collider.gameObject;
        }
    }
    /// <summary>
    /// Removes the object, tells it PlayerHere and Activate false, and re-runs CheckActiveList so
    /// another nearby object may activate. Leaving a hideingZone while hidden ends the hiding.
    /// </summary>
    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "ajto"
            || collider.gameObject.tag == "switch"
            || collider.gameObject.tag == "item"
            || collider.gameObject.tag == "mapItem")
        {
            activeObjects.Remove(collider.gameObject);
            collider.gameObject.SendMessage("PlayerHere", false, SendMessageOptions.DontRequireReceiver);
            collider.gameObject.SendMessage("Activate", false, SendMessageOptions.DontRequireReceiver);
            CheckActiveList();
        }
        if (collider.tag == "hideingZone" && instance.hideing)
        {
            instance.SetHide(false);
            myBarrier = null;
        }
    }

    /// <summary>
    /// Re-adds an interactable that still touches the player but is missing from the list, for
    /// example after RemoveLostTrigger dropped it.
    /// </summary>
    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == "ajto"
            || collider.tag == "switch"
            || collider.tag == "item"
            || collider.tag == "mapItem")
        {
            if (!InTheList(collider))
            {
                activeObjects.Add(collider.gameObject);
                collider.gameObject.SendMessage("PlayerHere", true, SendMessageOptions.DontRequireReceiver);
                CheckActiveList();
            }
        }
    }

    /// <summary>
    /// secondLight is on only while Tart is held with the light on and the Animator is in push
    /// state 2, 3 or 7.
    /// </summary>
    void CheckPushLightState()
    {
        int currentState = animator.GetInteger("state");
        if(HInput.Key("Tart") && lightOn && (currentState == 3 || currentState == 7 || currentState == 2))
        {
            if (!secondLight.activeSelf)
            {
                secondLight.SetActive(true);
            }
        }
        else
        {
            if (secondLight.activeSelf)
            {
                secondLight.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Forces idle on the ground when no free direction is pressed, when both are held, or when
    /// control is off. Example: Left held while leftBlocked with Right up makes semmiBal and
    /// semmiJobb both true, so the state becomes 0. In the air it changes nothing.
    /// </summary>
    void SemmiGomb()
    {
        // Semmi
        bool semmiBal = !HInput.Key("Left") || leftBlocked;
        bool semmiJobb = !HInput.Key("Right") || rightBlocked;
        bool doubleKey = HInput.Key("Left") && HInput.Key("Right");
        if (grounded)
        {
            if ((semmiBal && semmiJobb) || doubleKey || !TheGame.playerControll)
            {
                animator.SetInteger("state", 0);
                moveing = false;
                running = false;
            }
        }
    }

    /// <summary>
    /// The return value tells the caller to remove the used item. The fruit and spider armor
    /// cases remove one themselves and return false. Unknown items are passed to the mixing system paired with
    /// "Niki".
    /// </summary>
    public bool UseThis(Item item)
    {
        // True -> remove after use
        switch (item.id)
        {
            // Same lamp toggle as the Light key in Update.
            case "oilLampOn":
                if (lightOn)
                {
                    SwitchLight(false, false);
                }
                else
                {
                    // ellenörizd, van-e az itemtárban mé-e lámpa
                    if (Inventory.instance.HaveItem(lampItem.name))
                    {
                        SwitchLight(true, false);
                    }
                }
                return false;
            case "fatFlyPotroh":
                StartCoroutine(FlyPotroh(true));
                return false;
            case "spiderArmorOn":
                StartCoroutine(SpiderArmor(true, item));                
                return false;
            case "spiderArmorOff":
                StartCoroutine(SpiderArmor(false, item));                
                return false;
            case "matchete":
                UseWeapon("matchete");
                return false;
            case "pajzs":
                UseWeapon("pajzs");
                return false;
            case "riasztokurt":
                UseWeapon("riasztokurt");
                return false;
            case "handLamp":
                UseWeapon("handLamp");
                return false;
            // match and uvegszilank are the only cases that return true, so OnMouseUp removes one
            // of them.
            case "match":
                StartCoroutine(IgniteNikiRoutine());
                return true;
            // Heals 1 only at health 3 or less, so health never goes above 4.
            case "mandarin":
                if(health > 3)
                {
                    instance.Say(notHungry);
                }
                else
                {
                    instance.Say(hungry);
                    health += 1;
                    Inventory.instance.RemoveItem(new ShortItem("mandarin", 1));
                }
                return false;
            // Example: health 1 becomes 3, health 2 becomes 4, health 3 becomes 4, and at 4 the
            // fruit is refused and kept.
            case "redMandarin":
                if (health > 3)
                {
                    instance.Say(notHungry);
                }
                else if(health == 3)
                {
                    instance.Say(hungry);
                    health += 1;
                    Inventory.instance.RemoveItem(new ShortItem("redMandarin", 1));
                }
                else
                {
                    instance.Say(hungry);
                    health += 2;
                    Inventory.instance.RemoveItem(new ShortItem("redMandarin", 1));
                }
                return false;
            case "uvegszilank":
                // tempPlayer must be set, or this throws.
                tempPlayer.SendMessage("Szilank", SendMessageOptions.DontRequireReceiver);
                return true;
            case "gomba":
                StartCoroutine(GombatEvett());
                return false;
            case "legyKabala":
                LegyKabala();
                return false;
            case "ozTetem":
                OzTetem();
                return false;
            default:
                Console.Log("Player can't use this: " + item.id);
                List<ShortItem> shiList = new List<ShortItem>();
                ShortItem l = new ShortItem("Niki", 1);
                shiList.Add(l);
                shiList.Add(item.ToShortItem());
                TheGame.instance.MixThese(shiList);
                return false;
        }
    }

    //-------------------- FUNCTIONS INCOMING:

    float MuterDist(PsychoMuter muter)
    {
        // Full 3D distance between the two transforms.
        return Vector3.Distance(gameObject.transform.position,muter.transform.position);
    }

    /// <summary>
    /// Returns at once when the player object is inactive, as after Die. The shot is blocked only
    /// if the muter is in front, the held weapon is pajzs, mobile button B is down or held, and the
    /// distance is at least twice muter.eleresDist. Otherwise it deals 5 Shotgun damage, more than
    /// the starting health of 4.
    /// </summary>
    public void Shooted(PsychoMuter muter)
    {
        if (!instance.gameObject.activeSelf)
        {
            return;
        }
        bool b = false;
        if (MobilControll.instance.ButtonBState == MobilControll.ButtonState.Down ||
            MobilControll.instance.ButtonBState == MobilControll.ButtonState.Press)
        {
            b = true;
        }
        if (isMuterFront(muter) && this.myWeapon != null && myWeapon.GetComponent<Weapon>() != null && 
            myWeapon.GetComponent<Weapon>().wname == "pajzs" && b && !(MuterDist(muter) < muter.eleresDist * 2))
        {
            Debug.Log("Kivédve");
            myWeapon.GetComponent<AudioSource>().Play();
            myWeapon.GetComponent<Pajzs>().szikrak.SetActive(false);
            myWeapon.GetComponent<Pajzs>().szikrak.SetActive(true);
        }
        else
        {
            Debug.Log("IShooted");
            AddDamage(5,DieOf.Shotgun);
        }
    }

    /// <summary>
    /// True when exactly one of two tests holds: the muter is at or right of the player, or the
    /// player's scale.x is non-negative (facing left). So a muter on the right is in front only
    /// when scale.x is negative, and one on the left only when it is positive.
    /// </summary>
    bool isMuterFront(PsychoMuter muter)
    {
        bool mTempPos = true;
        if(this.gameObject.transform.position.x > muter.transform.position.x)
        {
            mTempPos = false;
        }
        bool pTempPos = true;
        if(this.gameObject.transform.localScale.x < 0)
        {
            pTempPos = false;
        }
        if((mTempPos && !pTempPos) || !mTempPos && pTempPos)
        {
            return true;
        }
        return false;
    }

    public void OzTetem()
    {
        StartCoroutine(OzTetemEnum());
    }

    /// <summary>
    /// Toggles ozTetem behind a camera blink. Control is off for about 2.6 seconds, and the switch
    /// happens after 1.5.
    /// </summary>
    IEnumerator OzTetemEnum()
    {
        TheGame.playerControll = false;
        CamControll.instance.Blinks(true);
        yield return new WaitForSeconds(1.5f);
        // select
        if (ozTetem)
        {
            ozTetem = false;
            instance.canSave = true;
            instance.canHide = true;
            instance.canRun = true;
            instance.canJump = true;
            // The special save records the removal, so a later load can tell.
            TheGame.curSave.AddSpecialSave("oztetem", "false");
            TheGame.canSave = true;
            Destroy(curOzTetem);
        }
        else
        {
            ozTetem = true;
            instance.canSave = false;
            instance.canHide = false;
            instance.canRun = false;
            instance.canJump = false;
            curOzTetem = Instantiate(ozTetemPrefab);
            curOzTetem.transform.SetParent(myTorzo.transform, false);
            // The on branch places the object at local (0.26, 0.24) on myTorzo and turns off save,
            // hide, run and jump; the off branch turns them back on.
            curOzTetem.transform.localPosition = new Vector3(0.26f, 0.24f, 0);
            TheGame.canSave = false;
        }
        CamControll.instance.Blinks(false);
        yield return new WaitForSeconds(1.1f);
        TheGame.playerControll = true;
    }

    /// <summary>
    /// Immediate version of the on branch, with no blink and no control change. No local position
    /// is set, so the prefab keeps its own local position under myTorzo.
    /// </summary>
    public void InstantOzTetem()
    {
        ozTetem = true;
        instance.canSave = false;
        instance.canHide = false;
        instance.canRun = false;
        instance.canJump = false;
        curOzTetem = Instantiate(ozTetemPrefab);
        curOzTetem.transform.SetParent(myTorzo.transform, false);
        TheGame.canSave = false;
    }

    /// <summary>
    /// With ozTetem on, the item is mixed with oztetem instead. Otherwise, with control, the first
    /// use records firstTimeFly and becomes the fly head, and later uses take the full fly form.
    /// </summary>
    void LegyKabala()
    {
        if (ozTetem)
        {
            List<ShortItem> shiList = new List<ShortItem>();
            ShortItem l = new ShortItem("legyKabala", 1);
            shiList.Add(l);
            ShortItem m = new ShortItem("oztetem", 1);
            shiList.Add(m);
            TheGame.instance.MixThese(shiList);
        }
        // Ha azzá alakul át
        else if (TheGame.playerControll)
        {
            if (TheGame.curSave.GetSpecialSave("firstTimeFly") == null)
            {
                TheGame.curSave.AddSpecialSave("firstTimeFly", "false");
                SetNikiFlyHead(true);
            }
            else
            {
                SetNikiFly(true);
            }
        }
    }
    /// <summary>
    /// Same swap as SetHalfFly, using flyHeadNikiPrefab and the Fly state; leaving also plays
    /// fustAudio.
    /// </summary>
    public void SetNikiFlyHead(bool on)
    {
        if (on)
        {
            state = State.Fly;
            gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            gameObject.GetComponent<Collider2D>().enabled = false;
            gameObject.transform.Find("Niki_Torzo").gameObject.SetActive(false);
            animator.enabled = false;
            fakePlayer = Instantiate(flyHeadNikiPrefab);
            fakePlayer.transform.position = gameObject.transform.position;
            CamControll.instance.target = fakePlayer;            
            TheGame.canSave = false;
            instance.enabled = false;            
        }
        else
        {
            instance.enabled = true;
            state = State.Natural;
            animator.SetInteger("state", 0);
            gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            gameObject.GetComponent<Collider2D>().enabled = true;
            gameObject.transform.Find("Niki_Torzo").gameObject.SetActive(true);
            animator.enabled = true;
            fustAudio.Play();
            CamControll.instance.target = gameObject;
            gameObject.transform.position = fakePlayer.transform.position + new Vector3(0, 0.2f, 0);
            Destroy(fakePlayer);
            blackCloud.Emit(200);
            TheGame.canSave = true;
        }
    }
    /// <summary>
    /// Like SetNikiFlyHead, but it also swaps the legyKabala item for legyKabalaOff on entry and
    /// back on exit.
    /// </summary>
    public void SetNikiFly(bool on)
    {
        if (on)
        {
            state = State.Fly;            
            gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            gameObject.GetComponent<Collider2D>().enabled = false;
            gameObject.transform.Find("Niki_Torzo").gameObject.SetActive(false);
            animator.enabled = false;
            fakePlayer = Instantiate(flyNikiPrefab);
            fakePlayer.transform.position = gameObject.transform.position;
            CamControll.instance.target = fakePlayer;            
            TheGame.canSave = false;
            Inventory.instance.RemoveItem(TheGame.instance.GetItem("legyKabala").ToShortItem());
            Inventory.instance.AddItem(TheGame.instance.GetItem("legyKabalaOff"));
            instance.enabled = false;
        }
        else
        {
            instance.enabled = true;
            state = State.Natural;
            animator.SetInteger("state", 0);
            gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            gameObject.GetComponent<Collider2D>().enabled = true;
            gameObject.transform.Find("Niki_Torzo").gameObject.SetActive(true);
            animator.enabled = true;
            fustAudio.Play();
            CamControll.instance.target = gameObject;
            gameObject.transform.position = fakePlayer.transform.position + new Vector3(0, 0.2f, 0);
            Destroy(fakePlayer);
            blackCloud.Emit(200);
            TheGame.canSave = true;
            Inventory.instance.RemoveItem(TheGame.instance.GetItem("legyKabalaOff").ToShortItem());
            Inventory.instance.AddItem(TheGame.instance.GetItem("legyKabala"));
            // Stops the body and measures the next drop from where the player reappears.
            ResetFall();
        }
    }

    /// <summary>
    /// Mixes gomba with Niki. Over 5 seconds it rotates the main camera about 1 degree per second
    /// and blends ambient light toward cyan and its intensity toward 7, then deals 10 damage, which
    /// kills at any health up to 10. Control is not given back here.
    /// </summary>
    public IEnumerator GombatEvett()
    {
        TheGame.canSave = false;
        TheGame.playerControll = false;
        List<ShortItem> items = new List<ShortItem>();
        ShortItem nikiItem = new ShortItem("Niki", 1);
        ShortItem gombaItem = new ShortItem("gomba", 1);
        items.Add(gombaItem);
        items.Add(nikiItem);
        TheGame.instance.MixThese(items);
        float timer = 5;

        Color origAmbient = RenderSettings.ambientLight;
        float origAmbientInt = RenderSettings.ambientIntensity;

        while (timer > 0)
        {            
            timer -= Time.deltaTime;
            // Example: with 2.5 seconds left, lerpValue is 0.5, so an intensity of 1 is at 4,
            // halfway to 7.
            float lerpValue = 1 - (timer / 5f);
            Camera.main.transform.Rotate(Vector3.back, -1 * Time.deltaTime, Space.World);
            RenderSettings.ambientLight = Color.Lerp(origAmbient, Color.cyan, lerpValue);
            RenderSettings.ambientIntensity = FloatLerp(origAmbientInt, 7, lerpValue);
            yield return new WaitForEndOfFrame();
        }
        TheGame.canSave = true;
        instance.AddDamage(10);
    }

    /// <summary>
    /// Unclamped linear interpolation: 0 gives a, 1 gives b, and values outside that range
    /// extrapolate.
    /// </summary>
    public float FloatLerp(float a, float b, float lerpBy)
    {
        float c = (a + (b - a) * lerpBy);
        return c;
    }

    /// <summary>
    /// Takes away control and saving, then deals 1 Fire damage each second until health drops below
    /// 1; from 4 that is four hits, and Die runs inside the fourth. After the loop it ignites
    /// tempPlayer's RagDoll, yielding a frame at a time while tempPlayer is null.
    /// </summary>
    public IEnumerator IgniteNikiRoutine()
    {
        TheGame.canSave = false;
        TheGame.playerControll = false;
        bool[] tuzekFlames = new bool[tuzek.Count];
        while (instance.health > 0)
        {
            instance.AddDamage(1,DieOf.Fire);
            // While more than one entry remains, each hit plays two randomly chosen tuzek particle
            // systems and removes them from the list.
            if (tuzek.Count > 1)
            {
                int r = Random.Range(0, tuzek.Count);
                tuzek[r].GetComponentInChildren<ParticleSystem>().Play();
                tuzekFlames[r] = true;
                tuzek.RemoveAt(r);
                r = Random.Range(0, tuzek.Count);
                tuzek[r].GetComponentInChildren<ParticleSystem>().Play();
                tuzek.RemoveAt(r);
                tuzekFlames[r] = true;
            }
            if (instance.health < 1)
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }
        // Falánk niki destroyra vár, hogy megégessük...
        while(tempPlayer == null)
        {
            yield return new WaitForEndOfFrame();
        }
        tempPlayer.GetComponent<RagDoll>().Ignite();
    }

    /// <summary>
    /// Toggles weapons. Using the held weapon's id unequips it; any other id replaces the held
    /// weapon with a new instance of the matching fegyverek prefab, parented to fegyverTartoKez.
    /// </summary>
    void UseWeapon(string weaponId)
    {
        if (myWeapon != null)
        {
            if (myWeapon.GetComponent<Weapon>().wname == weaponId)
            {
                Destroy(myWeapon);
                return;
            }
            Destroy(myWeapon);
        }
        for (int i = 0; i < TheGame.instance.fegyverek.Length; i++)
        {
            if (TheGame.instance.fegyverek[i].GetComponent<Weapon>().wname == weaponId)
            {
                GameObject fegyv = Instantiate(TheGame.instance.fegyverek[i]);
                fegyv.transform.SetParent(fegyverTartoKez,false);
                myWeapon = fegyv;
            }
        }
    }

    public void AddDamage(int damage)
    {
        // Damage with no cause counts as Natural, so fallDamage never filters it.
        AddDamage(damage, DieOf.Natural);
    }

    /// <summary>
    /// Each accepted hit flashes the camera blood effect, including one that kills. Health can go
    /// below zero.
    /// </summary>
    public void AddDamage(int damage, DieOf because)
    {
        if (because == DieOf.Fall && !fallDamage)
        {
            return;
        }
        CamControll.instance.BloodEye();
        health -= damage;
        if(health < 1)
        {
            Die(because);
        }
    }

    void Die()
    {
        Die(DieOf.Natural);
    }

    /// <summary>
    /// First turns an attached ozTetem object into its own rag doll at its place. Unless the cause
    /// is FlyExplode, it spawns the player rag doll at this transform, drops the lamp and armors
    /// and applies the cause's effect. It then starts loading GameOver, blinks the camera, takes
    /// control and deactivates this object, which also stops Update.
    /// </summary>
    void Die(DieOf because)
    {
        if (ozTetem)
        {
            GameObject oztetemeltRagDoll = Instantiate(ozTetemRagDollPref);
            oztetemeltRagDoll.transform.position = curOzTetem.transform.position;
            oztetemeltRagDoll.transform.rotation = curOzTetem.transform.rotation;
            ozTetem = false;
            Destroy(curOzTetem);
        }
        if (because != DieOf.FlyExplode)
        {
            // If a RagDoll.instance already exists, the method returns here, before the game-over
            // steps.
            if (RagDoll.instance != null)
            {
                return;
            }
            GameObject ragDoll = Instantiate(ragDollPrefab);
            if (lightOn)
            {
                DropLight();
            }
            
            ragDoll.transform.position = this.transform.position;
            ragDoll.transform.rotation = this.transform.rotation;
            RagDoll rd = ragDoll.GetComponent<RagDoll>();
            rd.mainBody.GetComponent<Rigidbody2D>().isKinematic = false;
            rd.mainBody.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.value,Random.value)*5,ForceMode2D.Impulse);
            rd.bloodParticles.SetActive(false);
            DropArmors();
            switch (because)
            {
                case DieOf.Fall:
                    rd.Csonttores();
                    break;
                case DieOf.Hit:
                    rd.Csonttores();
                    break;
                case DieOf.Fire:
                    rd.Ignite();
                    break;
                case DieOf.Shotgun:
                    rd.HeadShot();
                    // The 1000 impulse pushes the body away from PsychoMuter.instance, which must
                    // exist.
                    Vector2 force = Vector2.left * 1000;
                    if (PsychoMuter.instance.transform.position.x < gameObject.transform.position.x)
                    {
                        force.x *= -1;
                    }
                    rd.mainBody.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
                    break;
                default:
                    break;
            }
        }
        TheGame.instance.LoadLevelEnumStarter("GameOver", 4);
        CamControll.instance.Blinks(true, 3);
        TheGame.playerControll = false;
        CamControll.instance.BloodEye();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Positive scale.x is the facing that the Left key sets.
    /// </summary>
    public bool isLookLeft()
    {
        if (gameObject.transform.localScale.x > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies the active armor pieces under Main in their current pose, then hides the arm pieces.
    /// The torso copy stays. The arm copies ignore the player's collider and are destroyed after 6
    /// seconds.
    /// </summary>
    public void DropArmors()
    {
        Transform global;
        if (spiderTorObj.activeSelf)
        {
            global = GameObject.Find("Main").transform;
            GameObject sTorCopy = Instantiate(spiderTorDropPrefab);
            sTorCopy.transform.SetParent(global, true);
            sTorCopy.transform.position = spiderTorObj.transform.position;
            sTorCopy.transform.rotation = spiderTorObj.transform.rotation;
            sTorCopy.transform.localScale = spiderTorObj.transform.localScale;
        }

        if (spiderArmors[0].activeSelf)
        {
            global = GameObject.Find("Main").transform;
            for (int i = 0; i < spiderArmors.Length; i++)
            {
                GameObject sArmCopy = Instantiate(spiderArmorsDropPrefab[i]);
                sArmCopy.transform.SetParent(global, true);
                sArmCopy.transform.position = spiderArmors[i].transform.position;
                sArmCopy.transform.rotation = spiderArmors[i].transform.rotation;
                sArmCopy.transform.localScale = spiderArmors[i].transform.localScale;

                Physics2D.IgnoreCollision(sArmCopy.GetComponent<Collider2D>(), myCollider);

                Destroy(sArmCopy, 6);
            }
            for (int i = 0; i < spiderArmors.Length; i++)
            {
                spiderArmors[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets spiderTorObj active to the argument behind a camera blink, and disables hiding and
    /// running whatever the argument is. Control returns after about 2.3 seconds.
    /// </summary>
    IEnumerator FlyPotroh(bool on)
    {
        TheGame.playerControll = false;
        CamControll.instance.Blinks(true);
        yield return new WaitForSeconds(1.2f);
        spiderTorObj.SetActive(on);
        canHide = false;
        canRun = false;
        yield return new WaitForSeconds(0.5f);
        CamControll.instance.Blinks(false);
        yield return new WaitForSeconds(0.6f);
        TheGame.playerControll = true;
    }

    /// <summary>
    /// Shows or hides every armor piece after a blink and removes one of the used item. Taking the
    /// armor off adds a spiderArmorOn item. Control is away for about 2.2 seconds.
    /// </summary>
    IEnumerator SpiderArmor(bool on, Item item)
    {
        CamControll.instance.Blinks(true);
        TheGame.playerControll = false;
        yield return new WaitForSeconds(1.1f);
        for (int i = 0; i < spiderArmors.Length; i++)
        {
            spiderArmors[i].SetActive(on);
        }
        Inventory inv = Inventory.instance;
        inv.RemoveItem(new ShortItem(item.id, 1));
        if (!on)
        {
            inv.AddItem(TheGame.instance.GetItem("spiderArmorOn"));
        }
        yield return new WaitForSeconds(0.5f);
        CamControll.instance.Blinks(false);
        yield return new WaitForSeconds(0.6f);
        TheGame.playerControll = true;
    }

    //-------------------- FUNCTIONS OUTGOING:
    public void LegyPotroh()
    {
        // Torso on blocks hiding and running; torso off allows both again.
        if (spiderTorObj.activeSelf)
        {
            canHide = true;
            spiderTorObj.SetActive(false);
            canRun = true;
        }
        else
        {
            canHide = false;
            spiderTorObj.SetActive(true);
            canRun = false;
        }
    }

    public void PokArmor()
    {
        // Toggles the whole set based on the active flag of index 0.
        if (spiderArmors[0].activeSelf)
        {
            for(int i = 0; i < spiderArmors.Length; i++)
            {
            spiderArmors[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < spiderArmors.Length; i++)
            {
                spiderArmors[i].SetActive(true);
            }
        }
    }
    //
    // A játékos elrejtőzése
    public void SetHide(bool on)
    {
        if (on)
        {
            hideing = true;
            // Renderers are collected once, on the first hide; objects added under the player
            // later are not included.
            if (spriteRenderers.Count == 0)
            {
                spriteRenderers = GetSpriteRenderers(gameObject);
                originalShortingOrders = new int[spriteRenderers.Count];
                originalSpriteColors = new Color[spriteRenderers.Count];
                for (int i = 0; i < spriteRenderers.Count; i++)
                {
                    originalShortingOrders[i] = spriteRenderers[i].sortingOrder;
                    originalSpriteColors[i] = spriteRenderers[i].color;
                }
            }
            foreach(SpriteRenderer sRend in spriteRenderers)
            {
                sRend.color = hideingColorAdd;
                // Each hide adds 20 to the current sorting order. Unhiding restores the cached
                // originals rather than subtracting.
                sRend.sortingOrder += 20;
                sRend.sortingLayerName = "-1 Háttér";
            }
        }
        else
        {
            hideing = false;
            // Always sets the sorting layer to Default. Before the first hide the list is empty,
            // so nothing happens.
            for(int i = 0; i < spriteRenderers.Count; i++)
            {
                spriteRenderers[i].color = originalSpriteColors[i];
                spriteRenderers[i].sortingOrder = originalShortingOrders[i];
                spriteRenderers[i].sortingLayerName = "Default";
            }
        }
    }

    /// <summary>
    /// Depth-first collection of SpriteRenderers from root and all its descendants, skipping the
    /// whole myWeapon subtree.
    /// </summary>
    List<SpriteRenderer> GetSpriteRenderers(GameObject root)
    {
        List<SpriteRenderer> spr = new List<SpriteRenderer>();
        if(root == myWeapon)
        {
            return spr;
        }
        SpriteRenderer curSpr = root.GetComponent<SpriteRenderer>();
        if (curSpr != null)
        {
            spr.Add(curSpr);
        }
        for(int i = 0; i < root.transform.childCount; i++)
        {
            List<SpriteRenderer> rec = GetSpriteRenderers(root.transform.GetChild(i).gameObject);
            foreach(SpriteRenderer recSpr in rec)
            {
                spr.Add(recSpr);
            }
        }
        return spr;
    }

    public void Say(string sayText)
    {
        // Forwards the text to textingCanvas.
        textingCanvas.Say(sayText);
    }

    /// <summary>
    /// Casts rayDistance on the Rayer layer, from height units below the pivot, toward the side
    /// opposite the facing. Returns the first hit that is not the player's collider, or null when
    /// that hit is a trigger or nothing is hit. Debug lines are green for a hit and red for a miss.
    /// </summary>
    GameObject RaycastHatra(float height)
    {
        GameObject grr = null;
        Vector2 rayOrigin = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y - height);
        Vector2 rayDirection;
        if (gameObject.transform.localScale.x < 0)
        {
            rayDirection = -Vector2.right;
        }
        else
        {
            rayDirection = Vector2.right;
        }
        RaycastHit2D[] hits;
        hits = Physics2D.RaycastAll(rayOrigin, rayDirection, rayDistance, LayerMask.GetMask("Rayer"));
        RaycastHit2D hitBas = new RaycastHit2D();
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider != myCollider)
            {
                hitBas = hit;
                break;
            }
        }

        if (hitBas.collider != null && !hitBas.collider.isTrigger)
        {
            grr = hitBas.collider.gameObject;
            Debug.DrawLine(new Vector3(rayOrigin.x, rayOrigin.y, 0), new Vector3(hitBas.point.x, hitBas.point.y, 0), Color.green);
        }
        else
        {
            Debug.DrawLine(new Vector3(rayOrigin.x, rayOrigin.y, 0), new Vector3(rayOrigin.x + (rayDirection.x * rayDistance), rayOrigin.y + (rayDirection.y * rayDistance), 0), Color.red);
        }

        return grr;
    }

    /// <summary>
    /// Same cast toward the facing side, also skipping weapon colliders. rayCollider tracks the
    /// hit: ObjEnter runs when a hit appears after none, and ObjExit when it disappears. A change
    /// from one object straight to another sends neither.
    /// </summary>
    GameObject RaycastElore(float height)
    {
        GameObject grr = null;
        Vector2 rayOrigin = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y - height);
        Vector2 rayDirection;
        if (gameObject.transform.localScale.x < 0)
        {
            rayDirection = Vector2.right;
        }
        else
        {
            rayDirection = -Vector2.right;
        }
        RaycastHit2D[] hits;
        hits = Physics2D.RaycastAll(rayOrigin, rayDirection, rayDistance, LayerMask.GetMask("Rayer"));
        RaycastHit2D hitBas = new RaycastHit2D();
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider != myCollider && hit.collider.gameObject.GetComponent<Weapon>() == null)
            {
                hitBas = hit;
                break;
            }
        }
        
        if (hitBas.collider != null && !hitBas.collider.isTrigger)
        {
            grr = hitBas.collider.gameObject;
            if (rayCollider == null)
            {
                rayCollider = hitBas.collider;
                ObjEnter(hitBas.collider.gameObject);
            }
            Debug.DrawLine(new Vector3(rayOrigin.x, rayOrigin.y, 0), new Vector3(hitBas.point.x, hitBas.point.y, 0), Color.green);
        }
        else
        {
            if(rayCollider != null)
            {
                ObjExit(rayCollider.gameObject);
                rayCollider = null;
            }
            Debug.DrawLine(new Vector3(rayOrigin.x, rayOrigin.y, 0), new Vector3(rayOrigin.x + (rayDirection.x * rayDistance), rayOrigin.y + (rayDirection.y * rayDistance), 0), Color.red);
        }

        return grr;
    }

    /// <summary>
    /// A zero-distance BoxCastAll, in effect an overlap test, of a 1 by 0.1 box centred 1.71 below
    /// the pivot on the Rayer layer. Hits are checked in the returned order. The first talaj
    /// non-trigger makes it true, a csuzda met outside state 9 starts the slide and returns false,
    /// and a csuzda during the slide turns the player.
    /// </summary>
    bool Grounded()
    {
        Vector2 rayOrigin = new Vector2(transform.position.x, transform.position.y - 1.71f);
        Vector2 size = new Vector2(1, 0.1f);
        float angle = 0;
        Vector2 direction = Vector2.zero;
        float distance = 0;
        bool isGrounded = false;

        RaycastHit2D[] hits = Physics2D.BoxCastAll(rayOrigin, size, angle, direction, distance, LayerMask.GetMask("Rayer"));

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.tag == "talaj" && !hits[i].collider.isTrigger)
            {
                isGrounded = true;
                break;
            }
            else if (hits[i].collider.tag == "csuzda" && animator.GetInteger("state") != 9)
            {
                animator.SetInteger("state", 9);
                csuszasAudio.Play();
                csuszasParticles.SetActive(true);
                isGrounded = false;
                break;
            }
            else if (hits[i].collider.tag == "csuzda")
            {
                if (hits[i].collider.gameObject.transform.localScale.x > 0 && gameObject.transform.localScale.x > 0)
                {
                    Megfordul();
                }
                else if(hits[i].collider.gameObject.transform.localScale.x < 0 && gameObject.transform.localScale.x < 0)
                {
                    Megfordul();
                }
            }
        }
        // The box is drawn red when grounded and green otherwise, for 0.1 seconds.
        Color gr = Color.green;
        if (isGrounded)
        {
            gr = Color.red;
        }

        Vector3 to = new Vector3(rayOrigin.x - (size.x * 0.5f), rayOrigin.y + (size.y * 0.5f), 0);
        Vector3 tj= new Vector3(rayOrigin.x + (size.x * 0.5f), rayOrigin.y + (size.y * 0.5f), 0);
        Vector3 bo = new Vector3(rayOrigin.x - (size.x * 0.5f), rayOrigin.y - (size.y * 0.5f), 0);
        Vector3 bj = new Vector3(rayOrigin.x + (size.x * 0.5f), rayOrigin.y - (size.y * 0.5f), 0);

        Debug.DrawLine(to, tj, gr, 0.1f);
        Debug.DrawLine(tj, bj, gr, 0.1f);
        Debug.DrawLine(bj, bo, gr, 0.1f);
        Debug.DrawLine(bo, to, gr, 0.1f);

        return isGrounded;
    }

    /// <summary>
    /// The walk code never moves into a blocked side, so this is what turns the player toward one:
    /// pressing toward a blocked side only flips the facing.
    /// </summary>
    void MegfordulasAlloHelyzetben()
    {
        //Megfordulás állás közben   
        if (HInput.KeyDown("Left") && leftBlocked)
        {
            if (gameObject.transform.localScale.x == -1 && (Time.timeScale != 0) && (TheGame.playerControll))
            {
                gameObject.transform.localScale = new Vector3(1, 1, 1);
                textingCanvas.gameObject.GetComponent<RectTransform>().parent.gameObject.GetComponent<ObjNormalizer>().KeepCanvasNormal();
            }
        }
        if (HInput.KeyDown("Right") && rightBlocked)
        {
            if (gameObject.transform.localScale.x == 1 && (Time.timeScale != 0) && (TheGame.playerControll))
            {
                gameObject.transform.localScale = new Vector3(-1, 1, 1);
                textingCanvas.gameObject.GetComponent<RectTransform>().parent.gameObject.GetComponent<ObjNormalizer>().KeepCanvasNormal();
            }
        }
    }

    public void Megfordul()
    {
        // Flips the sign of scale.x.
        Vector3 theScale = gameObject.transform.localScale;
        theScale.x *= -1;
        gameObject.transform.localScale = theScale;
    }
    
    /// <summary>
    /// Fires the trigger forever at random intervals of 0 to 6 seconds, 3 on average, starting
    /// after one such wait.
    /// </summary>
    IEnumerator BlinksAndSee(string triggerName)
    {
        float randWait = Random.value * 6f;
        yield return new WaitForSeconds(randWait);
        while (true)
        {
            animator.SetTrigger(triggerName);
            randWait = Random.value * 6f;
            yield return new WaitForSeconds(randWait);
        }
    }
   
    // LÁMPÁZÁS:

    // Cutsceenekhez:

    public void SetNikiFear()
    {
        // Takes control and sets state 8, which Update keeps by skipping SemmiGomb. Control must
        // be given back elsewhere.
        TheGame.playerControll = false;
        animator.SetInteger("state", 8);
    }

    public void ResetLight()
    {
        // Sends the reset trigger only while the lamp item is in the inventory.
        if (Inventory.instance.HaveItem(lampItem.name))
        {
            gameObject.GetComponent<Animator>().SetTrigger("reset");
        }
    }

    public void SwitchLight(bool on)
    {
        SwitchLight(on, false);
    }

    /// <summary>
    /// Core setter. It stores lightOn and copies it and hardSwitch into the Animator, and does
    /// nothing while animator is null.
    /// </summary>
    public void SwitchLight(bool on, bool hardSwitch)
    {
        if(animator == null)
        {
            return;
        }
        lightOn = on;
        animator.SetBool("lightOn", on);
        animator.SetBool("hardStart", hardSwitch);
    }

    /// <summary>
    /// Toggle that never uses a hard switch.
    /// </summary>
    public void SwitchLight()
    {
        if (lightOn)
        {
            SwitchLight(false, false);
        }
        else
        {
            SwitchLight(true, false);
        }
    }

    // ------INTERAKCIÓK--------

    // Az activehoz kell a Mousehere bool
    void RemoveLostTrigger()
    {
        // Drops the first listed object whose collider no longer touches the player's and tells it
        // PlayerHere and Activate false. The loop must stop right after Remove, because changing a
        // list during foreach throws. Further stale entries are handled in later frames, and
        // CheckActiveList runs every frame.
        Collider2D m = gameObject.GetComponent<Collider2D>();
        foreach (GameObject curItem in activeObjects)
        {
            Collider2D temp = curItem.GetComponent<Collider2D>();
            if(!m.IsTouching(temp))
            {
                curItem.SendMessage("PlayerHere", false, SendMessageOptions.DontRequireReceiver);
                curItem.SendMessage("Activate", false, SendMessageOptions.DontRequireReceiver);
                activeObjects.Remove(curItem);
                break;
            }
        }
        CheckActiveList();
    }

    // Ha benne van a listában, akkor a funkció visszatérési értéke true
    bool InTheList(Collider2D curItem)
    {
        // Matches by position, name and tag rather than by reference.
        foreach (GameObject item in activeObjects)
        {
            if (item.transform.position == curItem.gameObject.transform.position && item.name == curItem.gameObject.name && item.tag == curItem.gameObject.tag)
            {
                return true;
            }
        }
        return false;
    }

    // Ellenőrzi az objektumokat
    void CheckActiveList()
    {
        // With one object, it is activated. With several, all are deactivated first. Then the
        // first one whose switch, door or item component reports mouseHere is activated, otherwise
        // the one nearest in x, with ties going to the first listed. An empty list does nothing.
        if(activeObjects.Count == 1)
        {
            activeObjects[0].SendMessage("Activate", true, SendMessageOptions.DontRequireReceiver);
        }
        else if (activeObjects.Count > 1)
        {
            foreach (GameObject item in activeObjects)
            {
                item.SendMessage("Activate", false, SendMessageOptions.DontRequireReceiver);
            }
            foreach (GameObject item in activeObjects)
            {
                bool ha = false;
                // mapItem has no case, so it can only win by distance.
                switch (item.gameObject.tag)
                {
                    case "switch":
                        Kapcsolo ka = item.GetComponent<Kapcsolo>() as Kapcsolo;
                        ha = ka.mouseHere;
                        break;
                    case "ajto":
                        Ajto aj = item.GetComponent<Ajto>();
                        ha = aj.mouseHere;
                        break;
                    case "item":
                        Pickable pi = item.GetComponent<Pickable>() as Pickable;
                        ha = pi.mouseHere;
                        break;
                }
                if (ha)
                {
                    item.SendMessage("Activate", true, SendMessageOptions.DontRequireReceiver);
                    return;
                }
            }
            GameObject mins = null;
            float minDist = Mathf.Infinity;
            foreach (GameObject item in activeObjects)
            {
                // Example: with the player at x 3 and objects at 1 and 4.5, the distances are 2
                // and 1.5, so the one at 4.5 is activated.
                float dist = gameObject.transform.position.x - item.transform.position.x;
                if (dist < 0)
                {
                    dist *= -1;
                }
                if (mins == null)
                {
                    mins = item;
                }
                if (dist < minDist)
                {
                    mins = item;
                    minDist = dist;
                }
            }
            mins.SendMessage("Activate", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Save()
    {
        // -1 keeps the door number already stored.
        Save(-1);
    }
    /// <summary>
    /// Writes the player part of TheGame.curSave and creates playerSave if it is missing. The
    /// weapon is stored by wname, or null without one, and the state by its enum name.
    /// </summary>
    public void Save(int doorNumber)
    {
        if(TheGame.curSave.playerSave == null)
        {
            TheGame.curSave.playerSave = new PlayerSave();
        }
        TheGame.curSave.sceneName = SceneManager.GetActiveScene().name;
        if(doorNumber != -1)
        {
            TheGame.curSave.playerSave.doorNo = doorNumber;
        }
        TheGame.curSave.playerSave.lamp = lightOn;
        TheGame.curSave.playerSave.flyTor = spiderTorObj.activeSelf;
        TheGame.curSave.playerSave.spiderArmor = spiderArmors[0].activeSelf;
        TheGame.curSave.playerSave.ozTetem = ozTetem;
        if(myWeapon != null)
        {
            TheGame.curSave.playerSave.weapon = myWeapon.GetComponent<Weapon>().wname;
        }
        else
        {
            TheGame.curSave.playerSave.weapon = null;
        }
        TheGame.curSave.playerSave.health = health;
        TheGame.curSave.playerSave.hideing = hideing;
        TheGame.curSave.playerSave.state = state.ToString();
    }

    /// <summary>
    /// Toggles the torso with LegyPotroh and disables every Ajto component under Main. It then
    /// looks for fatFly_chunk among Main's direct children; if found, it is activated and, when
    /// SpiderBoss exists, moved to 5.5 units left of it.
    /// </summary>
    public void RemovePotroh()
    {
        LegyPotroh();
        GameObject world = GameObject.Find("Main");
        Ajto[] a = world.GetComponentsInChildren<Ajto>();
        for (int i = 0; i < a.Length; i++)
        {
            a[i].enabled = false;
        }
        GameObject potroh = GameObject.Find("Main").gameObject;
        for (int i = 0; i < potroh.transform.childCount; i++)
        {
            if (potroh.transform.GetChild(i).name == "fatFly_chunk")
            {
                potroh = potroh.transform.GetChild(i).gameObject;
                break;
            }
        }
        // potroh still being Main means no child matched.
        if (potroh.name == "Main")
        {
            Debug.Log("Nincs meg a potroh... :(");
        }
        else
        {
            GameObject sBoss = GameObject.Find("SpiderBoss");
            potroh.SetActive(true);
            if (sBoss != null)
            {
                Vector3 potrohPos = potroh.transform.position;
                potrohPos.x = sBoss.transform.position.x - 5.5f;
                potroh.transform.position = potrohPos;
            }
            else
            {
                Debug.Log("Boss Not Fund");
            }
        }
    }

    /// <summary>
    /// Update calls this when a click ends over the player. It offers TheGame's picked item to
    /// UseThis and removes one of it from the inventory when that returns true.
    /// </summary>
    void OnMouseUp()
    {
        GameObject tg = GameObject.Find("TheGame");
        if (tg == null)
        {
            Debug.Log("There is no TheGame obj in the scene.");
        }
        else
        {     
            TheGame tgScript = tg.GetComponent<TheGame>();
            if (tgScript.pickedObj != null && UseThis(tgScript.pickedObj))
            {
                GameObject inv = GameObject.Find("Inventory");
                Inventory invScript = inv.GetComponent<Inventory>();
                ShortItem rem = new ShortItem(tgScript.pickedObj.id, 1);
                invScript.RemoveItem(rem);
            }
        }
    }
    void OnMouseEnter()
    {
        // The hover flags are also set from Update's own rectangle test.
        mouseHere = true;
    }
    void OnMouseExit()
    {
        mouseHere = false;
    }

    /// <summary>
    /// Skips if a step started less than 0.15 s ago. Otherwise it casts 0.5 down from 1.7 below the
    /// pivot. On a talaj collider while grounded, it picks the clip from its Surface type at volume
    /// 0.1, or clip 0 with the volume unchanged when there is no Surface. In every other case the
    /// previous clip plays again. Pitch varies from 0.8 to 1.2.
    /// </summary>
    public void PlayStepSound()
    {
        if (stepAudioSource.isPlaying && stepAudioSource.time < 0.15f)
        {
            return;
        }
        Vector2 rayOrigin = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y - 1.7f);
        RaycastHit2D hitRight = Physics2D.Raycast(rayOrigin, Vector2.down, 0.5f, LayerMask.GetMask("Rayer"));

        Debug.DrawLine(new Vector3(rayOrigin.x,rayOrigin.y,0),new Vector3(rayOrigin.x, rayOrigin.y-0.5f,0),Color.cyan,0.5f);

        if (hitRight.collider != null && hitRight.collider.tag == "talaj" && grounded)
        {
            Surface surf = hitRight.collider.GetComponent<Surface>();
            if (surf != null)
            {
                switch (surf.type)
                {
                    case Surface.SurfaceType.Wood:
                        stepAudioSource.clip = stepSounds[1];
                        stepAudioSource.volume = 0.1f;
                        break;
                    case Surface.SurfaceType.Ground:
                        stepAudioSource.clip = stepSounds[2];
                        stepAudioSource.volume = 0.1f;
                        break;
                    case Surface.SurfaceType.Metal:
                        stepAudioSource.clip = stepSounds[3];
                        stepAudioSource.volume = 0.1f;
                        break;
                    case Surface.SurfaceType.Rock:
                        stepAudioSource.clip = stepSounds[4];
                        stepAudioSource.volume = 0.1f;
                        break;
                    default:
                        stepAudioSource.clip = stepSounds[0];
                        stepAudioSource.volume = 0.1f;
                        break;
                }
            }
            else
            {
                stepAudioSource.clip = stepSounds[0];
            }
        }

        stepAudioSource.pitch = 0.8f + Random.value * 0.4f;
        stepAudioSource.Play();
    }
    public static Vector3 savedPos = Vector3.one;
}
