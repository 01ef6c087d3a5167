/*
 * Runs a 2D monster as a state machine: Update calls per-frame routines for the current
 * MumusState, and SetState stores each new state and starts its animator value, sounds, particles
 * and coroutines. Random per-second rolls move it between patrol and pausing, and TrySeePlayer
 * turns distance, facing and the player's status into a chance to chase and then attack. While
 * hidden, PlayingWithDoors shakes tagged closets and may bring the monster out beside one with a
 * fade-in. Calls to Megvilagitva drain health while it is lit; at zero it flees to a closet, fades
 * out and is destroyed. Facing lives only in the sign of localScale.x.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Mumus : MonoBehaviour
{
    public Transform rightHand;
    GameObject barrier;

    /// <summary>
    /// When false, TrySeePlayer is never called from IDLE, SEARCH or Szetnez, so a chase can only
    /// start from a Player trigger contact while eating.
    /// </summary>
    public bool agressive = true;

    [Header("Settings:")]
    public MumusState state;

    [Header("System:")]
    public Animator animator;
    public Transform head;

    [Header("Audio:")]
    public AudioSource aSource;
    public AudioClip szekreny;
    /// <summary>
    /// Growl clips picked at random by TryMorgas.
    /// </summary>
    public AudioClip[] morgas;
    public AudioClip eszreveszHang;
    /// <summary>
    /// Enabled when the monster starts to appear and disabled when it starts to fade out.
    /// </summary>
    public GameObject szivveresSoundZone;

    /// <summary>
    /// Objects tagged mumusSzekreny, collected once in Start; PlayingWithDoors shakes them and can
    /// place the monster beside one.
    /// </summary>
    GameObject[] doors;

    public GameObject[] meatChunkPrefs;

    /// <summary>
    /// Played on entering Eszik and stopped when eating ends through SzetnezTry or a player
    /// contact.
    /// </summary>
    public ParticleSystem bloodOnFood;
    /// <summary>
    /// Optional chewing sound; every use is guarded by a null check.
    /// </summary>
    public AudioSource csamcsogHang;

    [Header("Waypoints")]
    public GameObject[] waypoints;
    Vector3 leavePoint;
    /// <summary>
    /// Index of the waypoint Search is heading for; GoToPlayer resets it to the nearest waypoint
    /// when sight of the player is lost.
    /// </summary>
    int wayPointIndex;
    /// <summary>
    /// Handle of the running SzetnezEnum, kept so TrySeePlayer and Megvilagitva can end the
    /// look-around early.
    /// </summary>
    Coroutine szetnezEnum;
    /// <summary>
    /// Handle of the current IDLE timeout from ReStartCounter, replaced on every IDLE entry.
    /// </summary>
    Coroutine reStartEnum;

    /// <summary>
    /// Plays while the monster is lit and stops when it recovers or reaches its closet.
    /// </summary>
    public ParticleSystem darkSmoke;

    #region List
    /// <summary>
    /// Filled in Start with every SpriteRenderer in this object's hierarchy; the fade coroutines
    /// change their alpha together.
    /// </summary>
    List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
    /// <summary>
    /// Filled in Start; played when the monster appears and paused when it hides.
    /// </summary>
    List<ParticleSystem> particleSystems = new List<ParticleSystem>();
    #endregion

    [Range(0f, 10f)]
    public float speed = 4;
    /// <summary>
    /// Downward speed while sinking toward the ground in a waypoint-less patrol.
    /// </summary>
    public float ySpeed = 4;
    /// <summary>
    /// Length of the downward ground ray in a waypoint-less patrol.
    /// </summary>
    public float floathingDistance = 20;

    [Range(0f, 100f)]
    public float attackSpeed = 8;
    public float yAttackSpeed = 8;
    [Range(0f, 100f)]
    public float playerAttackDistance = 4;

    [Header("Eszik:")]
    public float dropMeatChance = 0.2f;

    [Space(20)]
    [Range(0f, 1f)]
    public float stopChange = 0.2f;
    [Range(1f, 120f)]
    public float maxStopTime = 4;

    [Space(20)]
    [Range(0f, 1f)]
    public float turnChance = 0.25f;
    /// <summary>
    /// With waypoints, true walks back and forth along them; false loops from the last back to the
    /// first.
    /// </summary>
    public bool pingPong = true;
    /// <summary>
    /// Current walking direction along the waypoint list in ping-pong mode.
    /// </summary>
    bool incrase = true;

    [Range(0f, 10f)]
    public float wallDistance = 3;

    [Range(0f, 100f)]
    public float playerDistance = 15f;
    [Range(0f, 50f)]
    public float playerBackDistance = 5f;

    [Space(20)]
    [Range(0f, 30f)]
    public float toHideTime = 10f;
    [Range(0f, 30f)]
    public float toUnhideTime = 10f;

    [Header("Casting")]
    [Range(0f, 1f)]
    public float chanceToDoorShake = 0.1f;
    [Range(0f, 100f)]
    public float maxShakeTime = 4;
    [Range(0f, 100f)]
    public float minShakeTime = 4;
    [Range(0f, 1f)]
    public float chanceToCast = 0.3f;
    [Range(0f, 1f)]
    public float chanceToLeave = 0.3f;

    [Header("Health")]
    public float health = 5f;
    public float maxHealth = 5f;

    [Range(0f, 1f)]
    public float morgasChance = 0.25f;
    /// <summary>
    /// Real time of the latest Megvilagitva call; starts at negative infinity so no hit is recorded
    /// before the first call.
    /// </summary>
    float lastTimeMegvilagitva = float.NegativeInfinity;

    /// <summary>
    /// SetState maps these to the animator's state integer: 1 for SEARCH, 2 for goToPLAYER and
    /// Szokik, 3 for attackPLAYER, 4 for attackBARRIER, 5 for Eszik and 0 for all the others.
    /// </summary>
    public enum MumusState
    {
        IDLE,
        SEARCH,
        beVISIBLE,
        beINVISIBLE,
        HIDEING,
        goToPLAYER,
        attackPLAYER,
        attackBARRIER,
        Eszik,
        Szetnez,
        Megvilagitva,
        Szokik,
    }

    /// <summary>
    /// Closet position the fleeing monster heads for; Vector3.zero means not chosen yet, so a
    /// closet exactly at the world origin is looked up again each frame.
    /// </summary>
    Vector3 szokikTarget = Vector3.zero;


    // Use this for initialization
    void Start()
    {
        // Collected once, so renderers or particle systems added to the hierarchy later are not
        // faded, played or paused.
        spriteRenderers = GetAllSprites(gameObject);
        particleSystems = GetAllParticleSystem(gameObject);

        doors = GameObject.FindGameObjectsWithTag("mumusSzekreny");
        // Runs the entry effects for the inspector state, such as starting the IDLE timeout.
        SetState(state);
    }

    // Update is called once per frame
    void Update()
    {
        // beVISIBLE and beINVISIBLE are advanced by the fade coroutines; attackPLAYER and
        // attackBARRIER get no per-frame work here.
        switch (state)
        {
            // IDLE may resume the patrol early or turn around at random, and watches for the
            // player when aggressive.
            case MumusState.IDLE:
                ReStartRoll();
                TurnRoll();

                if (agressive)
                {
                    TrySeePlayer();
                }

                TryMorgas();
                Heal();
                break;
            case MumusState.SEARCH:
                Search();
                SearchWall();
                StopRoll();

                TryMorgas();
                Heal();
                break;
            case MumusState.HIDEING:
                Heal();
                break;
            case MumusState.goToPLAYER:
                GoToPlayer();
                TryMorgas();
                break;
            // While eating the monster may drop meat and, at about 0.1 per second, stop to look
            // around.
            case MumusState.Eszik:
                DropMeatTry();
                SzetnezTry();
                Heal();
                break;
            // No movement or healing here; SzetnezEnum sets the facing and the return to Eszik.
            case MumusState.Szetnez:
                if (agressive)
                {
                    TrySeePlayer();
                }
                TryMorgas();
                break;
            case MumusState.Megvilagitva:
                // Every light hit refreshes lastTimeMegvilagitva, so the monster stays lit until
                // more than one real-time second passes without a hit; realtimeSinceStartup is not
                // affected by Time.timeScale.
                if (Time.realtimeSinceStartup - lastTimeMegvilagitva > 1)
                {
                    SetState(MumusState.IDLE);
                    darkSmoke.Stop();
                    animator.SetBool("defend", false);
                }
                break;
            case MumusState.Szokik:
                Szokik();
                break;
        }
    }


    /// <summary>
    /// Flees toward a closet at attackSpeed: the object named FoMumusSzekreny if one exists,
    /// otherwise the nearest object tagged mumusSzekreny, chosen once and cached in szokikTarget.
    /// </summary>
    void Szokik()
    {
        if (szokikTarget == Vector3.zero)
        {
            GameObject go = GameObject.Find("FoMumusSzekreny");
            if (go != null)
            {
                szokikTarget = go.transform.position;
            }
            else
            {
                GameObject[] szekrenyek;
                szekrenyek = GameObject.FindGameObjectsWithTag("mumusSzekreny");
                if (szekrenyek.Length > 0)
                {
                    // Starts from the first closet and keeps only strictly closer ones, so a tie
                    // keeps the earlier element.
                    szokikTarget = szekrenyek[0].transform.position;
                    float distance = Vector3.Distance(szokikTarget, gameObject.transform.position);
                    for (int i = 0; i < szekrenyek.Length; i++)
                    {
                        if (Vector3.Distance(gameObject.transform.position, szekrenyek[i].transform.position) < distance)
                        {
                            szokikTarget = szekrenyek[i].transform.position;
                            distance = Vector3.Distance(szokikTarget, gameObject.transform.position);
                        }
                    }
                }
                else
                {
                    // With no closet to reach, the monster recovers fully and goes back to IDLE
                    // instead of fleeing.
                    health = maxHealth;
                    SetState(MumusState.IDLE);
                    Debug.Log("Nincs menekvés a mumus számára.");
                }
            }
        }
        // Normalized, so the speed does not depend on how far the closet is; facing follows the
        // sign of x and stays as it is when x is exactly 0.
        Vector3 toDir = szokikTarget - gameObject.transform.position;
        toDir.Normalize();
        if (toDir.x < 0)
            if (!GetSeeLeft())
                SetSeeLeft(true);

        if (toDir.x > 0)
            if (GetSeeLeft())
                SetSeeLeft(false);



        gameObject.transform.Translate(toDir * attackSpeed * Time.deltaTime);
        // Within 2 units the flight ends: beINVISIBLE stops Update from calling this method, a say
        // zone is moved onto the player, and the object is destroyed 4 seconds later whatever the
        // fade has reached.
        if (Vector3.Distance(szokikTarget, gameObject.transform.position) < 2f)
        {

            SetState(MumusState.beINVISIBLE);
            darkSmoke.Stop();
            // The scene named mumus_boss uses ittVanSayZone; every other scene uses
            // elszokottSayZone.
            if (SceneManager.GetActiveScene().name != "mumus_boss")
            {
                elszokottSayZone.transform.position = Player.instance.transform.position;
                elszokottSayZone.SetActive(true);
            }
            else
            {
                ittVanSayZone.transform.position = Player.instance.transform.position;
                ittVanSayZone.SetActive(true);
            }

            Destroy(gameObject, 4f);
        }

    }
    /// <summary>
    /// Rolls once per frame against dropMeatChance per second, then picks either hand with equal
    /// odds by setting an animator trigger; DropMeat is the method that spawns the meat.
    /// </summary>
    void DropMeatTry()
    {
        if (Random.value < dropMeatChance * Time.deltaTime)
        {
            if (Random.value < 0.5f)
            {
                animator.SetTrigger("leftDrop");
            }
            else
            {
                animator.SetTrigger("rightDrop");
            }
        }
    }

    /// <summary>
    /// Adds one point per second of game time and clamps at maxHealth; from 2 of 5 it takes 3
    /// seconds to be full.
    /// </summary>
    void Heal()
    {
        if (health != maxHealth)
        {
            health += Time.deltaTime;
            if (health > maxHealth)
            {
                health = maxHealth;
            }
        }
    }

    /// <summary>
    /// Called by a weapon lighting the monster; damage is scaled by deltaTime, so a call every
    /// frame removes weapon.damage health per second.
    /// </summary>
    public void Megvilagitva(Weapon weapon)
    {
        // A fleeing monster ignores the light, so it cannot be pulled out of Szokik or take
        // further damage.
        if (state == MumusState.Szokik)
        {
            return;
        }
        if (!aSource.isPlaying)
        {
            aSource.clip = eszreveszHang;
            aSource.Play();
        }

        // Entry effects run only on the first hit of a lit period; later calls just deal damage
        // and refresh the timestamp.
        if (state != MumusState.Megvilagitva)
        {
            SetState(MumusState.Megvilagitva);
            darkSmoke.Play();
            // A look-around in progress ends here, so it cannot turn the monster or send it back to
            // eating while lit or fleeing.
            if (szetnezEnum != null)
            {
                StopCoroutine(szetnezEnum);
                szetnezEnum = null;
            }

            // A negative x difference means the player is to the left, so the monster turns to
            // face it.
            if (Player.instance.transform.position.x - gameObject.transform.position.x < 0)
            {
                if (!GetSeeLeft())
                {
                    SetSeeLeft(true);
                }
            }
            else if (GetSeeLeft())
            {
                SetSeeLeft(false);
            }
        }
        health -= weapon.damage * Time.deltaTime;
        lastTimeMegvilagitva = Time.realtimeSinceStartup;

        // Reaching zero starts the flight; later calls return at the Szokik check, so health drops
        // no further.
        if (health <= 0)
        {
            SetState(MumusState.Szokik);
        }
    }


    /// <summary>
    /// Look-around: after 3 seconds the monster turns to the other side, after 3 more it turns left
    /// if it faces right, so a full run always ends facing left before going back to eating.
    /// </summary>
    IEnumerator SzetnezEnum()
    {
        yield return new WaitForSeconds(3);
        if (this.gameObject.transform.localScale.x > 0)
        {
            SetSeeLeft(false);
        }
        else
        {
            SetSeeLeft(true);
        }
        yield return new WaitForSeconds(3);
        if (this.gameObject.transform.localScale.x < 0)
        {
            SetSeeLeft(true);
        }

        // Reaching here means the player was not spotted during the 6 seconds; TrySeePlayer stops
        // this coroutine when it switches to goToPLAYER, and Megvilagitva when the light hits.
        SetState(MumusState.Eszik);
    }

    /// <summary>
    /// Spawns a random meat prefab at one hand and throws its first part with an impulse of 10 to
    /// 30 on x and 0 to 50 on y; left == 1 uses the left hand and mirrors the x force, any other
    /// value uses the other hand path.
    /// </summary>
    public void DropMeat(int left)
    {
        // Index is round(value * Length - 1), raised to 0 if negative; with 3 prefabs, 0.9 gives
        // round(1.7) = 2 and 0.1 gives round(-0.7) = -1, then 0. The largest value, 1, gives
        // Length - 1.
        int random = Mathf.RoundToInt(Random.value * meatChunkPrefs.Length - 1);
        if (random < 0)
        {
            random = 0;
        }

        GameObject go = Instantiate(meatChunkPrefs[random]);
        Vector3 pos;
        Vector2 forceVect = new Vector2(10, Random.value * 50);
        forceVect.x += Random.value * 20;

        if (left == 1)
        {
            pos = gameObject.transform.Find("body/leftHand/leftHandUpper/leftHandLower/mumus_leftHand").position;
            forceVect.x *= -1;
        }
        else
        {
            pos = gameObject.transform.Find("body/rightHand_b/leftHandUpper/leftHandLower/mumus_leftHand").position;
        }

        go.transform.position = pos;
        // The prefab needs a Testresz whose first part carries a Rigidbody2D.
        go.GetComponent<Testresz>().parts[0].GetComponent<Rigidbody2D>().AddForce(forceVect, ForceMode2D.Impulse);
    }

    /// <summary>
    /// About 0.1 times per second while eating, stops the blood and chewing and starts the
    /// look-around.
    /// </summary>
    void SzetnezTry()
    {
        if (Random.value < 0.1f * Time.deltaTime)
        {
            bloodOnFood.Stop();
            if (csamcsogHang != null)
            {
                csamcsogHang.Pause();
            }
            SetState(MumusState.Szetnez);
        }
    }

    /// <summary>
    /// A closet contact during patrol may make the monster fade out; a player contact ends eating.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (state == MumusState.SEARCH && collider.tag == "mumusSzekreny" && Random.value < chanceToLeave)
        {
            SetState(MumusState.beINVISIBLE);
        }
        // A player contact stops the blood effect whenever one is assigned, but changes the state
        // only while eating.
        if (collider.tag == "Player")
        {
            if (bloodOnFood != null)
            {
                bloodOnFood.Stop();
                if (state == MumusState.Eszik)
                {
                    SetState(MumusState.goToPLAYER);
                    if (csamcsogHang != null)
                    {
                        csamcsogHang.Pause();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives control back to the player and loads the gameOver scene.
    /// </summary>
    void GameOver()
    {
        TheGame.playerControll = true;
        SceneManager.LoadScene("gameOver");
    }

    /// <summary>
    /// Public hook that starts the look-around from any state.
    /// </summary>
    public void MatcheteMissing()
    {
        SetState(MumusState.Szetnez);
    }

    /// <summary>
    /// Chase step: moves toward the player while the line of sight is clear, falls back to IDLE
    /// when it is blocked, and switches to attackPLAYER once close enough.
    /// </summary>
    void GoToPlayer()
    {
        // A missing Player-tagged object sets IDLE, but the method goes on and still uses
        // Player.instance when it is not null.
        if (GameObject.FindWithTag("Player") == null)
        {
            SetState(MumusState.IDLE);
        }

        // Turns only when the player is more than 1 unit to the side, a dead zone that stops the
        // monster flipping back and forth while right above the player.
        void checkSide()
        {
            float posDiff = Player.instance.transform.position.x - gameObject.transform.position.x;
            bool left;
            if (posDiff < 0)
            {
                left = true;
            }
            else
            {
                left = false;
            }

            if (left)
            {
                if (!GetSeeLeft())
                    if (posDiff < -1)
                        SetSeeLeft(true);
            }
            else
            {
                if (GetSeeLeft())
                    if (posDiff > 1)
                        SetSeeLeft(false);
            }
        }

        if (Player.instance != null)
        {
            {
                // Distances are measured from a point 1.72 units above the pivot.
                float distance = Vector3.Distance(gameObject.transform.position + new Vector3(0, 1.72f, 0), Player.instance.transform.position);


                if (distance > playerAttackDistance)
                {
                    Vector3 toDir;
                    Vector2 from = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 1.72f);
                    Vector2 to = new Vector2(Player.instance.transform.position.x, Player.instance.transform.position.y) - from;
                    to.Normalize();

                    float playerDistFromBoss = Vector2.Distance(from, new Vector2(Player.instance.transform.position.x, Player.instance.transform.position.y));

                    // Only colliders on the Rayer layer block sight, and the ray ends at the
                    // player's distance, so objects behind the player do not count.
                    RaycastHit2D hit = Physics2D.Raycast(from, to, playerDistFromBoss, LayerMask.GetMask("Rayer"));

                    if (hit.collider == null)
                    {
                        toDir = new Vector3(to.x, to.y, 0);
                        gameObject.transform.Translate(toDir * attackSpeed * Time.deltaTime);
                    }
                    else
                    {
                        Debug.Log("Not See Player");
                        SetState(MumusState.IDLE);
                        // Losing sight also points the patrol at the waypoint nearest to the
                        // current position, so Search resumes from there.
                        if (waypoints.Length > 0)
                        {
                            int temp = 0;
                            float distanceTemp = float.PositiveInfinity;
                            for (int i = 0; i < waypoints.Length; i++)
                            {
                                float distance2 = Vector3.Distance(gameObject.transform.position, waypoints[i].transform.position);
                                if (distance2 < distanceTemp)
                                {
                                    temp = i;
                                    distanceTemp = distance2;
                                }
                            }
                            wayPointIndex = temp;
                        }
                    }

                    // rayCast renderelése(köztes debug)
                    {
                        // Scene-view line: green to the player when the way is clear, red to the
                        // hit point when blocked.
                        Vector3 to2;
                        if (hit.collider == null)
                        {
                            to2 = Player.instance.transform.position;
                        }
                        else
                        {
                            to2 = new Vector3(hit.point.x, hit.point.y, 0);
                        }

                        Color color = Color.green;
                        if (hit.collider != null)
                        {
                            color = Color.red;
                        }
                        Debug.DrawLine(new Vector3(from.x, from.y, 0), to2, color);
                    }
                    checkSide();
                }
                else
                {
                    // Entering attackPLAYER also takes control away from the player in SetState.
                    SetState(MumusState.attackPLAYER);
                }
            }
        }
    }

    /// <summary>
    /// Patrol step, followed by a detection check when aggressive.
    /// </summary>
    void Search()
    {
        // Without waypoints the monster drifts in its facing direction and sinks toward ground
        // below it; only a hit tagged talaj counts as ground.
        if (waypoints.Length == 0)
        {
            if (GetSeeLeft())
            {
                gameObject.transform.Translate(-speed * Time.deltaTime, 0, 0);
            }
            else
            {
                gameObject.transform.Translate(speed * Time.deltaTime, 0, 0);
            }

            bool withinFloor = false;
            Vector2 from = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
            RaycastHit2D hit = Physics2D.Raycast(from, Vector2.down, floathingDistance, LayerMask.GetMask("Rayer"));
            if (hit.collider != null)
                if (hit.collider.tag == "talaj")
                    withinFloor = true;

            if (withinFloor)
            {
                Debug.DrawLine(new Vector3(from.x, from.y, 0), new Vector3(hit.point.x, hit.point.y, 0), Color.green, 0.1f);
            }
            else
            {
                Debug.DrawLine(new Vector3(from.x, from.y, 0), new Vector3(from.x, from.y - floathingDistance, 0), Color.red, 0.1f);
            }

            // Sinking stops within 0.5 units of the ground; with no ground within
            // floathingDistance the height stays the same.
            if (hit.distance > 0.5f && withinFloor)
            {

                gameObject.transform.Translate(new Vector3(0, -ySpeed, 0) * Time.deltaTime);
            }
        }
        else
        {
            // Aims a point 4 units above the pivot at the waypoint and counts it reached within
            // 0.2 units.
            Vector3 toDir = waypoints[wayPointIndex].transform.position - (gameObject.transform.position + new Vector3(0, 4, 0));
            toDir.Normalize();
            gameObject.transform.Translate(toDir * speed * Time.deltaTime);
            if (Vector3.Distance(gameObject.transform.position + new Vector3(0, 4, 0), waypoints[wayPointIndex].transform.position) < 0.2f)
            {
                // Ping-pong with 3 waypoints visits 0, 1, 2, 1, 0, 1 and so on; index 0 turns the
                // direction back up.
                if (incrase)
                {
                    wayPointIndex++;
                    // Reaching the last index, ping-pong mode turns back there; loop mode wraps to 0
                    // only after the last waypoint has been reached.
                    if (wayPointIndex >= waypoints.Length - 1)
                    {
                        if (pingPong)
                        {
                            incrase = false;
                            wayPointIndex = waypoints.Length - 1;
                        }
                        else if (wayPointIndex >= waypoints.Length)
                        {
                            wayPointIndex = 0;
                        }
                    }
                }
                else
                {
                    wayPointIndex--;
                    if (wayPointIndex <= 0)
                    {
                        incrase = true;
                        wayPointIndex = 0;
                    }
                }
            }
            // Faces the target waypoint by its x difference, which may already be the next index
            // chosen above.
            if ((waypoints[wayPointIndex].transform.position.x - gameObject.transform.position.x) > 0 && GetSeeLeft())
            {
                SetSeeLeft(false);
            }
            else if ((waypoints[wayPointIndex].transform.position.x - gameObject.transform.position.x) < 0 && !GetSeeLeft())
            {
                SetSeeLeft(true);
            }
        }

        if (agressive)
        {
            TrySeePlayer();
        }
    }

    /// <summary>
    /// Placed on the player and enabled when the flight ends; which one depends on the scene.
    /// </summary>
    public GameObject ittVanSayZone;
    public GameObject elszokottSayZone;


    /// <summary>
    /// Scores how noticeable the player is and rolls that score as a per-second chance to start the
    /// chase.
    /// </summary>
    private void TrySeePlayer()
    {
        if (Player.instance != null)
        {
            // Measured from a point 4 units above the pivot.
            float distance = Vector3.Distance(Player.instance.transform.position, gameObject.transform.position + new Vector3(0, 4, 0));

            //  align chance
            Color col = Color.green;
            float chance = 0;
            bool lookLeft = GetSeeLeft();

            bool left;
            float posDiff = Player.instance.transform.position.x - gameObject.transform.position.x;
            if (posDiff < 0)
            {
                left = true;
            }
            else
            {
                left = false;
            }

            // Facing the player, the score falls linearly from 1 at distance 0 to 0 at
            // playerDistance; with its back turned, over playerBackDistance. Facing, with
            // playerDistance 15 and distance 6, it is 1 - 6/15 = 0.6.
            if ((lookLeft && left) || (!lookLeft && !left))
            {
                if (distance > playerDistance)
                {
                    chance = 0;
                }
                else
                {
                    chance = 1 - distance / playerDistance;
                }
            }
            else if ((lookLeft && !left) || (!lookLeft && left))
            {
                if (distance > playerBackDistance)
                {
                    chance = 0;
                }
                else
                {
                    chance = 1 - distance / playerBackDistance;
                }
            }

            // addtional statuses
            if (chance != 0)
            {
                if (Player.instance.hideing)
                {
                    chance -= 1;
                }
                if (Player.instance.lightOn)
                {
                    chance += 0.6f;
                }
                if (Player.instance.moveing)
                {
                    chance += 0.4f;
                }
                if (Player.instance.running)
                {
                    chance += 0.6f;
                }
                if (!Player.instance.grounded)
                {
                    chance += 0.8f;
                }
            }

            // light block detection
            Vector2 from = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 4);
            Vector2 to = new Vector2(Player.instance.transform.position.x, Player.instance.transform.position.y) - from;
            to.Normalize();

            float playerDistFromBoss = Vector2.Distance(from, new Vector2(Player.instance.transform.position.x, Player.instance.transform.position.y));

            RaycastHit2D hit = Physics2D.Raycast(from, to, playerDistFromBoss, LayerMask.GetMask("Rayer"));

            // A Rayer collider between the monster and the player subtracts 10, more than the
            // highest possible score of 3.4, so the player is never noticed through cover.
            if (hit.collider != null)
            {
                chance -= 10;
            }

            // Lerp clamps its factor, so the debug line is green at 0 or below and red at 1 or
            // above.
            col = Color.Lerp(Color.green, Color.red, chance);
            Debug.DrawLine(gameObject.transform.position + new Vector3(0, 4, 0), Player.instance.transform.position, col);

            // A score c passes with probability c * deltaTime per frame, about c times per second;
            // 0.6 at 60 fps is 0.01 per frame.
            if (Random.value < chance * Time.deltaTime)
            {
                SetState(MumusState.goToPLAYER);
                if (!aSource.isPlaying)
                {
                    aSource.clip = eszreveszHang;
                    aSource.Play();
                }

                if (szetnezEnum != null)
                {
                    StopCoroutine(szetnezEnum);
                    szetnezEnum = null;
                }
            }
        }
        else
        {
            Debug.Log("There is no player");
        }
    }

    /// <summary>
    /// Fade-in over the given number of seconds: duration is its reciprocal, so 10 gives 0.1 alpha
    /// per second. Particles and the closet sound start first, and every sprite begins fully
    /// transparent.
    /// </summary>
    IEnumerator UnHide(float speed)
    {
        float duration = 1 / speed;
        float counter = 0;

        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Play();
        }

        aSource.clip = szekreny;
        aSource.Play();

        foreach (SpriteRenderer sp in spriteRenderers)
        {
            Color colorEngine = sp.color;
            colorEngine.a = 0;
            sp.color = colorEngine;
        }

        // Counter and alpha rise by the same step, so the loop ends as the sprites reach full
        // opacity.
        while (counter <= 1f)
        {
            counter += Time.deltaTime * duration;
            foreach (SpriteRenderer sp in spriteRenderers)
            {
                Color colorEngine = sp.color;
                colorEngine.a += Time.deltaTime * duration;
                if (colorEngine.a > 1)
                {
                    colorEngine.a = 1;
                }
                sp.color = colorEngine;
            }
            yield return new WaitForEndOfFrame();
        }
        // Lit or fleeing during the fade-in, the monster keeps that state.
        if (state == MumusState.beVISIBLE)
        {
            SetState(MumusState.SEARCH);
        }
    }

    /// <summary>
    /// Fade-out over the given number of seconds from each sprite's current alpha; afterwards the
    /// particles pause and the state is set to HIDEING without checking the current state.
    /// </summary>
    IEnumerator Hide(float speed)
    {
        float duration = 1 / speed;
        float counter = 0;


        while (counter <= 1f)
        {
            counter += Time.deltaTime * duration;
            foreach (SpriteRenderer sp in spriteRenderers)
            {
                Color colorEngine = sp.color;
                colorEngine.a -= Time.deltaTime * duration;
                if (colorEngine.a < 0)
                {
                    colorEngine.a = 0;
                }
                sp.color = colorEngine;
            }
            yield return new WaitForEndOfFrame();
        }

        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Pause();
        }

        SetState(MumusState.HIDEING);

    }

    public void CamBlink()
    {
        CamControll.instance.Blinks(true);
    }
    /// <summary>
    /// Every state change in this class passes through here; it writes the state first, then runs
    /// entry effects for the new state only, with no exit effects for the old one.
    /// </summary>
    void SetState(MumusState toState)
    {
        state = toState;
        switch (toState)
        {
            case MumusState.SEARCH:
                animator.SetInteger("state", 1);
                break;
            case MumusState.IDLE:
                animator.SetInteger("state", 0);
                // Each IDLE entry starts a new timer in place of the last one; the timer only acts
                // if the monster is still IDLE when it expires.
                if (reStartEnum != null)
                {
                    StopCoroutine(reStartEnum);
                }
                reStartEnum = StartCoroutine(ReStartCounter(maxStopTime, MumusState.SEARCH));
                break;
            case MumusState.HIDEING:
                animator.SetInteger("state", 0);
                // Checking only the first renderer and particle system needs each list to have at
                // least one entry; that entry decides whether the whole set is zeroed or paused.
                if (spriteRenderers[0].color.a != 0)
                {
                    foreach (SpriteRenderer sp in spriteRenderers)
                    {
                        Color colorEngine = sp.color;
                        colorEngine.a = 0;
                        sp.color = colorEngine;
                    }
                }
                if (particleSystems[0].isPlaying)
                {
                    foreach (ParticleSystem ps in particleSystems)
                    {
                        ps.Pause();
                    }
                }
                // PlayingWithDoors keeps running only while the state stays HIDEING.
                StartCoroutine(PlayingWithDoors());
                break;
            case MumusState.beVISIBLE:
                // The sound zone is enabled as the fade-in begins and disabled as the fade-out
                // begins.
                szivveresSoundZone.SetActive(true);
                animator.SetInteger("state", 0);
                StartCoroutine(UnHide(toUnhideTime));
                break;
            case MumusState.beINVISIBLE:
                szivveresSoundZone.SetActive(false);
                animator.SetInteger("state", 0);
                StartCoroutine(Hide(toHideTime));
                break;
            case MumusState.goToPLAYER:
                animator.SetInteger("state", 2);
                break;
            case MumusState.attackPLAYER:
                TheGame.playerControll = false;
                animator.SetInteger("state", 3);
                break;
            case MumusState.attackBARRIER:
                animator.SetInteger("state", 4);
                break;
            case MumusState.Eszik:
                animator.SetInteger("state", 5);
                bloodOnFood.Play();
                if (csamcsogHang != null)
                {
                    csamcsogHang.Play();
                }
                break;
            case MumusState.Szetnez:
                animator.SetInteger("state", 0);
                // Faces right when the player is to the right; otherwise keeps the current facing.
                if (Player.instance.transform.position.x > gameObject.transform.position.x)
                {
                    SetSeeLeft(false);
                }
                szetnezEnum = StartCoroutine(SzetnezEnum());
                break;
            case MumusState.Megvilagitva:
                animator.SetInteger("state", 0);
                animator.SetBool("defend", true);
                break;
            case MumusState.Szokik:
                animator.SetInteger("state", 2);
                // Fleeing clears the defend flag set while lit and reuses the chase animation
                // value.
                animator.SetBool("defend", false);
                break;
        }
    }

    #region randomStates
    /// <summary>
    /// Each roll passes with probability rate * deltaTime per frame, about rate times per second;
    /// at stopChange 0.2 a patrol pauses after about 5 seconds on average.
    /// </summary>
    void StopRoll()
    {
        if (Random.value < stopChange * Time.deltaTime)
        {
            SetState(MumusState.IDLE);
        }
    }

    /// <summary>
    /// Early random exit from IDLE; the timeout is stopped first so it cannot fire later.
    /// </summary>
    void ReStartRoll()
    {
        if (Random.value < stopChange * Time.deltaTime)
        {
            StopCoroutine(reStartEnum);
            SetState(MumusState.SEARCH);
        }
    }

    /// <summary>
    /// Flips the facing at about turnChance times per second.
    /// </summary>
    void TurnRoll()
    {
        if (Random.value < turnChance * Time.deltaTime)
        {
            if (GetSeeLeft())
            {
                SetSeeLeft(false);
            }
            else
            {
                SetSeeLeft(true);
            }
        }
    }
    #endregion

    /// <summary>
    /// While hidden, each frame may shake a random closet, wait min to min + max seconds, then stop
    /// the shake or, with chanceToCast, move the monster to that closet and start the fade-in
    /// first.
    /// </summary>
    IEnumerator PlayingWithDoors()
    {
        while (true)
        {
            if (Random.value < chanceToDoorShake * Time.deltaTime)
            {
                if (doors.Length != 0)
                {
                    // Random.value can be exactly 1, which would give doors.Length, so that case
                    // is pulled back to the last index.
                    int index = Mathf.FloorToInt(Random.value * doors.Length);
                    if (index == doors.Length)
                    {
                        index--;
                    }

                    doors[index].GetComponent<ObjectShaker>().Shake();
                    yield return new WaitForSeconds(Random.value * maxShakeTime + minShakeTime);

                    if (Random.value < chanceToCast)
                    {
                        float playerPosToDoor = Player.instance.transform.position.x - doors[index].transform.position.x;
                        // A player within 2 units of the closet on x gets the monster 4 units away
                        // on the other side: player 1 unit left gives -1 + 4 = 3, so the monster
                        // appears 3 units right of the closet.
                        if (playerPosToDoor > -2 && playerPosToDoor < 2)
                        {
                            Vector3 newPos = doors[index].transform.position;
                            if (playerPosToDoor < 0)
                            {
                                playerPosToDoor += 4;
                            }
                            else
                            {
                                playerPosToDoor -= 4;
                            }
                            newPos.x += playerPosToDoor;
                            this.gameObject.transform.position = newPos;
                        }
                        else
                        {
                            this.gameObject.transform.position = doors[index].transform.position;
                        }

                        if (Random.value < 0.5f)
                        {
                            SetSeeLeft(true);
                        }
                        else
                        {
                            SetSeeLeft(false);
                        }
                        // beVISIBLE leaves HIDEING, so the loop exits at the next state check,
                        // after the unhide wait and the shake stop.
                        SetState(MumusState.beVISIBLE);
                        yield return new WaitForSeconds(toUnhideTime);
                    }
                    doors[index].GetComponent<ObjectShaker>().StopShake();
                }
            }
            yield return new WaitForEndOfFrame();
            // The state is checked only after a frame, so the loop body runs once even if started
            // in another state.
            if (state != MumusState.HIDEING)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Switches to nextState after startTime seconds only if the monster is still IDLE, so a state
    /// entered in the meantime is not overridden.
    /// </summary>
    IEnumerator ReStartCounter(float startTime, MumusState nextState)
    {
        yield return new WaitForSeconds(startTime);
        if (state == MumusState.IDLE)
        {
            SetState(nextState);
        }
    }

    /// <summary>
    /// Growls only while aSource is free, so it never cuts off the notice or closet sound, and
    /// plays the head animation with it.
    /// </summary>
    void TryMorgas()
    {
        if (!aSource.isPlaying && Random.value < Time.deltaTime * morgasChance)
        {
            int i = TheGame.RoundToInt(Random.value * (morgas.Length - 1));
            aSource.clip = morgas[i];
            aSource.Play();
            animator.SetTrigger("headTrigger");
        }
    }

    #region Basic
    /// <summary>
    /// Positive x scale means facing left; zero counts as facing right.
    /// </summary>
    bool GetSeeLeft()
    {
        if (gameObject.transform.localScale.x > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Flips the sign of x scale only when it disagrees with the requested side, keeping its size;
    /// repeated calls change nothing, and an x scale of 0 is never changed.
    /// </summary>
    void SetSeeLeft(bool a)
    {
        if (a)
        {
            if (gameObject.transform.localScale.x < 0)
            {
                gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x * -1, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
            }
        }
        else
        {
            if (gameObject.transform.localScale.x > 0)
            {
                gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x * -1, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
            }
        }
    }
    #endregion

    /// <summary>
    /// Depth-first: the object's own renderer first, then each child's subtree in child order.
    /// </summary>
    List<SpriteRenderer> GetAllSprites(GameObject parent)
    {
        List<SpriteRenderer> sprites = new List<SpriteRenderer>();

        SpriteRenderer sr = parent.GetComponent<SpriteRenderer>();

        if (sr != null)
        {
            sprites.Add(sr);
        }

        for (int i = 0; i < parent.transform.childCount; i++)
        {
            List<SpriteRenderer> spCs = GetAllSprites(parent.transform.GetChild(i).gameObject);
            foreach (SpriteRenderer sp in spCs)
            {
                sprites.Add(sp);
            }
        }

        return sprites;
    }

    List<ParticleSystem> GetAllParticleSystem(GameObject parent)
    {
        List<ParticleSystem> particles = new List<ParticleSystem>();

        ParticleSystem ps = parent.GetComponent<ParticleSystem>();

        // Objects tagged mapItem add no particle system, but their children are still searched.
        if (ps != null && parent.tag != "mapItem")
        {
            particles.Add(ps);
        }

        for (int i = 0; i < parent.transform.childCount; i++)
        {
            List<ParticleSystem> pSs = GetAllParticleSystem(parent.transform.GetChild(i).gameObject);
            foreach (ParticleSystem p in pSs)
            {
                particles.Add(p);
            }
        }

        return particles;
    }

    /// <summary>
    /// Makes the player drop armor and light, then removes the player object.
    /// </summary>
    public void AttachPlayer()
    {
        Player.instance.DropArmors();
        Player.instance.DropLight();
        Destroy(Player.instance.gameObject);
    }
    /// <summary>
    /// Casts a horizontal ray of the given length from source, left or right, tilted by a random
    /// vertical offset, and returns the objects of every collider hit.
    /// </summary>
    List<GameObject> RaycastObjects(bool left, float length, Transform source, Color debugColor, float fluctuation)
    {
        List<GameObject> objects = new List<GameObject>();

        Vector2 from = new Vector2(source.position.x, source.position.y);
        Vector2 to = from;
        if (left)
        {
            to.x -= length;
        }
        else
        {
            to.x += length;
        }

        // fluctuation * (1 - 2 * value) spreads the offset over [-fluctuation, fluctuation]; with
        // 2 and value 0.25 the end point rises by 1.
        fluctuation -= fluctuation * 2 * Random.value;
        to.y += fluctuation;

        Vector2 direction = to - from;
        float distance = Vector2.Distance(to, from);
        // No layer mask is given, so colliders on every layer count.
        RaycastHit2D[] hits = Physics2D.RaycastAll(from, direction, distance);

        for (int i = 0; i < hits.Length; i++)
        {
            objects.Add(hits[i].collider.gameObject);
        }

        Debug.DrawLine(source.position, new Vector3(to.x, to.y, 0), debugColor);
        return objects;
    }

    /// <summary>
    /// Turns around when the head ray finds any object tagged blocker within wallDistance, with a
    /// vertical spread of up to 2 units.
    /// </summary>
    void SearchWall()
    {
        List<GameObject> objects = RaycastObjects(GetSeeLeft(), wallDistance, head, Color.cyan, 2);
        foreach (GameObject go in objects)
        {
            if (go.tag == "blocker")
            {
                if (GetSeeLeft())
                {
                    SetSeeLeft(false);
                }
                else
                {
                    SetSeeLeft(true);
                }
                break;
            }
        }
    }
}
