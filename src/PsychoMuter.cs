/*
 * Runs a state-driven enemy. Each Update first tries a random blink, then runs the behaviour of
 * the current State. The enemy walks to the player, switches to the fly while the player is in Fly
 * state, strikes within eleresDist, and in KillPlayer chases at triple speed while a shotgun timer
 * fires. SetState stores the state and also sets the Animator's "state" integer, so every
 * transition goes through it. Facing is read from the sign of localScale.x, and Megfordul flips
 * it.
 */
using UnityEngine;

public class PsychoMuter : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so other scripts reach the PsychoMuter awakened most recently.
    /// </summary>
    public static PsychoMuter instance;

    Animator myAnim;

    /// <summary>
    /// Animator "state" values: Tetlen and AtPlayer use 0, GoToPlayer and GoToFly use 1, As uses 2,
    /// KillPlayer uses 3.
    /// </summary>
    public enum State { Tetlen, GoToPlayer, AtPlayer, GoToFly, As, KillPlayer };
    public State state;


    public Transform handObj;
    public GameObject fater;

    public AudioSource morogSource;
    public AudioSource stepSource;

    public bool beVisible;

    void Awake()
    {
        instance = this;
    }

    void Start () {
        myAnim = gameObject.GetComponent<Animator>();
        // The "visible" trigger fires only when beVisible is set and an Animator was found.
        if (myAnim == null) Debug.Log("<color=red>PsychoMuter-nek nincs animator komponense</color>");
        else
        if (beVisible && myAnim != null) myAnim.SetTrigger("visible");

        // Calling SetState with the state set in the inspector sends the matching integer to the
        // Animator.
        SetState(state);
    }

    void SetState(State toState)
    {
        state = toState;

        switch (toState)
        {
            case State.Tetlen:
                myAnim.SetInteger("state", 0);
                break;
            case State.GoToPlayer:
                myAnim.SetInteger("state", 1);
                break;
            case State.AtPlayer:
                myAnim.SetInteger("state", 0);
                break;
            case State.GoToFly:
                myAnim.SetInteger("state", 1);
                break;
            case State.As:
                myAnim.SetInteger("state", 2);
                break;
            case State.KillPlayer:
                myAnim.SetInteger("state", 3);
                break;
            default: Debug.Log("<color=orange>Invaild Psycho muter state: "+toState.ToString()+"</color>"); break;
        }
    }
	
    public float walkSpeed = 4f;
    
    void Update () {

        TryPislog();

        switch (state)
        {
            // The checks in this case can call SetState, but the remaining calls in the case still
            // run this frame; the new state takes effect on the next Update.
            case State.Tetlen:
                TrySeggvakaras();
                TrySeePlayer();

                TryHitFly();
                TryMorog();

                RiasztoKurtHandle();
                break;
            case State.GoToPlayer:
                GoToPlayer();
                TryMorog();
                break;
            case State.AtPlayer:
                AtPlayer();
                break;
            case State.GoToFly:
                GoToFly();

                TryHitFly();
                TryMorog();

                break;
            // As waits until the player comes within hatraLatDist, then switches to KillPlayer.
            case State.As:
                WaitPlayerAtAsas();

                TryMorog();
                RiasztoKurtHandle();
                break;
            case State.KillPlayer:
                KillPlayer();

                break;
            default: Debug.Log("<color=orange>Invaild PsychoMuterState: " + state.ToString() + "</color>"); break;
        }
    }

    void TryMorog()
    {
        // The chance is per second: morogChance 0.1 means on average one growl every ten seconds
        // while the source is silent.
        if (!morogSource.isPlaying && Random.value < morogChance * Time.deltaTime) morogSource.Play();
    }
    
    void KillPlayer()
    {
        // Once the player's health reaches 0 the enemy goes back to Tetlen, which ends the chase
        // and the shooting.
        if (Player.instance.health > 0) { 
            if (Player.instance.state == Player.State.Natural)
            {
                if (!isPlayerFront()) Megfordul();

                // The x part of the vector is negated when the target is on the right, so the move
                // is always toward the target; the chase runs at three times walkSpeed, 12 with
                // the default.
                Vector3 trans = Vector3.left * walkSpeed * 3f * Time.deltaTime;
                if (!isPlayerLeft()) trans.x *= -1f;

                gameObject.transform.Translate(trans);
            }
            else
            if (Player.instance.state == Player.State.Fly)
            {
                if (!isFlyFront()) Megfordul();

                Vector3 trans = Vector3.left * walkSpeed * 3f * Time.deltaTime;
                if (!isFlyLeft()) trans.x *= -1f;

                gameObject.transform.Translate(trans);
            }

            ShootTimer();
        } else SetState(State.Tetlen);
    }

    [Header("---Shotgun---")]
    public float fireTime = 4;

    float fireTimer = 0;
    float shootTimer = 0;

    public AudioSource reloadAudio;

    /// <summary>
    /// From idle (both timers zero), fireTimer is set to fireTime. When it runs out the reload
    /// sound plays and shootTimer counts 1 second. When that runs out Shoot fires and both timers
    /// are zero again, so the next call restarts the cycle. With fireTime 4 a shot lands about
    /// every 5 seconds.
    /// </summary>
    void ShootTimer()
    {
        if (fireTimer == 0 && shootTimer == 0) fireTimer = fireTime;
        else
        if (fireTimer > 0)
        {
            fireTimer -= Time.deltaTime;
            if(fireTimer <= 0)
            {
                fireTimer = 0;
                shootTimer = 1;
                reloadAudio.Play();
            }
        }
        else
        if (shootTimer > 0)
        {
            shootTimer -= Time.deltaTime;
            if (shootTimer <= 0)
            {
                shootTimer = 0;
                Shoot();
            }
        }
    }

    public AudioSource shootAudio;
    
    void Shoot()
    {
        // In Natural state the player is hit through Shooted; in Fly state the fly explodes. In
        // any other player state only the sound and animation play.
        shootAudio.Play();

        if (Player.instance.state == Player.State.Natural)
        {
            Player.instance.Shooted(this);
        } else
        if (Player.instance.state == Player.State.Fly)
        {
            NikiLegy.instance.Explode();
        }

        myAnim.SetTrigger("lo");
    }

    [Header("---Eselyek---")]
    public float seggvakarasChance = 0.1f;
    public float pislogChance = 0.1f;
    public float morogChance = 0.1f;

    void TryPislog()
    {
        // Uses the same per-second chance pattern as TryMorog.
        if (Random.value < pislogChance * Time.deltaTime)
        {
            myAnim.SetTrigger("pislog");
        }
    }

	void RiasztoKurtHandle()
    {
        // The state changes only on the frame the right mouse button (button 1) goes down while
        // the player is in Natural state and holds a weapon named "riasztokurt".
        if(Player.instance != null) { 
            if (Player.instance.state == Player.State.Natural) { 
                if (Player.instance.myWeapon != null)
                {
                    Weapon myW = Player.instance.myWeapon.GetComponent<Weapon>();
                    if(myW.wname == "riasztokurt")
                    {
                        if (Input.GetMouseButtonDown(1))
                        {
                            SetState(State.GoToPlayer);
                        }
                    }
                }
            }
        }
    }

    void GoToFly()
    {
        // Uses the absolute horizontal distance. Turning only when it exceeds 1 unit keeps the
        // enemy from flipping back and forth while it stands over the fly.
        float dis = gameObject.transform.position.x - NikiLegy.instance.transform.position.x;
        if (dis < 0) dis *= -1;


        if (!isFlyFront() && dis > 1) Megfordul();


        Vector3 trans = Vector3.left * walkSpeed * Time.deltaTime;
        if (!isFlyLeft()) trans.x *= -1f;

        gameObject.transform.Translate(trans);



        // When the player leaves Fly state, the enemy goes back to chasing the player.
        if (!isPlayerFly()) SetState(State.GoToPlayer);
    }

    bool isFlyFront()
    {
        // The target counts as in front when its side matches the facing; a positive localScale.x
        // counts as facing left.
        if (isFlyLeft() && isISeeLeft() || !isFlyLeft() && !isISeeLeft()) return true;
        else return false;
    }

    bool isFlyLeft()
    {
        if (NikiLegy.instance.transform.position.x < gameObject.transform.position.x) return true;
        else return false;
    }

    
    void AtPlayer()
    {
        // "leut" is triggered every frame in this state. The enemy goes back to GoToPlayer when
        // its body, not its hand, is farther than eleresDist from the player.
        myAnim.SetTrigger("leut");

        if (!isPlayerFront()) Megfordul();

        float dist = Vector3.Distance(Player.instance.transform.position, gameObject.transform.position);
        if (dist > eleresDist) SetState(State.GoToPlayer);
    }
    
    public float eleresDist = 3f;
    
    void TryHitFly()
    {
        if (Player.instance.state == Player.State.Fly)
        {
            if (NikiLegy.instance != null)
            {
                // Distance is measured from handObj, and a fly within reach only starts the strike
                // animation.
                float distToFly = Vector3.Distance(handObj.transform.position, NikiLegy.instance.transform.position);
                if(distToFly < eleresDist)
                {
                    myAnim.SetTrigger("leut");
                }
            }
        }
    }

    
    void GoToPlayer()
    {
        if (!isPlayerFront()) Megfordul();

        Vector3 trans = Vector3.left * walkSpeed * Time.deltaTime;
        if (!isPlayerLeft()) trans.x *= -1f;

        gameObject.transform.Translate(trans);



        // isAtPlayer can already switch to GoToFly, and the check below sets GoToFly again, so a
        // flying player wins over AtPlayer in the same frame.
        if (isAtPlayer())
        {
            SetState(State.AtPlayer);
        }

        if (isPlayerFly())
        {
            SetState(State.GoToFly);
        }
    }

    bool isPlayerFly()
    {
        if (Player.instance.state == Player.State.Fly) return true;
        else return false;
    }

    bool isAtPlayer()
    {
        // Reach is measured from handObj to the player.
        float dist = Vector3.Distance(Player.instance.transform.position, handObj.transform.position);

        if (isPlayerFly()) SetState(State.GoToFly);

        if (dist < eleresDist) return true;
        else return false;
    }
    
    void TrySeggvakaras()
    {
        if (Random.value < seggvakarasChance * Time.deltaTime)
        {
            myAnim.SetTrigger("seggvakaras");
        }
    }

    void TrySeePlayer()
    {
        if (isSeePlayer())
        {
            SetState(State.GoToPlayer);
        }
    }  

    
    [Header("---Tavolsagok---")]
    public float hatraLatDist = 5f;
    public float eloreLatDist = 15f;
    
    /// <summary>
    /// Base chance 1 per second, adjusted by hiding (-1), running (+1), light (+0.5) and airborne
    /// (+1); scaled by one minus distance over range. Within 5 units in front and not hiding he
    /// spots the hero at once.
    /// </summary>
    bool isSeePlayer()
    {
        if(Player.instance.health < 1) return false;

        if (isPlayerFly()) return false; //ha repül a niki, akkor nem a playert szerencsétlent azt nézi
        


        // Example: running with the lamp on while airborne gives 1 + 1 + 0.5 + 1 = 3.5 before
        // distance scaling.
        float chance = 1f;
        
        if (Player.instance.hideing) chance--;
        if (Player.instance.running) chance++;
        if (Player.instance.lightOn) chance+=0.5f;
        if (!Player.instance.grounded) chance++;

        float dist = Vector3.Distance(gameObject.transform.position, Player.instance.transform.position);
        // Within 1 unit the chance is not scaled down by distance.
        if(dist > 1f) { 
            if (isPlayerFront())
            {
                // Example: hero 6 units ahead with base chance 1 gives 1 * (1 - 6/15) = 0.6 per
                // second.
                if(dist < eloreLatDist) chance *= 1 - dist / eloreLatDist;
                else chance *= 0;
            }
            else
            {
                // The rear range falls the same way to nothing at hatraLatDist.
                if (dist < hatraLatDist) chance *= 1 - dist / hatraLatDist;
                else chance *= 0;
            }
        }

        if (isPlayerFront() && !Player.instance.hideing)
        {
            if (dist < 5) return true;
        }


        // The chance is per second, so 0.6 at 60 fps gives 0.01 per frame.
        if (Random.value < chance * Time.deltaTime) { 
            return true;
        }

        return false;
    }


    /// <summary>
    /// Against the Player this deals 5 damage with DieOf.Hit and pushes the ragdoll's main body
    /// down with an impulse of 1000. Against a "fakePlayer" that has a NikiLegy component, it
    /// explodes that component. In both cases the enemy goes back to Tetlen.
    /// </summary>
    public void AttackObj(Collider2D collider)
    {
        if(collider.tag == "Player")
        {
            Player.instance.AddDamage(5, Player.DieOf.Hit);

            RagDoll.instance.mainBody.GetComponent<Rigidbody2D>().AddForce(new Vector2(0,-1000f), ForceMode2D.Impulse);

            
            SetState(State.Tetlen);
        } else
        if(collider.tag == "fakePlayer")
        {
            NikiLegy nh = collider.GetComponent<NikiLegy>();
            if(nh!=null)
            {
                nh.Explode();

                SetState(State.Tetlen);
            }
        }
    }

    void WaitPlayerAtAsas()
    {
        float dist = Vector3.Distance(gameObject.transform.position, Player.instance.transform.position);
        if (dist < hatraLatDist) {
            // This runs only in As, and the state changes right away, so the "KillPlayer" special
            // save is recorded once per switch.
            SetState(State.KillPlayer);

            //save it
            TheGame.curSave.AddSpecialSave("KillPlayer", "true");
        }
    }

    #region ispeople

    bool isPlayerFront()
    {
        if (isPlayerLeft() && isISeeLeft() || !isPlayerLeft() && !isISeeLeft()) return true;
        else return false;
    }
    bool isISeeLeft()
    {
        // A positive x scale counts as facing left, so flipping the sign in Megfordul turns the
        // enemy around.
        if (gameObject.transform.localScale.x > 0) return true;
        else return false;
    }
    bool isPlayerLeft()
    {
        if (Player.instance.transform.position.x < gameObject.transform.position.x) return true;
        else return false;
    }
    #endregion

    void Step()
    {
        // Each step shakes the camera and plays the step sound.
        CamControll.instance.CameraShake(0.1f, 0.3f);

        stepSource.Play();
    }

    void Megfordul()
    {
        Vector3 scale = gameObject.transform.localScale;
        scale.x *= -1f;

        gameObject.transform.localScale = scale;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player") {
            // On first contact the player's collider and this collider are set to ignore each
            // other, so the enemy passes through the player instead of pushing.
            Physics2D.IgnoreCollision(collision.collider, gameObject.GetComponent<Collider2D>());
        }

    }
}
