/*
 * Drives a 2D enemy as a state machine. SetState stores a State and either sets the Animator
 * integer "state" or starts a coroutine, and Update sends each frame to the handler for the
 * current state, which calls SetState again to move on. The enemy hides by fading its sprites out
 * and disabling its collider, reappears at a spawn point, walks to another spawn point while
 * watching for the player, chases when SeePlayer succeeds, and hides again on arrival or when the
 * player is lost. A separate Patrol and CatchPlayer loop walks back and forth around the start
 * position. Facing comes only from the sign of localScale.x, which LookLeft reads and Megfordul
 * flips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PsychoFater : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // startPos must be set before SetState, because the Patrol case computes its first target
        // from it.
        startPos = gameObject.transform.position;
        SetState(state);
        // The enemy's collider ignores the player's, so touching the player produces no physical
        // collision. This needs Player.instance to exist when Start runs.
        Physics2D.IgnoreCollision(gameObject.GetComponent<Collider2D>(), Player.instance.GetComponent<Collider2D>());
	}
    private void PlayStep()
    {
        myAudio.Play();
    }
    private void TryMorog()
    {
        // Turns a per-second chance into a per-frame one. With morogChance 0.1 and a 0.016 s
        // frame, the check passes with probability 0.0016, about once every ten seconds, and never
        // while the sound is already playing.
        if(!morogSource.isPlaying && Random.value < morogChance * Time.deltaTime)
        {
            morogSource.Play();
        }
    }

    public enum State
    {
        IDLE, WALK, RUN, ATTACK, RUGDOS, HIDEING, SEARCHDOOR, GOTOPLAYER, Patrol, CatchPlayer
    }
    public void WalkTo(Vector2 target)
    {
        this.target = target;
        SetState(State.WALK);


    }
    public void RunTo(Vector2 target)
    {
        this.target = target;
        SetState(State.RUN);
    }
    public void Attack(bool on)
    {
        // Agressive rewrites this bool every frame in the states that call it, so a value set here
        // can be overwritten.
        myAnim.SetBool("tamad", on);
    }
    private void TryPislog()
    {
        

        if (Random.value < pislogChance * Time.deltaTime)
        {
            myAnim.SetTrigger("pislog");
        }
    }
    private void TryBeUnhide()
    {
        // Acts only after toHide has finished and disabled the collider, so it cannot fire during
        // the fade-out. toUnhide enables the collider at once, so a second unhide cannot start.
        // The per-second chance is unhideLight when the player's light is on and unhideDark
        // otherwise.
        if(!gameObject.GetComponent<Collider2D>().enabled && Player.instance != null)
        {
            if (Player.instance.lightOn)
            {
                if(Random.value < unhideLight * Time.deltaTime)
                {
                    StartCoroutine(toUnhide());
                }
            }
            else
            {
                if(Random.value < unhideDark * Time.deltaTime)
                {
                    StartCoroutine(toUnhide());
                }
            }
        }
    }
    IEnumerator toUnhide()
    {
        if (spawnPoints != null)
        {
            Vector3 newSpawn;
            // lastSpawn is recorded here so that the SEARCHDOOR case can later choose a different
            // spawn point as the walk target.
            if (spawnPoints.Length > 1)
            {
                newSpawn = spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position;
                lastSpawn = newSpawn;
            }
            else
            {
                newSpawn = spawnPoints[0].transform.position;
            }
            gameObject.transform.position = newSpawn;
        }
        // Collider and physics return before the fade-in, so the enemy is solid while it becomes
        // visible.
        gameObject.GetComponent<Collider2D>().enabled = true;
        gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
        morogSource.Play();
        List<SpriteRenderer> sprites = new List<SpriteRenderer>();
        sprites = GiveRenderer(gameObject.transform);
        bool allOne = false;
        // Each frame raises every sprite's alpha by deltaTime and caps it at 1. The loop ends only
        // when every renderer has reached 1, so a fade from alpha 0 takes about one second.
        while(!allOne)
        {
            allOne = true;
            foreach(SpriteRenderer sp in sprites)
            {
                Color thisColor = sp.color;
                thisColor.a += Time.deltaTime;
                if(thisColor.a >= 1)
                {
                    thisColor.a = 1;
                }
                else
                {
                    allOne = false;
                }
                sp.color = thisColor;
            }
            yield return new WaitForEndOfFrame();
        }
        myAudio.Play();
        // Entering SEARCHDOOR picks the spawn point to walk to next.
        SetState(State.SEARCHDOOR);
        yield break;
    }
    IEnumerator toHide()
    {
        List<SpriteRenderer> sprites = new List<SpriteRenderer>();
        sprites = GiveRenderer(gameObject.transform);
        bool allZero = false;
        // The mirror of the fade-in: alpha drops by deltaTime per frame and is clamped at 0 until
        // every sprite is invisible.
        while (!allZero)
        {
            allZero = true;
            foreach (SpriteRenderer sp in sprites)
            {
                Color thisColor = sp.color;
                thisColor.a -= Time.deltaTime;
                if (thisColor.a <= 0)
                {
                    thisColor.a = 0;
                }
                else
                {
                    allZero = false;
                }
                sp.color = thisColor;
            }
            yield return new WaitForEndOfFrame();
        }
        // Disabling the collider is the signal TryBeUnhide waits for before it can start the
        // reappearance.
        gameObject.GetComponent<Collider2D>().enabled = false;
        gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        yield break;
    }
    /// <summary>
    /// Collects SpriteRenderers depth-first: root's own renderer first, then each child's subtree
    /// in index order.
    /// </summary>
    private List<SpriteRenderer> GiveRenderer(Transform root)
    {
        List<SpriteRenderer> myRenderers = new List<SpriteRenderer>();

        SpriteRenderer includedRenderer = root.GetComponent<SpriteRenderer>();
        if(includedRenderer != null)
        {
            myRenderers.Add(includedRenderer);
        }

        for (int i = 0; i < root.childCount; i++)
        {
            List<SpriteRenderer> fetchSprite = new List<SpriteRenderer>();
            fetchSprite = GiveRenderer(root.GetChild(i));
            if (fetchSprite.Count > 0)
            {
                foreach (SpriteRenderer s in fetchSprite)
                {
                    myRenderers.Add(s);
                }
            }
        }

        return myRenderers;
    }

    private void TrySziszeg()
    {
        if (Random.value < sziszegChance * Time.deltaTime)
        {
            myAnim.SetTrigger("sziszeg");
        }
    }
    public bool AtPosition()
    {
        // True for every state except WALK and RUN, which means Move has reached the target set by
        // WalkTo or RunTo and switched to IDLE.
        if (state == State.WALK || state == State.RUN)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    [Header("---Bodyes---")]
    public AudioSource morogSource;
    public float nearRange = 0.5f;
    public float walkSpeed = 4f;
    public float runSpeed = 8f;
    public bool agressive = true;
    public float reachDistance = 3f;
    /// <summary>
    /// A serialized field, so the value set in the inspector is the state Start enters.
    /// </summary>
    public State state;
    public Vector2 target;
    public Animator myAnim;
    public AudioSource myAudio;
    public float sziszegChance = 0.1f;
    public float pislogChance = 0.1f;
    public float morogChance = 0.1f;
    public GameObject muter;

    [Header("---Patrol---")]
    public float patrolTav = 5;
    public float maxTav = 20;
    public float seeTav = 15;
    /// <summary>
    /// x is the minimum wait at a patrol end and y the random extra. With (3,3) the wait lasts 3 to
    /// 6 seconds.
    /// </summary>
    public Vector2 patrolIdleTime = new Vector2(3, 3);
    private Vector3 startPos;
    public float atTargetTimer;

    [Header("Hide/Unhide")]
    public float unhideLight = 0.05f;
    public float unhideDark = 0.2f;
    public GameObject[] spawnPoints;
    private Vector3 lastSpawn;

    [Header("SearchPlayer")]
    public float fowardSee = 15;
    public float backwardSee = 5;
    public void SetState(State toState)
    {
        // The Animator integer "state" is 0 for idle, 1 for walk and 2 for run or chase, and 3 for
        // RUGDOS. ATTACK has no case and changes only the field. HIDEING starts the fade-out and
        // leaves the animator alone.
        state = toState;
        switch (toState) // Anim setState
        {
            case State.IDLE:
                myAnim.SetInteger("state", 0);
                break;
            case State.WALK:
                myAnim.SetInteger("state", 1);
                break;
            case State.RUN:
                myAnim.SetInteger("state", 2);
                break;
            case State.RUGDOS:
                myAnim.SetInteger("state", 3);
                break;
            case State.HIDEING:
                StartCoroutine(toHide());
                break;
            case State.SEARCHDOOR:
                // The fixed vector marks that no point has been chosen yet. A pick equal to
                // lastSpawn is reset to it so the loop draws again, which makes the target a spawn
                // point other than the last one used.
                Vector3 sp = new Vector3(3.1415f, 3.1415f, 3.1415f);
                while(sp == new Vector3(3.1415f, 3.1415f, 3.1415f))
                {
                    sp = spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position;
                    if(sp == lastSpawn)
                    {
                        sp = new Vector3(3.1415f, 3.1415f, 3.1415f);
                    }
                }                
                target = new Vector2(sp.x, sp.y);
                myAnim.SetInteger("state", 1);
                break;
            case State.GOTOPLAYER:
                myAnim.SetInteger("state", 2);
                break;
            case State.Patrol:
                // With startPos.x 0 and patrolTav 5, the first target is -5 or +5, chosen at
                // random.
                if(Random.value < 0.5f)
                {
                    target = new Vector2(startPos.x - patrolTav, startPos.y);
                }
                else
                {
                    target = new Vector2(startPos.x + patrolTav, startPos.y);
                }
                myAnim.SetInteger("state", 1);
                break;
            case State.CatchPlayer:
                myAnim.SetInteger("state", 2);
                break;

            default:
                break;
        }
    }
    void Update () {
		// Each handler may call SetState, so the state can change mid-frame. TryPislog and
		// TrySziszeg run after the switch in every state, including while hidden.
		switch (state)
        {
            case State.WALK:
                Move(walkSpeed);
                TryMorog();

                if (agressive)
                {
                    Agressive();
                }
                break;
            case State.RUN:
                Move(runSpeed);
                if (agressive)
                {
                    Agressive();
                }
                break;

            case State.IDLE:
                TryMorog();

                if (agressive)
                {
                    Agressive();
                    // In IDLE the enemy turns toward the player only when a random SeePlayer roll
                    // succeeds.
                    if (SeePlayer())
                    {
                        TurnToPlayer();
                    }
                }
                break;

            case State.HIDEING:
                TryBeUnhide();
                break;

            case State.SEARCHDOOR:
                SearchDoor();
                break;
            case State.GOTOPLAYER:
                GoToPlayer();
                break;
            case State.Patrol:
                TryMorog();
                Patrol();
                break;
            case State.CatchPlayer:
                CatchPlayer();
                break;

            default:
                break;
        }
        TryPislog();
        TrySziszeg();
	}
    private void TurnToPlayer()
    {
        if (Player.instance != null)
        {
            if ((LookLeft() && Player.instance.transform.position.x > gameObject.transform.position.x) || (!LookLeft() && Player.instance.transform.position.x < gameObject.transform.position.x))
            {
                Megfordul();
            }
        }
        
    }

    private void CatchPlayer()
    {
        // Leaves for Patrol when the player is in the Fly state, when the player is farther than
        // seeTav + 3 (18 by default), or when the enemy is more than maxTav from startPos.
        if (Player.instance.state == Player.State.Fly)
        {
            SetState(State.Patrol);
            myAnim.SetBool("tamad", false);
            return;
        }
        if (Vector3.Distance(gameObject.transform.position, Player.instance.transform.position) > seeTav + 3)
        {
            SetState(State.Patrol);
            return;
        }
        if (Vector3.Distance(gameObject.transform.position, startPos) > maxTav)
        {
            SetState(State.Patrol);
            return;
        }

        if (agressive)
        {
            Agressive();
            if (Vector3.Distance(gameObject.transform.position, Player.instance.transform.position) > nearRange)
            {
                if (myAnim.GetInteger("state") != 2)
                {
                    myAnim.SetInteger("state", 2);
                }
                // speed starts pointing left and is mirrored when the player is to the right, and
                // the scale is flipped to match the direction of travel.
                Vector3 speed = Vector3.left * runSpeed * Time.deltaTime;
                if (Player.instance.transform.position.x > gameObject.transform.position.x)
                {
                    speed.x *= -1;
                    if(LookLeft())
                    {
                        Megfordul();
                    }
                }
                else if(!LookLeft())
                {
                    Megfordul();
                }
                gameObject.transform.Translate(speed, Space.World);
            }
        }
        

        // A player with health below 1 ends the chase and clears agressive, which every state
        // checks before chasing or attacking.
        if(Player.instance.health < 1)
        {
            SetState(State.Patrol);
            agressive = false;
        }
    }
    private void Patrol()
    {
        // A successful sighting switches to the chase, unless the player is in the Fly state.
        if(SeePlayer() && agressive && Player.instance.state != Player.State.Fly)
        {
            SetState(State.CatchPlayer);
        }
        else if(isAtTarget() == false)
        {
            Vector3 speed = Vector3.left * walkSpeed * Time.deltaTime;
            if (isTargetLeft() == false)
            {
                speed.x *= -1;
            }
            gameObject.transform.Translate(speed, Space.World);

            if ((isTargetLeft()  &&  !LookLeft())  ||  (isTargetLeft() == false  &&  LookLeft()))
            {
                Megfordul();
            }
            if(isAtTarget())
            {
                // Arrival starts the wait timer and shows the idle animation. The else branch
                // counts the timer down on later frames.
                atTargetTimer = patrolIdleTime.x + (Random.value * patrolIdleTime.y);
                myAnim.SetInteger("state", 0);
            }
        }
        else
        {
            atTargetTimer -= Time.deltaTime;
            if(atTargetTimer < 0)
            {
                // When the wait runs out, the target swaps to the other end of startPos ±
                // patrolTav. On the next frame isAtTarget is false again, so walking resumes.
                if(target.x < startPos.x)
                {
                    target = new Vector2(startPos.x + patrolTav, startPos.y);
                }
                else
                {
                    target = new Vector2(startPos.x - patrolTav, startPos.y);
                }
                myAnim.SetInteger("state", 1);
            }
        }
    }
    private bool isAtTarget()
    {
        // Compares only the x distance with nearRange. With nearRange 0.5, target.x 10 and
        // position.x 9.6, it returns true.
        float tav = target.x - gameObject.transform.position.x;
        if(tav < 0)
        {
            tav *= -1;
        }
        if(tav < nearRange)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    private bool isTargetLeft()
    {
        if(target.x < gameObject.transform.position.x)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    private void SearchDoor()
    {
        // The enemy faces the target before walking at walkSpeed. Within 1 unit of the target in x
        // and y it goes into hiding; otherwise an agressive enemy rolls SeePlayer every frame.
        if((target.x < gameObject.transform.position.x && !LookLeft()) || (target.x > gameObject.transform.position.x && LookLeft()))
        {
            Megfordul();
        }
        if (LookLeft())
        {
            gameObject.transform.Translate(new Vector3(-walkSpeed, 0, 0) * Time.deltaTime);
        }
        else
        {
            gameObject.transform.Translate(new Vector3(walkSpeed, 0, 0) * Time.deltaTime);
        }

         if(Vector3.Distance(new Vector3(target.x, target.y, 0), gameObject.transform.position) < 1)
         {
            myAnim.SetInteger("state", 0);
            SetState(State.HIDEING);
         }
        else if(agressive)
        {
            SearchPlayer();
        }
    }
    private bool SeePlayer()
    {
        // Builds a percentage score and compares it with a random roll from 0 to 100, so a
        // positive score works as a per-call probability.
        float seePontencial = 0;
        if (Player.instance != null)
        {
            float tav = Vector3.Distance(Player.instance.transform.position, gameObject.transform.position);
            if ((Player.instance.transform.position.x < gameObject.transform.position.x && LookLeft()) || (Player.instance.transform.position.x > gameObject.transform.position.x && !LookLeft()))
            {
                // Example: a player 5 units ahead with fowardSee 15 scores (1 - 5/15) * 100 ≈
                // 66.7. Moving adds 25 for about 91.7, so each call succeeds about 92% of the
                // time. Beyond fowardSee this term becomes negative.
                seePontencial += (1 - (tav / fowardSee)) * 100;  // 1 - playertav / foward = potencial, potencial * 100.
            }
            else  // Behind
            {
                // Example: a player 5 units behind with backwardSee 5 scores 0 here, so only the
                // bonuses below can make the enemy notice.
                seePontencial += (1 - (tav / backwardSee)) * 100;   // 1 - playertav / backward = potencial, potencial * 100.
            }
        }
        else
        {
            return false;
        }
        
        if (Player.instance.hideing)
        {
            seePontencial -= 100;
        }
        if (Player.instance.lightOn)
        {
            seePontencial += 20;
        }
        if (Player.instance.moveing)
        {
            seePontencial += 25;
        }
        if (Player.instance.running)
        {
            seePontencial += 50;
        }
        if(Player.instance.grounded == false)
        {
            seePontencial += 50;
        }
        // Being more than 10 units higher subtracts 200, which cancels almost any score.
        if(Player.instance.transform.position.y - gameObject.transform.position.y > 10)
        {
            seePontencial -= 200;
        }
        if (Player.instance != null && Player.instance.state == Player.State.Natural && Player.instance.myWeapon != null)
        {
            Weapon tool = Player.instance.myWeapon.GetComponent<Weapon>();
            // With that weapon equipped, a right mouse button press this frame forces the score to
            // 200, a sure success unless isToFar applies.
            if (tool.wname == "riasztokurt" && Input.GetMouseButtonDown(1))
            {
                seePontencial = 200;
            }
        }
        if((Random.value * 100) < seePontencial && !isToFar())
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    private bool isToFar()
    {
        // This limit applies only in Patrol. With maxTav 20 and backwardSee 5, a player more than
        // 25 units from startPos along x, on either side, is too far.
        if(state == State.Patrol)
        {
            if(Player.instance.transform.position.x < startPos.x)
            {
                if(startPos.x - Player.instance.transform.position.x > (maxTav + backwardSee))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if(Player.instance.transform.position.x - startPos.x > (maxTav + backwardSee))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    private void SearchPlayer()
    {
        if (SeePlayer())
        {
            SetState(State.GOTOPLAYER);
        }
    }
    private void GoToPlayer()
    {
        if (LostPlayer())
        {
            SetState(State.SEARCHDOOR);
            Debug.Log("PlayerLost");
        }
        else
        {
            // The enemy flips only when the player is more than reachDistance past the side it
            // faces, so a small overlap does not flip it every frame.
            if ((Player.instance.transform.position.x < gameObject.transform.position.x - reachDistance && !LookLeft()) || (Player.instance.transform.position.x > gameObject.transform.position.x + reachDistance && LookLeft()))
            {
                Megfordul();
            }
            if (agressive)
            {
                Agressive();
            }
            // Within reachDistance it stops in IDLE, where Agressive keeps checking for the
            // attack.
            if (Vector3.Distance(gameObject.transform.position, Player.instance.transform.position) < reachDistance)
            {
                SetState(State.IDLE);
            }
            else
            {
                if (myAnim.GetInteger("state") != 2)
                {
                    myAnim.SetInteger("state", 2);
                }
                if (LookLeft())
                {
                    gameObject.transform.Translate(new Vector3(-runSpeed, 0, 0) * Time.deltaTime);
                }
                else
                {
                    gameObject.transform.Translate(new Vector3(runSpeed, 0, 0) * Time.deltaTime);
                }
            }
        }
    }
    private bool LostPlayer()
    {
        // Ahead, the player is lost beyond fowardSee * 1.3 (19.5 by default), or beyond fowardSee
        // while hiding, still and grounded. Behind, the limit is backwardSee * 2 (10). A missing
        // player or one with health below 1 is also lost.
        if(Player.instance != null && Player.instance.health >= 1)
        {
            float tav = Vector3.Distance(gameObject.transform.position, Player.instance.transform.position);
            if ((Player.instance.transform.position.x < gameObject.transform.position.x && LookLeft()) || (Player.instance.transform.position.x > gameObject.transform.position.x && !LookLeft()))
            {
                if (tav > fowardSee * 1.3f || (tav > fowardSee && Player.instance.hideing && !Player.instance.moveing && !Player.instance.running && Player.instance.grounded))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else  // Behind
            {
                if (tav > backwardSee * 2f || (tav > fowardSee && Player.instance.hideing && !Player.instance.moveing && !Player.instance.running && Player.instance.grounded))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            return true;
        }
    }
    private void Agressive()
    {
        float tav = Vector3.Distance(gameObject.transform.position, Player.instance.transform.position);
        // Sets tamad on every call from the distance, the player's health and the Natural state,
        // so it overrides any earlier Attack call.
        if (tav < reachDistance && Player.instance.health > 0 && Player.instance.state == Player.State.Natural)
        {
            myAnim.SetBool("tamad", true);
        }
        else
        {
            myAnim.SetBool("tamad", false);
        }
    }
    private void BeatNiki(Collider2D collider)
    {
        // Deals 2 damage to Player.instance, then applies an impulse of (-100, 3). Its x is
        // negated when the player is to the right, so the push always points away from the enemy.
        if(collider.tag == "Player")
        {
            Player.instance.AddDamage(2);
            Vector2 force = new Vector2(-100, 3);
            if(Player.instance.gameObject.transform.position.x > gameObject.transform.position.x)
            {
                force.x *= -1;
            }
            Player.instance.gameObject.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
        }
    }
    private void Move(float speed)
    {
        float tav = target.x - gameObject.transform.position.x;
        // The stop window is target.x ± nearRange: with target.x 10 and nearRange 0.5, any x in
        // (9.5, 10.5) switches to IDLE, which makes AtPosition true.
        if(gameObject.transform.position.x > target.x - nearRange && gameObject.transform.position.x < target.x + nearRange)
        {
            Debug.Log("Ott-e bizony");
            SetState(State.IDLE);
        }
        else
        {
            if ((tav < 0 && !LookLeft()) || (tav > 0 && LookLeft()))
            {
                Megfordul();
            }

            // speed is in units per second; scaling by deltaTime and taking the sign of tav gives
            // this frame's signed x step.
            speed *= Time.deltaTime;
            if (tav < 0)
            {
                speed *= -1;
            }
            gameObject.transform.Translate(new Vector2(speed, 0), Space.World);
        }
    }
    private void Megfordul()
    {
        // Negating localScale.x mirrors the object and all its children, and this sign is the only
        // record of facing.
        Vector3 Scale = gameObject.transform.localScale;
        Scale.x *= -1;
        gameObject.transform.localScale = Scale;
    }
    private bool LookLeft()
    {
        // Zero or positive scale.x counts as facing -x: every mover in this class steps left when
        // this returns true.
        if (gameObject.transform.localScale.x < 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
