/*
 * Drives a larger spider enemy as a state machine. Update acts on state to patrol, run or attack,
 * and SetState stores the state, records the attack start point and sets the animator "state"
 * integer. Rays one unit above the pivot look for the "Player" tag: seen behind, the spider only
 * turns to face it; seen ahead, it runs toward a distant player or charges a near one. A charge
 * that closes within catchDistance on x kills the player, spawns and attaches the ragdoll and
 * starts loading "GameOver". Touching food while walking leads to EAT, and CatchFood, Die,
 * SpiderDied and SpiderDieingSounds are public and not called from this class.
 */
using UnityEngine;

public class Spider : MonoBehaviour
{
    public enum SpiderState
    {
        IDLE, WALK, RUN, ATTACK, DIE,EAT
    }
    /// <summary>
    /// Base speed; runningSpeed and attackSpeed multiply it. With speed 3 the spider runs at 7.5
    /// and charges at 12 units per second.
    /// </summary>
    [Range(0, 10)]
    public float speed = 3;
    [Range(0, 10)]
    public float runningSpeed = 2.5f;
    [Range(0, 10)]
    public float attackSpeed = 4;
    /// <summary>
    /// Length of the forward ray, and the distance beyond which RUN gives up.
    /// </summary>
    [Range(0, 100)]
    public float seeDistance = 20;
    [Range(0, 100)]
    public float backSeeDistance = 5;
    /// <summary>
    /// A forward sighting closer than this starts ATTACK; the charge ends once the spider is more
    /// than twice this from where it began.
    /// </summary>
    [Range(0, 50)]
    public float attackDistance = 5;
    /// <summary>
    /// Half-width on x of the catch zone around the player; height is not checked.
    /// </summary>
    [Range(0, 10)]
    public float catchDistance = 1;
    public SpiderState state = SpiderState.WALK;
    [Range(0, 100)]
    public float patrolDistance = 20;
    /// <summary>
    /// Per-second rate at which IDLE turns into WALK; see WalkingProbe.
    /// </summary>
    [Range(0, 5)]
    public float walkingChance = 0.5f;
    /// <summary>
    /// When false, both rays ignore the player.
    /// </summary>
    public bool attack = true;
    /// <summary>
    /// When false, RUN also stops once the player is more than patrolDistance away.
    /// </summary>
    public bool followPlayer = true;
    public Animator animator;
    private Vector3 attackStartPoint;
    /// <summary>
    /// RayCastFoward assigns it just before switching to RUN, which SpiderRun relies on.
    /// </summary>
    private GameObject player;
    private Vector3 startingPos;
    public Transform attachObj;
    public GameObject spiderFoodObj;
    /// <summary>
    /// Set by a "spiderFood" trigger while walking; CatchFood and Die use it.
    /// </summary>
    private GameObject spiderFoodInWeb;
    public GameObject foodSocket;
    public GameObject deadBody;
    public GameObject smashedBody;
    public BoxCollider2D playerBlockerCollider;
    public BoxCollider2D torCollider;
    public AudioSource aSource;
    public AudioSource basicSoundSource;
    public AudioSource dieingSoundSource;
    private void Start()
    {
        // The two colliders of this spider never collide with each other.
        Physics2D.IgnoreCollision(playerBlockerCollider, torCollider);
        startingPos = gameObject.transform.position;
        SetState(state);
    }
    private void Update()
    {
        switch (state)
        {
            case SpiderState.IDLE:
                RayCastFoward();
                RayCastBack();
                WalkingProbe();
                break;
            case SpiderState.WALK:
                Walking();
                RayCastFoward();
                RayCastBack();
                CheckDistance();
                break;
            // Only the forward ray runs here, so a player behind no longer turns the spider, while
            // one ahead can still promote it to ATTACK.
            case SpiderState.RUN:
                SpiderRun();
                RayCastFoward();
                break;
            // No rays run here, so the charge keeps its direction until it catches the player or
            // runs out of range.
            case SpiderState.ATTACK:
                SpiderAttack();
                break;
            default:
                break;
        }
    }

