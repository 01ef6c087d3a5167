/*
 * Runs a per-frame state machine that, from the player's distance and side, moves between idle,
 * watching, growling, chasing, jumping, being at food, walking home, knock-back and fleeing. Start
 * records the home position, state and facing. Update reads the player each frame and calls
 * SetState, which sets the Animator's "state" integer and runs entry sounds or turns. Trigger
 * contacts with the player or weapons change state from outside this loop. One AudioSource is
 * shared by the growl, barks and whine, so starting one clip replaces another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kutya : MonoBehaviour
{
    Animator myAnim;
    public State state;

    /// <summary>
    /// Set when this object's trigger touches the player. Eszik uses it to attach the player's
    /// ragdoll head, then clears it.
    /// </summary>
    bool killerOfPlayer;
    public GameObject foodObj;
    public Transform ragDollSlot;

    /// <summary>
    /// Home values taken in Start: the state to resume once the player leaves, the position that
    /// distances are measured from, and the facing to restore. GoEat overwrites startState.
    /// </summary>
    State startState;
    Vector3 startPos;
    float distanceFromStart;
    bool startSeeLeft = true;
    /// <summary>
    /// Handle to the running FallBackEnum, kept so that a new knock-back can stop the old wait.
    /// </summary>
    Coroutine fallBackEnum;

    public bool agressive = true;

    public float runSpeed = 8;
    public float walkSpeed = 4;
    public float fallBackTime = 6;
    public float foodTav = 3;

    public bool onChain = false;

    [Header("---Audio---")]
    public AudioSource myAudio;
    public AudioClip morogasClip;
    /// <summary>
    /// Tracks whether the growl loop is on, so that Fulel stops it only when it is running.
    /// </summary>
    bool isMorog = false;
    public AudioClip ugatAClip;
    public AudioClip ugatBClip;
    public AudioClip nyuszitClip;
    public AudioSource pajzsHitSource;

    public GameObject verParticles;

    [Header("---Tavolsagok---")]
    public float felnezTav = 15;
    public float backTav = 5;
    public float jumpTav = 3;
    public float minTav = 5;
    public float maxTav = 40;
    public float kurtDist = 20;
    public float escapeDist = 40;

    /// <summary>
    /// Roughly barks per second while TryUgat runs: 0.5 with a 0.02 s frame gives a per-frame
    /// chance of 0.01.
    /// </summary>
    public float ugatChance = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        myAnim = gameObject.GetComponent<Animator>();
        if(myAnim == null)
        {
            Debug.Log("<color=red>Nincs animátor a kutyán.</color>");
        }
        startState = state;
        startPos = gameObject.transform.position;
        startSeeLeft = isIFaceLeft();
        // Entered after the home values are taken: Felnez reads startSeeLeft, and GoEat records
        // its own home state.
        SetState(state);

        // The run animation speed scales with runSpeed relative to 8 and with the absolute x
        // scale. For example, runSpeed 8 and scale -2 give futSzorzo 2.
        float boy = gameObject.transform.localScale.x;
        if(boy < 0)
        {
            boy = boy * -1f;
        }
        myAnim.SetFloat("futSzorzo", (runSpeed/8f)*boy);
    }

    void WatchKurt()
    {
        // Checked every frame before the state switch, so this overrides any state, including
        // FallBack and Eszik. Escape is not entered again, so the whine starts only once.
        if(Player.instance.kurt && PlayerDistance() < kurtDist && state != State.Escape)
        {
            SetState(State.Escape);
        }
    }

    void Morog(bool on)
    {
        myAnim.SetBool("morog", on);
        isMorog = on;
        if (on)
        {
            myAudio.clip = morogasClip;
            // The loop starts at a random point in the clip rather than at its beginning.
            myAudio.time = morogasClip.length * Random.value;
            myAudio.loop = true;
            myAudio.Play();
        }
        else
        {
            // Stopping also clears loop, so later one-shot clips on this shared source do not
            // repeat.
            myAudio.Pause();
            myAudio.Stop();
            myAudio.loop = false;
        }
    }

    /// <summary>
    /// Switches to food mode for good: the home state becomes GoEat, aggression is dropped, and it
    /// turns to face foodObj. It then eats at once if within foodTav, or walks toward the food.
    /// SetState(GoEat) calls this, so state never stays GoEat.
    /// </summary>
    public void GoEat()
    {
        startState = State.GoEat;

        agressive = false;
        if (!isFoodFront())
        {
            Megfordul();
        }

        if (isAtFood())
        {
            SetState(State.Eszik);
        }
        else
        {
            SetState(State.GoToFood);
        }
    }

    /// <summary>
    /// True when the food and the facing are on the same side. Food at exactly the same x counts as
    /// being to the right.
    /// </summary>
    bool isFoodFront()
    {
        if ((isFoodLeft() && isIFaceLeft()) || (!isFoodLeft() && !isIFaceLeft()))
        {
            return true;
        }
        return false;
    }

    bool isFoodLeft()
    {
        if (foodObj.transform.position.x < gameObject.transform.position.x)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// After the first contact with another Kutya, a blocker or an untagged collider, later
    /// collisions with that collider are ignored. The first contact itself still happens.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.GetComponent<Kutya>() != null || collision.collider.tag == "blocker" || collision.collider.tag == "Untagged")
        {
            Physics2D.IgnoreCollision(gameObject.GetComponent<Collider2D>(), collision.collider);
        }
    }

    void Nyuszit()
    {
        myAudio.clip = nyuszitClip;
        myAudio.time = 0;
        myAudio.Play();
    }

    /// <summary>
    /// Entry actions run on every call, even for the current state. Entering Fulel again restarts
    /// the growl at a new offset, and entering Fut barks again. That is why ifPlayerDie checks the
    /// state first.
    /// </summary>
    void SetState(State toState)
    {
        state = toState;
        switch (toState)
        {
            case (State.Fekszik):{
                    myAnim.SetInteger("state", 2);
                }
                break;
            case (State.Fulel):
                {
                    myAnim.SetInteger("state", 4);
                    Morog(true);
                }
                break;
            case (State.Felnez):
                {
                    myAnim.SetInteger("state", 3);
                    // Restores the facing recorded in Start.
                    if ((startSeeLeft && !isIFaceLeft()) || (!startSeeLeft && isIFaceLeft()))
                    {
                        Megfordul();
                    }
                }
                break;
            case (State.Fut):
                {
                    myAnim.SetInteger("state", 5);
                    Ugat();
                }
                break;
            case (State.Ugrik):
                {
                    myAnim.SetInteger("state", 6);
                }
                break;
            case (State.Eszik):
                {
                    myAnim.SetInteger("state", 1);

                    //nehezés fordítás
                    if (startState == State.GoEat && !isFoodFront())
                    {
                        Megfordul();
                    }
                }
                break;
            case (State.Setal):
                {
                    myAnim.SetInteger("state", 7);
                }
                break;
            // Uses the same animator value as Setal.
            case (State.GoToFood):
                {
                    myAnim.SetInteger("state", 7);
                }
                break;
            case (State.GoEat):
                {
                    // GoEat replaces state with Eszik or GoToFood.
                    GoEat();
                }
                break;
            case (State.FallBack):
                {
                    myAnim.SetInteger("state", 8);
                    // A new knock-back restarts the wait; the coroutine only acts if the dog is
                    // still knocked back when it ends.
                    if (fallBackEnum != null)
                    {
                        StopCoroutine(fallBackEnum);
                    }
                    fallBackEnum = StartCoroutine(FallBackEnum());
                }
                break;
            case (State.Escape):
                {
                    // Shares animator value 5 with Fut; only the whine tells them apart.
                    myAnim.SetInteger("state", 5);

                    Nyuszit();
                }
                break;
            // Serul and Follow have no case and end up here.
            default:
                {
                    Debug.Log("<color=orange>Invaild Kutya State: " + toState.ToString() + "</color>");
                }
                break;
        }
    }

    /// <summary>
    /// True when home lies to the left of the current position.
    /// </summary>
    bool isStartLeft()
    {
        if(startPos.x < gameObject.transform.position.x)
        {
            return true;
        }
        return false;
    }

    public IEnumerator FallBackEnum()
    {
        // With fallBackTime 6, the wait is 9 seconds.
        yield return new WaitForSeconds(3+ fallBackTime);

        if (state == State.FallBack)
        {
            SetState(State.Fulel);
        }
    }

    /// <summary>
    /// Moves to Fulel once the player is dead; Fulel's health branch then keeps it idle. The state
    /// check avoids re-entering Fulel, which would restart the growl every frame.
    /// </summary>
    void ifPlayerDie()
    {
        if(Player.instance.health < 1)
        {
            if(state != State.Fulel)
            {
                SetState(State.Fulel);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Measured before the switch, so Setal and Fut compare against the position from before
        // this frame's movement.
        distanceFromStart = Vector3.Distance(gameObject.transform.position, startPos);
        WatchKurt();

        switch (state)
        {
            // Wakes to Felnez when the player is within felnezTav in front or within backTav
            // behind.
            case (State.Fekszik):
                {
                    if (isPlayerFront())
                    {
                        if (PlayerDistance() < felnezTav)
                        {
                            SetState(State.Felnez);
                        }
                    }
                    else
                    {
                        if (PlayerDistance() < backTav)
                        {
                            SetState(State.Felnez);
                        }
                    }
                }
            break;
            case (State.Felnez):
                {
                    // Leaving takes 3 units more than entering, so a player near the edge does not
                    // flip between the two states every frame.
                    if (isPlayerFront())
                    {
                        if(PlayerDistance() > felnezTav+3)
                        {
                            SetState(State.Fekszik);
                        }
                        else if(Random.value < (1.2f-PlayerDistance()/felnezTav)*Time.deltaTime || PlayerDistance() < minTav)
                        {
                            // The roll's chance grows as the player gets closer. With felnezTav 15
                            // and distance 6, it is 0.8 per second, about 0.013 per frame at 60
                            // fps. Inside minTav the switch is immediate.
                            SetState(State.Fulel);
                        }
                    }
                    else
                    {
                        if (PlayerDistance() > backTav + 3)
                        {
                            SetState(State.Fekszik);
                        }
                        else if (Random.value < (1.2f - PlayerDistance() / felnezTav) * Time.deltaTime)
                        {
                            // Behind it, only the random roll applies; minTav does not force the
                            // switch.
                            SetState(State.Fulel);
                        }
                    }
                }
            break;
            case (State.Fulel):
              {
                  // Player.ozTetem overrides everything: it chases at once and turns to face the
                  // player. A dead player leaves it idle in the next branch.
                  if (Player.instance.ozTetem)
                  {
                      Morog(false);
                            SetState(State.Fut);
                            if(!isPlayerFront() && PlayerDistance() > 1)
                            {
                                Megfordul();
                            }
                  }
                  else if(Player.instance.health < 1)
                  {
                  }
                  else
                  {
                      // When the player is out of range (distance is infinite unless the player is
                      // Natural or Fly), it returns home according to startState. Within 1 unit of
                      // home it resumes directly; otherwise it walks back via Setal.
                      if (PlayerDistance() > felnezTav)
                      {
                          if(startState == State.Fekszik)
                          {
                              if (Vector3.Distance(gameObject.transform.position, startPos) < 1f)
                              {
                                  SetState(State.Felnez);
                                  Morog(false);
                              }
                              else
                              {
                                  SetState(State.Setal);
                                  Morog(false);
                              }
                          }
                          else if(startState == State.Eszik)
                          {
                              if (Vector3.Distance(gameObject.transform.position, startPos) < 1f)
                              {
                                  // Restores the facing recorded in Start before resuming.
                                  if ((startSeeLeft && !isIFaceLeft()) || (!startSeeLeft && isIFaceLeft()))
                                  {
                                      Megfordul();
                                  }
                                  SetState(State.Eszik);
                                  Morog(false);
                              }
                              else
                              {
                                  SetState(State.Setal);
                                  Morog(false);
                              }
                          }
                          else if(startState == State.GoEat)
                          {
                              // A GoEat home goes straight back to Eszik from wherever it is, with
                              // no walk back.
                              SetState(State.Eszik);
                              Morog(false);
                          }
                      }
                      else if (isPlayerFront())
                      {
                          // Same roll as in Felnez but without the 0.2 margin: felnezTav 15 and
                          // distance 6 give 0.6 per second.
                          if ((Random.value < (1f - PlayerDistance() / felnezTav) * Time.deltaTime || PlayerDistance() < minTav))
                          {
                              // A flying player is only barked at. A chase also needs agressive
                              // and being within maxTav of home.
                              if(Player.instance.state == Player.State.Fly)
                              {
                                  TryUgat();
                              }
                              else if (agressive && distanceFromStart < maxTav)
                              {
                                  Morog(false);
                                  SetState(State.Fut);
                              }
                          }
                          // Checked after the roll in the same frame, so it can override a Fut
                          // that was just set. The jump also needs the player on foot and within
                          // maxTav+3 of home.
                          if (PlayerDistance() < jumpTav && Vector3.Distance(startPos, Player.instance.transform.position)  < maxTav+3 && agressive && Player.instance.state == Player.State.Natural)
                          {
                              SetState(State.Ugrik);
                              Morog(false);
                          }
                          else
                          {
                              // Otherwise the first such frame stops the growl, and random barking
                              // takes over.
                              if (isMorog)
                              {
                                  Morog(false);
                              }
                              TryUgat();
                          }
                      }
                      else
                      {
                                // A player within 1 unit does not trigger a turn, so nearly equal
                                // x positions do not flip the facing every frame.
                                if(PlayerDistance() > 1)
                                {
                                    Megfordul();
                                }
                      }
                  }
              }
           break;
            case (State.Fut):
              {
                    TryUgat();
                    // The chase ends when the player is beyond felnezTav+3, is flying, or when
                    // this object is over maxTav from home, unless ozTetem keeps it going.
                    if ((PlayerDistance() > felnezTav+3 || Player.instance.state == Player.State.Fly || distanceFromStart > maxTav) && !Player.instance.ozTetem)
                    {
                        SetState(State.Fulel);
                    }
                    else if(PlayerDistance() < jumpTav && Vector3.Distance(startPos, Player.instance.transform.position) < maxTav)
                    {
                        // Here the jump needs the player within maxTav of home, tighter than
                        // Fulel's maxTav+3.
                        SetState(State.Ugrik);
                    }
                    else
                    {
                        // Local-space Translate follows rotation but not scale, so the step points
                        // along x toward the player whichever way the sprite is flipped.
                        Vector3 Kilogom = Vector3.left;
                        if (!isPlayerLeft())
                        {
                            Kilogom.x *= -1;
                        }
                        gameObject.transform.Translate(Kilogom * runSpeed * Time.deltaTime);
                    }
                    // Runs after the movement, so a player who died this frame sends it to Fulel.
                    ifPlayerDie();
              }
            break;
            case (State.Ugrik):
              {
                    // There is no distance exit here. It keeps moving toward the player until the
                    // player trigger sends it to Eszik or the player dies.
                    TryUgat();
                    Vector3 Kilogom = Vector3.left;
                    if (!isPlayerLeft())
                    {
                        Kilogom.x *= -1;
                    }
                    gameObject.transform.Translate(Kilogom * runSpeed * Time.deltaTime);
                    ifPlayerDie();
              }
            break;
            case (State.Eszik):
              {
                    // On a kill, the torso becomes physics driven while the head is made kinematic
                    // and re-parented to ragDollSlot at a fixed offset and a 33 degree tilt.
                    // Clearing killerOfPlayer stops this from repeating. If RagDoll.instance is
                    // missing, the flag stays set and it retries each frame.
                    if(Player.instance.health < 1 && killerOfPlayer)
                    {
                        if (RagDoll.instance != null)
                        {
                            RagDoll.instance.transform.Find("Niki_Torzo").GetComponent<Rigidbody2D>().isKinematic = false;
                            Transform head = RagDoll.instance.transform.Find("Niki_head");
                            head.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
                            head.SetParent(ragDollSlot, true);
                            head.localPosition = new Vector3(-0.5f, -0.25f, 0);
                            head.localEulerAngles = new Vector3(0, 0, 33);
                            killerOfPlayer = false;
                        }
                    }
                    else if(Player.instance.health > 0)
                    {
                            // Random wake to Fulel with the same odds as Felnez; minTav forces it
                            // only when the player is in front.
                            if (isPlayerFront())
                            {
                                if ((Random.value < (1.2f - PlayerDistance() / felnezTav) * Time.deltaTime || PlayerDistance() < minTav))
                                {
                                    SetState(State.Fulel);
                                }
                            }
                            else
                            {
                                if ((Random.value < (1.2f - PlayerDistance() / felnezTav) * Time.deltaTime))
                                {
                                    SetState(State.Fulel);
                                }
                            }
                    }
              }
            break;
            case (State.Setal):
                {
                    // Turns to face home on every frame of the walk.
                    if ((isStartLeft() && !isIFaceLeft()) || (!isStartLeft() && isIFaceLeft()))
                    {
                        Megfordul();
                    }

                    // A player within felnezTav starts a chase directly; agressive is not checked
                    // here.
                    if (PlayerDistance() < felnezTav)
                    {
                        SetState(State.Fut);
                    }
                    else
                    {
                        Vector3 Street = Vector3.left;
                        if (!isStartLeft())
                        {
                            Street.x *= -1;
                        }
                        Street *= walkSpeed*Time.deltaTime;
                        // A world-space step of walkSpeed per second toward home.
                        gameObject.transform.Translate(Street, Space.World);

                        // Arrival uses the distance from before this step. A Fekszik home goes to
                        // Felnez; any other home state goes to Eszik with the start facing
                        // restored.
                        if (distanceFromStart < 1f)
                        {
                            if (startState == State.Fekszik)
                            {
                                SetState(State.Felnez);
                            }
                            else
                            {
                                if ((startSeeLeft && !isIFaceLeft()) || (!startSeeLeft && isIFaceLeft()))
                                {
                                    Megfordul();
                                }
                                SetState(State.Eszik);
                            }
                        }
                    }
                }
            break;
            case (State.GoToFood):
                {
                    GoToFood();
                }
                break;
            case (State.Escape):
                {
                    Escape();
                }
                break;
        }
    }

    void Escape()
    {
        // Flees while the player is within escapeDist. A chained dog also stops once it is maxTav
        // from its start, and waits there while the horn still sounds within kurtDist.
        if(PlayerDistance() < escapeDist && (!onChain || !(Vector3.Distance(gameObject.transform.position, startPos) >= maxTav)))
        {
            // Moves away from the player in world space, then turns so that it also faces away.
            Vector3 Street = Vector3.left * runSpeed * Time.deltaTime;

            if (isPlayerLeft())
            {
                Street.x *= -1;
            }
            gameObject.transform.Translate(Street, Space.World);

            if(isPlayerFront())
            {
                Megfordul();
            }
        }
        else if (!Player.instance.kurt || PlayerDistance() >= kurtDist)
        {
            SetState(State.Fulel);
        }
    }

    /// <summary>
    /// Walks in the facing direction, relying on GoEat having already turned it toward foodObj. It
    /// stops once isAtFood finds it within foodTav.
    /// </summary>
    void GoToFood()
    {
        if (isAtFood())
        {
            SetState(State.Eszik);
        }
        else
        {
            Vector3 Street = Vector3.left * walkSpeed * Time.deltaTime;

            if (!isIFaceLeft())
            {
                Street.x *= -1;
            }
            gameObject.transform.Translate(Street, Space.World);
        }
    }

    bool isAtFood()
    {
        float dist = Vector3.Distance(gameObject.transform.position, foodObj.transform.position);
        if(dist < foodTav)
        {
            return true;
        }
        return false;
    }

    void TryMegfordul(float chance)
    {
        if(Random.value < (chance * Time.deltaTime))
        {
            Megfordul();
        }
    }

    /// <summary>
    /// A bark clip that is still playing blocks a new bark; other clips, such as the growl, do not.
    /// Otherwise it barks about ugatChance times per second.
    /// </summary>
    void TryUgat()
    {
        if ((myAudio.isPlaying && myAudio.clip == ugatAClip) || (myAudio.isPlaying && myAudio.clip == ugatBClip))
        {

        }
        else
        {
            if (Random.value < (ugatChance * Time.deltaTime))
            {
                Ugat();
            }
        }
    }

    void Ugat()
    {
        // Even odds between the two barks; each sets its own animator trigger and restarts its
        // clip from 0.
        if (Random.value < 0.5f)
        {
            myAnim.SetTrigger("ugatA");
            myAudio.clip = ugatAClip;
            myAudio.time = 0;
            myAudio.Play();
        }
        else
        {
            myAnim.SetTrigger("ugatB");
            myAudio.clip = ugatBClip;
            myAudio.time = 0;
            myAudio.Play();
        }
    }

    /// <summary>
    /// Measures to the player on foot, or to NikiLegy.instance when flying. In any other case, or
    /// with no NikiLegy, it returns infinity, which the range checks treat as out of range.
    /// </summary>
    float PlayerDistance()
    {
        if(Player.instance.state == Player.State.Natural)
        {
            return Vector3.Distance(gameObject.transform.position, Player.instance.transform.position);
        }
        else if (Player.instance.state == Player.State.Fly)
        {
            if(NikiLegy.instance == null)
            {
                return Mathf.Infinity;
            }
            else
            {
                return Vector3.Distance(gameObject.transform.position, NikiLegy.instance.transform.position);
            }
        }
        else
        {
            return Mathf.Infinity;
        }
    }

    /// <summary>
    /// Facing is the sign of scale.x, and positive means facing left (see isIFaceLeft).
    /// </summary>
    void Megfordul()
    {
        Vector3 aktScale = gameObject.transform.localScale;
        aktScale.x *= -1;
        gameObject.transform.localScale = aktScale;
    }

    bool isPlayerFront()
    {
        if((isPlayerLeft() && isIFaceLeft()) || (!isPlayerLeft() && !isIFaceLeft()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses NikiLegy when the player is flying. In any other state, or without a NikiLegy, it
    /// reports left.
    /// </summary>
    bool isPlayerLeft()
    {
        if(Player.instance.state == Player.State.Natural)
        {
            if (Player.instance.transform.position.x < gameObject.transform.position.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (Player.instance.state == Player.State.Fly)
        {
            if (NikiLegy.instance == null)
            {
                return true;
            }
            else if (NikiLegy.instance.transform.position.x < gameObject.transform.position.x)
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
            return true;
        }
    }

    bool isIFaceLeft()
    {
        if(gameObject.transform.localScale.x > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Player contact outside FallBack deals 5 damage, marks this object as the killer and switches
    /// to Eszik. Turning off its own collider and making the body kinematic stops further contacts
    /// and physics pushes.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player" && state != State.FallBack)
        {
            killerOfPlayer = true;
            Player.instance.AddDamage(5);
            SetState(State.Eszik);

            Collider2D collsOfMine = gameObject.GetComponent<Collider2D>();
            if (collsOfMine != null)
            {
                collsOfMine.enabled = false;
                gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
        
        // Weapons act by wname: pajzs knocks it back, and matchete draws blood only while attack
        // is set.
        if(collider.tag == "fegyver")
        {
            Weapon weapon = collider.GetComponent<Weapon>();
            if (weapon.wname == "pajzs")
            {
                Shield();
            }
            else if (weapon.wname == "matchete")
            {
                if(weapon.attack)
                {
                    weapon.AddBlood(Color.red);
                    // Switching off and on re-activates the particle object on each hit.
                    verParticles.SetActive(false);
                    verParticles.SetActive(true);
                    Nyuszit();
                }
            }
        }
    }

    /// <summary>
    /// Same matchete reaction as OnTriggerEnter2D, without the player or pajzs handling.
    /// </summary>
    private void NonAttackTriggerEnter(Collider2D collider)
    {
        if (collider.tag == "fegyver")
        {
            if (collider.gameObject.GetComponent<Weapon>().wname == "matchete")
            {
                if (collider.gameObject.GetComponent<Weapon>().attack)
                {
                    collider.gameObject.GetComponent<Weapon>().AddBlood(Color.red);

                    verParticles.SetActive(false);
                    verParticles.SetActive(true);
                    Nyuszit();
                }
            }
        }
    }

    /// <summary>
    /// Knock-back from a pajzs: FallBack starts its timer, then the whine, a camera shake and the
    /// shield hit sound play.
    /// </summary>
    void Shield()
    {
        SetState(State.FallBack);

        myAudio.clip = nyuszitClip;
        myAudio.time = 0;
        myAudio.Play();

        CamControll.instance.CameraShake(0.1f, 0.5f, 0, false);
        pajzsHitSource.Play();
    }

    /// <summary>
    /// These numeric values are not what the Animator receives; SetState maps each state to its own
    /// animator integer.
    /// </summary>
    public enum State
    {
        Eszik = 0,
        Fekszik = 1,
        Felnez = 2,
        Fulel = 3,
        Fut = 4,
        Setal = 5,
        Ugrik = 6,
        Serul = 7,
        GoEat = 8,
        GoToFood = 9,
        FallBack = 10,
        Escape = 11,
        Follow = 12
    }
}
