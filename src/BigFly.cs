/*
 * A 2D flying enemy that wanders inside a box around its spawn point, lands when no player has
 * been near for a while, and in AGRESSIVE mode chases the player until it triggers a kill. Update
 * dispatches on state: FLY runs Flying, CalmDownTimer and CheckWall; LANDED runs random wing flaps
 * and spins and takes off once the trigger sets playerHere; AGRESSIVE runs Flying and CheckWall.
 * Facing is stored in localScale.x, exactly 1 or -1, and vertical direction in flyUp. Both are
 * shared by Flying, CheckWall and Fordul. KillPlayer must run before ReleasePlayer, because the
 * release coroutine reads the ragDoll that KillPlayer creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigFly : MonoBehaviour
{
    /// <summary>
    /// KILLPLAYER has no branch in Update, so the fly stays still in that state until ReleasePlayer
    /// switches it to AGRESSIVE.
    /// </summary>
    public enum BigFlyState { FLY, LANDED, AGRESSIVE, KILLPLAYER }
    [Header("Bodyes:")]
    public Animator animator;
    /// <summary>
    /// sideBody is shown while in flight and topBody while landed; SetState toggles them.
    /// </summary>
    public GameObject sideBody;
    public GameObject topBody;
    /// <summary>
    /// The ragdoll is spawned at this transform's pose in KillPlayer, and its main body is parented
    /// to it so it travels with the fly.
    /// </summary>
    public Transform attachBody;

    [Header("[Settings]")]
    [Header("Basic:")]
    public BigFlyState state = BigFlyState.FLY;
    /// <summary>
    /// Half-width and half-height of the patrol box around startPos. With range.x 5 and a spawn at
    /// x 0, Flying turns back once x passes 5 or -5 on the side it is heading toward.
    /// </summary>
    public Vector2 range = new Vector2(5f, 2.5f);

    /// <summary>
    /// startPos is the anchor for GetDistance; startRotation is restored on take-off because
    /// landing spins the object.
    /// </summary>
    Vector3 startPos;
    Quaternion startRotation;
    /// <summary>
    /// Set and cleared only by the trigger callbacks and by landing, and read only while LANDED.
    /// </summary>
    bool playerHere;
    /// <summary>
    /// Random offset added to speed on both axes, kept within plus or minus randomSpeed by Flying.
    /// </summary>
    float modifiedSpeed;
    private bool flyUp = true;
    private float wingsTimer;
    private float rotateTimer;
    /// <summary>
    /// Holds the spawned ragdoll instance so that ReleasePlayerEnum can detach it later.
    /// </summary>
    GameObject ragDoll;
    
    [Header("Speed:")]
    [Range(0f, 10f)]
    public float speed = 4f;
    [Range(0f, 10f)]
    public float randomSpeed = 2f;
    private bool speedUp = true;
    [Range(0f, 10f)]
    public float speedChangeChance = 1f;

    [Header("Eszleles:")]
    [Range(0f, 20f)]
    public float latokor = 6f;

    [Header("Fordulas:")]
    [Range(0f, 10f)]
    public float wayChangeChance = 1.5f;
    [Range(0f, 10f)]
    public float fordulasiEsely = 0.5f;

    [Header("Leszallas:")]
    [Range(0f, 180f)]
    public float calmDownTime = 05f;
    /// <summary>
    /// Reset to calmDownTime whenever the player is within latokor. When it drops below zero, a
    /// landing is attempted.
    /// </summary>
    private float calmDownTimer = 05f;

    [Header("Szarny Mozgatas:")]
    [Range(0f, 5f)]
    public float wingsChance = 0.5f;
    [Range(0f, 5f)]
    public float wingsDuration = 0.2f;

    [Header("Forgas:")]
    [Range(0f, 360f)]
    public float rotateSpeed = 90f;
    [Range(0f, 3f)]
    public float rotateChance = 0.3f;
    [Range(0f, 4f)]
    public float basicRotateTime = 0.5f;
    bool rotateLeft = true;
    [Range(0f, 2f)]
    public float randomRotateTimeRange = 0.3f;

    [Header("Oles:")]
    public Vector2 killTav = new Vector2(2.0f,0.5f);

    // Start is called before the first frame update
    void Start()
    {
        startPos = this.gameObject.transform.position;
        startRotation = this.gameObject.transform.rotation;
        // Applies the body visibility and animator state for the state chosen in the inspector.
        SetState(this.state);
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            default:
                break;
            case BigFlyState.FLY:
                Flying();
                CalmDownTimer();
                CheckWall();
                break;
            case BigFlyState.LANDED:
                WingsProbe();
                RotateProbe();
                SeePlayer();
                break;
            case BigFlyState.AGRESSIVE:
                Flying();CheckWall();
                break;
        }
    }
    /// <summary>
    /// Counts down only while no player is within latokor. If CheckPlace rejects the spot, the
    /// timer stays negative and the landing is retried every frame until the fly reaches an allowed
    /// spot.
    /// </summary>
    void CalmDownTimer()
    {
        if (CheckPlayerHere())
		{
            calmDownTimer = calmDownTime;
		}
		else
		{
            calmDownTimer -= Time.deltaTime;
            if(calmDownTimer<0)
			{
                if(CheckPlace()) SetState(BigFlyState.LANDED);
			}
		}
    }
    /// <summary>
    /// Wakes a landed fly when something tagged Player has entered its trigger.
    /// </summary>
    void SeePlayer()
	{
        if(playerHere)
		{
            SetState(BigFlyState.FLY);
		}
	}
    /// <summary>
    /// Starts a random spin, or continues the current one until rotateTimer runs out. With
    /// rotateChance 0.3 at 60 fps, each idle frame has a 0.005 chance, roughly 0.3 spins per
    /// second. Each spin lasts basicRotateTime plus up to randomRotateTimeRange, for example 0.5 to
    /// 0.8 s.
    /// </summary>
    void RotateProbe()
    {
        if(rotateTimer <= 0)
		{
            // Clears the turn animations once the previous spin has ended.
            if (animator.GetBool("turnLeft")) animator.SetBool("turnLeft", false);
            if (animator.GetBool("turnRight")) animator.SetBool("turnRight", false);
            if (Random.value < rotateChance*Time.deltaTime)
            {
                if (Random.value < 0.5f)
                {
                    rotateLeft = true;
                    animator.SetBool("turnLeft", true);
                }
                else
                {
                    animator.SetBool("turnRight", true);
                    rotateLeft = false;
                }
                float t = basicRotateTime + Random.value * randomRotateTimeRange;
                rotateTimer = t;
            }
        }
		else
		{
            rotateTimer -= Time.deltaTime;
            Rotate(rotateLeft);
		}
    }
    /// <summary>
    /// Spins about the z axis at rotateSpeed degrees per second; left uses the negative angle.
    /// </summary>
    void Rotate(bool left)
    {
        if(left) this.gameObject.transform.Rotate(new Vector3(0f,0f,1f), -rotateSpeed * Time.deltaTime);
        else this.gameObject.transform.Rotate(new Vector3(0f, 0f, 1f), rotateSpeed * Time.deltaTime);
    }
    /// <summary>
    /// The animator's "wings" bool doubles as the flap state. A flap starts with chance wingsChance
    /// per second and lasts wingsDuration seconds.
    /// </summary>
    void WingsProbe()
    {
        if(animator.GetBool("wings"))
        {
            wingsTimer -= Time.deltaTime;
            if(wingsTimer<0)
            {
                TurnWings(false);
            }
        }
		else
		{
            if(Random.value < wingsChance*Time.deltaTime)
            {
                TurnWings(true);
                wingsTimer = wingsDuration;
            }
        }
    }
    void TurnWings(bool on)
    {
        if(on)
        {
            animator.SetBool("wings", true);
        }
        else
        {
            animator.SetBool("wings", false);
        }
    }
    /// <summary>
    /// Animator "state" values are 0 for flight, 1 for landed and 2 for kill. KILLPLAYER also
    /// clears TheGame.playerControll.
    /// </summary>
    void SetState(BigFlyState toState)
    {
        switch (toState)
        {
            default:
                break;
            case BigFlyState.FLY:
                state = toState;
                animator.SetInteger("state",0);
                sideBody.SetActive(true);
                topBody.SetActive(false);
                this.gameObject.transform.rotation = startRotation;
                break;
            case BigFlyState.LANDED:
                // Cleared so that take-off waits for a fresh OnTriggerEnter2D.
                playerHere = false;
                state = toState;
                animator.SetInteger("state", 1);
                sideBody.SetActive(false);
                topBody.SetActive(true);
                // Gives the landed body a random heading.
                RandomStart();
                break;
            case BigFlyState.AGRESSIVE:
                state = toState;
                sideBody.SetActive(true);
                animator.SetInteger("state", 0);
                this.gameObject.transform.rotation = startRotation;
                break;
            case BigFlyState.KILLPLAYER:
                state = toState;
                animator.SetInteger("state", 2);
                TheGame.playerControll = false;
                break;
        }
    }
    void RandomStart()
    {
        // Adds a random angle in [-180, 180) to topBody's current z rotation, so headings
        // accumulate across landings.
        topBody.transform.Rotate(new Vector3(0f, 0f, Random.value * 360 - 180));
    }
    /// <summary>
    /// CircleCastAll with a zero direction acts as an overlap test of radius latokor. Any collider
    /// tagged Player makes it true. The debug ray is drawn in a random direction within the circle.
    /// </summary>
    bool CheckPlayerHere()
    {
        Vector2 testPos = new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y);
        RaycastHit2D[] hits = Physics2D.CircleCastAll(testPos, latokor, Vector2.zero);
        Debug.DrawRay(new Vector3(testPos.x, testPos.y, 0f), new Vector3(Random.value * latokor * 2 - latokor, Random.value * latokor * 2 - latokor, 0f), Color.blue, 0.1f);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.tag == "Player")
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Finds the active Player-tagged object, spawns its ragDollPrefab at attachBody's position and
    /// rotation with the player's scale, and hides the player. It then parents the ragdoll's main
    /// body to attachBody, keeping its world pose.
    /// </summary>
    public void KillPlayer()
	{
        GameObject myPlayer = GameObject.FindWithTag("Player");
        
        ragDoll = myPlayer.GetComponent<Player>().ragDollPrefab;
        ragDoll = Instantiate(ragDoll);
        ragDoll.transform.position = attachBody.transform.position;
        ragDoll.transform.rotation = attachBody.transform.rotation;
        ragDoll.transform.localScale = myPlayer.transform.localScale;
        myPlayer.SetActive(false);

        ragDoll.GetComponent<RagDoll>().mainBody.transform.SetParent(attachBody, true);
    }
    /// <summary>
    /// The fly switches to AGRESSIVE at once and flies on, carrying the ragdoll, during the
    /// coroutine's one-second wait.
    /// </summary>
    public void ReleasePlayer()
	{
        StartCoroutine(ReleasePlayerEnum());
        SetState(BigFlyState.AGRESSIVE);
	}
    /// <summary>
    /// After 1 s, the ragdoll body is unparented and made dynamic, then given a downward impulse of
    /// 1000. The GameOver level is loaded 2 s after that.
    /// </summary>
    IEnumerator ReleasePlayerEnum()
	{
        yield return new WaitForSeconds(1);
        GameObject mainBody = ragDoll.GetComponent<RagDoll>().mainBody;
        mainBody.transform.parent=null;
        Rigidbody2D rigidBody = mainBody.GetComponent<Rigidbody2D>();
        rigidBody.isKinematic = false;
        rigidBody.AddForce(new Vector2(0, -1000), ForceMode2D.Impulse);
        StartCoroutine(TheGame.LoadLevelEnum("GameOver", 2f));
    }
    /// <summary>
    /// Runs one frame of flight. First, the speed offset drifts by up to randomSpeed each frame and
    /// bounces between its bounds. Then the fly moves diagonally, with both axes at speed plus the
    /// offset: with speed 4 and randomSpeed 2, that is 2 to 6 units per second per axis. Then it
    /// decides turns against the patrol box and the player, and finally checks for a kill.
    /// </summary>
    void Flying()
	{
        //A légy lasabban irányt, és gyorsabban sebességet tud változtatni
        if (speedUp)  modifiedSpeed += Random.value*randomSpeed;
        else modifiedSpeed -= Random.value * randomSpeed;
        // Hitting either bound clamps the offset and reverses the drift. Only between the bounds
        // can SpeedUpProbe reverse it at random.
        if (modifiedSpeed > randomSpeed)
        {
            modifiedSpeed = randomSpeed;
            speedUp = false;
        }
        else if (modifiedSpeed < -randomSpeed)
        {
            speedUp = true;
            modifiedSpeed = -randomSpeed;
        }
        else
        {
            SpeedUpProbe();
        }
        // Starts at 100 on each axis, far outside any killTav box, unless the player is within
        // latokor.
        Vector3 toPlayer = new Vector3(100f,100f,100f);
        // This is fly position minus player position, so a positive x means the player is to the
        // left of the fly.
        if(CheckPlayerHere()) toPlayer = GetPlayerDistance();
        Vector3 translate = new Vector3(0f,0f,0f);
        // A localScale.x of -1 moves right, and any other value moves left.
        if(this.gameObject.transform.localScale.x == -1f)
		{
            translate.x = speed + modifiedSpeed;
		}
		else
		{
            translate.x = -speed - modifiedSpeed;
		}
        
        if(flyUp)
		{
            translate.y = speed + modifiedSpeed;
		}
		else
		{
            translate.y = -speed - modifiedSpeed;
		}
        // While chasing without a spiderArmor collider nearby, each axis already inside killTav is
        // zeroed so the fly hovers over the player.
        if(state == BigFlyState.AGRESSIVE && CheckPlayerHere() && !CheckPancel())
        {
            if(toPlayer.y < killTav.y && toPlayer.y > -killTav.y) translate.y = 0f;
            if (toPlayer.x < killTav.x && toPlayer.x > -killTav.x) translate.x = 0f;
        }
        this.gameObject.transform.Translate(translate * Time.deltaTime);
        //Check that too far
        Vector2 distance = GetDistance();
        if(distance.x < -range.x && this.gameObject.transform.localScale.x == 1f)
		{
                if(state == BigFlyState.AGRESSIVE)
				{
                    if(CheckPlayerHere())
					{
                        if(CheckPancel())
						{
                            Fordul();
						}
					}
					else
					{
                        Fordul();
                    }
				}
				else
				{
                    Fordul();
				}
		}
		else if(distance.x > range.x && this.gameObject.transform.localScale.x == -1f)
		{
                if(state == BigFlyState.AGRESSIVE)
				{
                    if(CheckPlayerHere())
					{
                        if(CheckPancel())
						{
                            Fordul();
						}
						else
						{
                            if((toPlayer.x < 0 && this.gameObject.transform.localScale.x == 1f) || (toPlayer.x > 0 && this.gameObject.transform.localScale.x == -1f)) Fordul();
						}
					}
					else
					{
                        Fordul();
                    }
				}
				else
				{
                    Fordul();
				}
		}
		else
		{
            if (state == BigFlyState.AGRESSIVE)
            {
                if (CheckPlayerHere())
                {
                    if (CheckPancel()) FordulProbe();
                }
                else
                {
                    FordulProbe();
                }
            }
            else
            {
                FordulProbe();
            }
        }
        // Above the top edge while climbing. In FLY the fly reverses only when no player is near;
        // while chasing with the player present, it reverses only when no armor is near.
        if (distance.y > range.y && flyUp)
		{
            if(state == BigFlyState.AGRESSIVE)
			{
                if(CheckPlayerHere())
				{
                    if(!CheckPancel()) FlyUpDown();
				}
				else
				{
                    FlyUpDown();
                }
			}
			else
			{
                if(!CheckPlayerHere()) FlyUpDown();
			}
            
		}
        else if(distance.y < -range.y && !flyUp)
		{
            if(state == BigFlyState.AGRESSIVE)
			{
                if(CheckPlayerHere())
				{
                    if(CheckPancel()) FlyUpDown();
					else
					{
                        if(toPlayer.y<0.5) FlyUpDown();
					}
				}
				else
				{
                    FlyUpDown();
                }
			}
			else
			{
                FlyUpDown();
            }
		}
		else
		{
            if(state == BigFlyState.AGRESSIVE)
			{
                if(CheckPlayerHere())
				{
                    if (CheckPancel()) flyUp = true;
                    else if (toPlayer.y < 1f && !flyUp) FlyUpDown();
                    else if (toPlayer.y > 1f && flyUp) FlyUpDown();
                }
				else
				{
                    WayChangeProbe();
                }
			}
			else
			{
                if (CheckPlayerHere()) flyUp = true;
                else WayChangeProbe();
            }
        }
        // Kill box example: with killTav (2, 0.5), a kill needs |dx| < 2 and |dy| < 1.5.
        if(CheckPlayerHere())
		{
            if(!CheckPancel() && state == BigFlyState.AGRESSIVE)
			{
                if(toPlayer.y < killTav.y + 1f && toPlayer.y > -killTav.y - 1f && toPlayer.x < killTav.x && toPlayer.x > -killTav.x)
				{
                    SetState(BigFlyState.KILLPLAYER);
                }
			}
		}
    }
    /// <summary>
    /// Returns the vector from the player to the fly. This requires an active object tagged Player.
    /// </summary>
    Vector3 GetPlayerDistance()
	{
        GameObject Player = GameObject.FindWithTag("Player").gameObject;
        Vector3 Különbség = this.gameObject.transform.position - Player.transform.position;
        return Különbség;
	}
    /// <summary>
    /// The same overlap test as CheckPlayerHere, but looking for colliders tagged spiderArmor.
    /// </summary>
    bool CheckPancel()
	{
        Vector2 testPos = new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y);
        RaycastHit2D[] hits = Physics2D.CircleCastAll(testPos, latokor, Vector2.zero);
        Debug.DrawRay(new Vector3(testPos.x, testPos.y, 0f), new Vector3(Random.value * latokor * 2 - latokor, Random.value * latokor * 2 - latokor, 0f), Color.blue, 0.1f);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.tag == "spiderArmor")
            {
                return true;
            }
        }
        return false;
	}
    /// <summary>
    /// Randomly reverses the speed drift, with chance speedChangeChance per second.
    /// </summary>
    void SpeedUpProbe()
	{
        if(Random.value < speedChangeChance * Time.deltaTime)
		{
            if(speedUp)
			{
                speedUp = false;
			}
			else
			{
                speedUp = true;
            }
		}
	}
	void WayChangeProbe()
	{
		if (Random.value < wayChangeChance * Time.deltaTime)
		{
			FlyUpDown();
		}
	}
    /// <summary>
    /// Random horizontal turn, with chance fordulasiEsely per second.
    /// </summary>
    void FordulProbe()
	{
		if (Random.value < fordulasiEsely * Time.deltaTime)
		{
			Fordul();
		}
	}
    /// <summary>
    /// Sets the scale to exactly -1 or 1 on x and resets y and z to 1. The equality checks
    /// elsewhere depend on x being exactly 1 or -1.
    /// </summary>
    void Fordul()
	{
        if (this.gameObject.transform.localScale.x == -1f) this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        else this.gameObject.transform.localScale = new Vector3(-1f, 1f, 1f);
    }
    void FlyUpDown()
	{
        if (flyUp) flyUp = false;
        else flyUp = true;
	}
    /// <summary>
    /// Offset of the current position from the spawn point, on x and y only.
    /// </summary>
    Vector2 GetDistance()
	{
        Vector2 result = new Vector2(0f, 0f);
        result.x = this.gameObject.transform.position.x - startPos.x;
        result.y = this.gameObject.transform.position.y - startPos.y;
        return result;
	}
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            playerHere = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collider)
    {
        if(collider.gameObject.tag == "Player")
		{
            playerHere = false;
        }
    }
    /// <summary>
    /// Casts 2 units ahead in the facing direction and turns away from a blocker found on that
    /// side, comparing pivot x positions. While climbing, it also casts 2 units up and starts
    /// descending if it finds a blocker. There is no downward cast.
    /// </summary>
    void CheckWall()
    {
        // Scale 1 faces left, so the ray points toward -x; otherwise it points toward +x.
        Vector2 megtilt = Vector2.right;
        if (this.gameObject.transform.localScale.x == 1f) megtilt.x = -1;
        else megtilt.x = 1;
        RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y), megtilt, 2);
        Vector3 rayEnd = new Vector3(this.gameObject.transform.position.x + megtilt.x * 2f, this.gameObject.transform.position.y, 0);
        Debug.DrawLine(this.gameObject.transform.position, rayEnd, Color.green);
        for (int i=0; i < hits.Length; i++)
        {
            if(hits[i].collider.tag == "blocker")
            {
                // A value of 0 or less means the blocker's pivot is at or to the right of the fly,
                // which only matters while facing right.
                float eredmeny = this.gameObject.transform.position.x - hits[i].collider.transform.position.x;
                if(eredmeny <= 0)
				{
                    if(this.gameObject.transform.localScale.x == -1f)
					{
                        Fordul();
                        break;
					}
				}
                if (eredmeny >= 0)
                {
                    if (this.gameObject.transform.localScale.x == 1f)
                    {
                        Fordul();
                        break;
                    }
                }
            }
        }
        if(flyUp)
		{
            RaycastHit2D[] hits2 = Physics2D.RaycastAll(new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y), Vector2.up, 2);
            Vector3 rayEnd2 = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y + 2f, 0);
            Debug.DrawLine(this.gameObject.transform.position, rayEnd2, Color.green);
            for (int i = 0; i < hits2.Length; i++)
            {
                if (hits2[i].collider.tag == "blocker")
                {
                    flyUp = false;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Refuses a landing spot within 2 units of any collider tagged ajto or hideingZone.
    /// </summary>
    bool CheckPlace()
    {
        RaycastHit2D[] hitsCheckDoor = Physics2D.CircleCastAll(new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y), 2f, Vector2.zero);
        for (int i = 0; i < hitsCheckDoor.Length; i++)
        {
            if (hitsCheckDoor[i].collider.tag == "ajto" || hitsCheckDoor[i].collider.tag == "hideingZone")
            {
                return false;
            }
        }
        return true;
    }
}