    private void WalkingProbe()
    {
        // The chance per frame scales with frame time, so the rate is per second: 0.5 at 60 fps is
        // about 0.0083 a frame, about two seconds of idling on average.
        if (Random.value < walkingChance * Time.deltaTime)
        {
            SetState(SpiderState.WALK);
        }
    }

    private void CheckDistance()
    {
        // Signed offset from the start; the spider turns only when past a bound and still facing
        // outward. With patrolDistance 20, at 21 units left of the start with scale 1 it flips to
        // -1.
        float distance = gameObject.transform.position.x - startingPos.x;
        if (distance < -patrolDistance)
        {
            // Fordul writes scales of exactly 1 or -1, which these equality checks rely on.
            if (gameObject.transform.localScale.x == 1)
            {
                Fordul();
            }
        }
        else if (distance > patrolDistance)
        {
            if (gameObject.transform.localScale.x == -1)
            {
                Fordul();
            }
        }
    }
    private void Walking()
    {
        if (gameObject.transform.localScale.x == 1)
        {
            gameObject.transform.Translate(new Vector3(-speed, 0, 0) * Time.deltaTime);
        }
        else
        {
            gameObject.transform.Translate(new Vector3(speed, 0, 0) * Time.deltaTime);
        }
    }
    private void SpiderAttack()
    {
        if (gameObject.transform.localScale.x == 1)
        {
            gameObject.transform.Translate(new Vector3(-speed * attackSpeed, 0, 0) * Time.deltaTime);
        }
        else
        {
            gameObject.transform.Translate(new Vector3(speed * attackSpeed, 0, 0) * Time.deltaTime);
        }
        if (gameObject.transform.position.x > Player.instance.transform.position.x - catchDistance)
        {
            if (gameObject.transform.position.x < Player.instance.transform.position.x + catchDistance)
            {
                CatchedPlayer();
            }
        }
        // Leaving the band of two attackDistances around attackStartPoint ends the charge; with
        // attackDistance 5 that is after 10 units.
        if (gameObject.transform.position.x < attackStartPoint.x-attackDistance*2 ||
            gameObject.transform.position.x > attackStartPoint.x + attackDistance*2)
        {
            SetState(SpiderState.WALK);
        }
    }
    
    private void CatchedPlayer()
    {
        aSource.Play();
        TheGame.playerControll = false;
        GameObject hero = GameObject.FindWithTag("Player");
        if (hero != null)
        {
            Player pControl = hero.GetComponent<Player>();
            GameObject ragDollCorpse = Instantiate(pControl.ragDollPrefab);
            // Leaving ATTACK stops the charge so the catch runs once; with the hero deactivated,
            // the IDLE rays no longer find it.
            SetState(SpiderState.IDLE);

            // Correct Positioning
            ragDollCorpse.transform.position = hero.transform.position;
            ragDollCorpse.transform.rotation = hero.transform.rotation;

            // Turning Off The Blood Particles
            RagDoll ragDollScript = ragDollCorpse.GetComponent<RagDoll>();
            ragDollScript.bloodParticles.SetActive(false);

               hero.SetActive(false);
            GameObject mainBody = ragDollCorpse.GetComponent<RagDoll>().mainBody;

            // So the corpse won't disappear
            mainBody.transform.position = attachObj.transform.position;
            mainBody.transform.SetParent(attachObj, true);
            // Runs on this component, so it stops if the spider is deactivated or destroyed first.
            StartCoroutine(TheGame.LoadLevelEnum("GameOver", 4));
        }
        else
        {
            Debug.Log("There is no player, or first leg setted up.");
        }
    }

    private void RayCastBack()
    {
        // Needed because RayCastFoward runs first in the same Update and may already have switched
        // to RUN or ATTACK; the back ray is then skipped that frame.
        if (state != SpiderState.IDLE && state != SpiderState.WALK)
            return;
        Vector2 pos = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 1);
        Vector2 dir;
        if (gameObject.transform.localScale.x == 1)
        {
            dir = new Vector2(1, 0);
        }
        else
        {
            dir = new Vector2(-1, 0);
        }
        // No layer mask, so colliders on every layer are tested.
        RaycastHit2D[] hitted = Physics2D.RaycastAll(pos, dir, backSeeDistance);
        for (int i = 0; i < hitted.Length; i++)
        {
            if (hitted[i].collider.tag == "Player" && attack)
            {
                // A negative value means the player is to the right; facing left (scale 1) the
                // spider turns. At exactly 0 nothing happens.
                float distance = gameObject.transform.position.x - hitted[i].collider.transform.position.x;
                if (distance < 0)
                {
                    if (gameObject.transform.localScale.x == 1)
                    {
                        Fordul();
                    }
                }
                else if (distance > 0)
                {
                    if (gameObject.transform.localScale.x == -1)
                    {
                        Fordul();
                    }
                }
                break;
            }
        }

        // The debug line mirrors the ray and is drawn whether or not anything was hit.
        Vector3 start = gameObject.transform.position;
        start.y++;
        Vector3 end = start;

        if (gameObject.transform.localScale.x == 1)
        {
            end.x = end.x + backSeeDistance;
            Debug.DrawLine(start, end, Color.green);
        }
        else
        {
            end.x = end.x - backSeeDistance;
            Debug.DrawLine(start, end, Color.green);
        }
    }
    private void RayCastFoward()
    {
        Vector2 pos = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 1);
        Vector2 dir;
        if (gameObject.transform.localScale.x > 0)
        {
            dir = new Vector2(-1, 0);
        }
        else
        {
            dir = new Vector2(1, 0);
        }
        RaycastHit2D[] hitted = Physics2D.RaycastAll(pos, dir, seeDistance);
        for (int i = 0; i < hitted.Length; i++)
        {
            if (hitted[i].collider.tag == "Player" && attack)
            {
                player = hitted[i].collider.gameObject;
                // Absolute x distance. With attackDistance 5, a player 3 units away starts ATTACK,
                // and one 12 units away starts RUN.
                float distance = hitted[i].collider.transform.position.x - gameObject.transform.position.x;
                if (distance < 0)
                    distance *= -1;
                if (distance < attackDistance)
                {
                    // The state checks keep RUN from re-sending the same animator values every
                    // frame while it still sees the player.
                    if (state != SpiderState.ATTACK)
                    {
                        SetState(SpiderState.ATTACK);
                    }
                }
                else
                {
                    if (state != SpiderState.RUN)
                    {
                        SetState(SpiderState.RUN);
                    }
                }
                break;
            }
        }

        Vector3 start = gameObject.transform.position;
        start.y++;
        Vector3 end = start;

        if (gameObject.transform.localScale.x == 1)
        {
            end.x = end.x - seeDistance;
            Debug.DrawLine(start, end, Color.green);
        }
        else
        {
            end.x = end.x + seeDistance;
            Debug.DrawLine(start, end, Color.green);
        }
    }
    private void Fordul()
    {
        if (gameObject.transform.localScale.x == 1)
        {
            gameObject.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }
    private void SpiderRun()
    {
        if (gameObject.transform.localScale.x == 1)
        {
            gameObject.transform.Translate(new Vector3(-speed * runningSpeed, 0, 0) * Time.deltaTime);
        }
        else
        {
            gameObject.transform.Translate(new Vector3(speed * runningSpeed, 0, 0) * Time.deltaTime);
        }
        // Uses the remembered player; RUN ends past seeDistance, or past patrolDistance when
        // followPlayer is off.
        float howFar = player.transform.position.x - gameObject.transform.position.x;
        if (howFar < 0)
            howFar *= -1;
        if (howFar > seeDistance || (howFar > patrolDistance && !followPlayer))
        {
            SetState(SpiderState.IDLE);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "blocker" || collision.collider.tag == "enemy")
        {
            // The spider's own player blocker is excluded, and it does not turn while chasing.
            if (collision.collider != playerBlockerCollider)
                if (state != SpiderState.ATTACK && state != SpiderState.RUN)
                {
                    Fordul();
                }
        }
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "blocker" || collider.tag == "enemy")
        {
            if (state != SpiderState.ATTACK && state != SpiderState.RUN)
            {
                Fordul();
            }
        }
        else if(collider.tag == "spiderFood")
        {
            // Food only counts while walking; the object is kept for CatchFood and Die.
            if (state == SpiderState.WALK)
            {
                SetState(SpiderState.EAT);
                spiderFoodInWeb = collider.gameObject;
             }
        }
    }
    /// <summary>
    /// Spawns a copy of the food at foodSocket, parented with scale reset to one, and hides every
    /// sprite of the food in the web without deactivating it. spiderFoodInWeb must already be set
    /// by the food trigger.
    /// </summary>
    public void CatchFood()
    {
        GameObject foodObj = Instantiate(spiderFoodObj);
        foodObj.name = "food";
        foodObj.transform.position = foodSocket.transform.position;
        foodObj.transform.rotation = foodSocket.transform.rotation;
        foodObj.transform.SetParent(foodSocket.transform,true);
        foodObj.transform.localScale = Vector3.one;
        SpriteRenderer[] spRenderers = spiderFoodInWeb.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < spRenderers.Length; i++)
        {
            spRenderers[i].enabled = false;
        }
    }
    /// <summary>
    /// Destroys the socket together with any carried food, hides the web food and plays the death
    /// animation.
    /// </summary>
    public void Die()
    {
        Destroy(foodSocket);
        spiderFoodInWeb.SetActive(false);
        SetState(SpiderState.DIE);
    }
    /// <summary>
    /// Swaps in the corpse objects: smashedBody is placed and mirrored but not activated here,
    /// deadBody is activated with only its x moved, then the spider itself is deactivated.
    /// </summary>
    public void SpiderDied()
    {
        deadBody.SetActive(true);
        smashedBody.transform.position = gameObject.transform.position;
        smashedBody.transform.localScale = gameObject.transform.localScale;
        Vector3 pos = deadBody.transform.position;
        pos.x = gameObject.transform.position.x;
        deadBody.transform.position = pos;
        deadBody.transform.localScale = gameObject.transform.localScale;
        gameObject.SetActive(false);
    }
    public void SpiderDieingSounds()
    {
        // Turning off loop lets the current sound finish instead of cutting it off.
        basicSoundSource.loop = false;
        dieingSoundSource.Play();
    }
    private void SetState(SpiderState toState)
    {
        // The animator integer follows the enum order 0 to 5; ATTACK also records its start point
        // and RUN sends runningSpeed.
        switch (toState)
        {
            case SpiderState.IDLE:
                state = SpiderState.IDLE;
                animator.SetInteger("state", 0);
                break;
            case SpiderState.WALK:
                state = SpiderState.WALK;
                animator.SetInteger("state", 1);
                break;
            case SpiderState.RUN:
                state = SpiderState.RUN;
                animator.SetFloat("runningSpeed", runningSpeed);
                animator.SetInteger("state", 2);
                break;
            case SpiderState.ATTACK:
                state = SpiderState.ATTACK;
                attackStartPoint = gameObject.transform.position;
                animator.SetInteger("state", 3);
                break;
            case SpiderState.DIE:
                state = SpiderState.DIE;
                animator.SetInteger("state", 4);
                break;
            case SpiderState.EAT:
                state = SpiderState.EAT;
                animator.SetInteger("state", 5);
                break;
            default:
                break;
        }
    }
}
