/*
 * Runs a boss that walks left from Start. When the player enters its trigger it either talks
 * (first spider armor worn and attackAnyway unset) or attacks. Touching the player's body kills
 * the player: a ragdoll is pinned to firstLeg, the boss drops it, and GameOver loads after 4
 * seconds. AttackPlayer and SpeakOff end the talk. PeteTores, AttachPotroh, DetachPotroh, Die and
 * ReleasePlayerBody are public entry points for outside callers.
 */
using UnityEngine;

public class SpiderBoss : MonoBehaviour
{
    /// <summary>
    /// SetState maps IDLE and SPEAK to animator state 0, WALKS to 1, ATTACK to 2 and DROPBODY to 3;
    /// only WALKS moves the boss in Update.
    /// </summary>
    public enum SpiderBossState { IDLE, WALKS, ATTACK, DROPBODY, SPEAK };
    public SpiderBossState state;
    public Animator animator;
    public GameObject firstLeg;
    public GameObject dialogZone;

    public ParticleSystem dieingParticles;
    public AudioSource legSounds;
    public AudioSource bossSound;

    public PokPete[] petek;
    public AudioClip dieClip;

    /// <summary>
    /// attackAnyway, once set by AttackPlayer or SpeakOff, makes later trigger entries attack
    /// instead of talk. canGo is set only by SpeakOff and changes what leaving the trigger does.
    /// </summary>
    bool attackAnyway;
    bool canGo;

    public float speed = 4.0f;

    private GameObject ragDoll;

    void Start()
    {
        SetState(SpiderBossState.WALKS);
    }
    void Update()
    {
        switch (state)
        {
            case SpiderBossState.WALKS:
                Walks();
                break;
        }
    }

    void Walks()
    {
        // Moves left along local x at speed units per second.
        gameObject.transform.Translate(new Vector3(-speed,0,0)*Time.deltaTime);
    }

    void SetState(SpiderBossState toState)
    {
        state = toState;

        switch (toState)
        {
            case SpiderBossState.WALKS:
                animator.SetInteger("state", 1);
                break;
            case SpiderBossState.IDLE:
                animator.SetInteger("state", 0);
                break;
            case SpiderBossState.ATTACK:
                animator.SetInteger("state", 2);
                break;
            case SpiderBossState.DROPBODY:
                animator.SetInteger("state", 3);
                break;
            case SpiderBossState.SPEAK:
                animator.SetInteger("state", 0);
                // SPEAK keeps the idle animation value but turns on dialogZone.
                dialogZone.SetActive(true);
                break;
        }
    }

    public void AttackPlayer()
    {
        dialogZone.SetActive(false);
        // From now on attackAnyway keeps the boss from talking again when the player re-enters.
        attackAnyway = true;
        SetState(SpiderBossState.ATTACK);
        Debug.Log("Attack");
    }

    public void SpeakOff()
    {
        dialogZone.SetActive(false);
        attackAnyway = true;
        // canGo makes later trigger exits stop resuming WALKS.
        canGo = true;
        SetState(SpiderBossState.IDLE);
    }

    public void PeteTores()
    {
        // Each egg gets Tores, then the egg's parent object is moved to the scene root, so it
        // stays put when the boss moves.
        for (int i = 0; i < petek.Length; i++)
        {
            petek[i].Tores();
            petek[i].gameObject.transform.parent.transform.SetParent(null);
        }
    }

    public void AttachPotroh()
    {
        GameObject fly = GameObject.Find("fatFly_chunk");
        // The chunk is found by name anywhere in the scene. DontRequireReceiver allows a chunk
        // with no Slash method, and the chunk is then parented to the leg keeping its world pose.
        fly.SendMessage("Slash", SendMessageOptions.DontRequireReceiver);
        legSounds.Play();
        // just in case we don't have it other way, find it
        GameObject legC = gameObject.transform.Find("spiderBoss_fejtor/spiderBoss_leg1a/spiderBoss_leg1b/spiderBoss_leg1c").gameObject;
        // we attach it to it's node
        fly.transform.SetParent(legC.transform, true);

    }

    public void DetachPotroh()
    {
        // The path only resolves after AttachPotroh has put the chunk under that leg, so
        // AttachPotroh must run first.
        GameObject fly = gameObject.transform.Find("spiderBoss_fejtor/spiderBoss_leg1a/spiderBoss_leg1b/spiderBoss_leg1c/fatFly_chunk").gameObject;
        fly.transform.SetParent(null);
        fly.SendMessage("PhysicsOn");
        dieingParticles.Play();
        bossSound.clip = dieClip;
        bossSound.loop = false;
        bossSound.Play();
        // The sound's object is detached so the die clip keeps playing after Die deactivates the
        // boss; it is destroyed after 10 seconds.
        bossSound.gameObject.transform.SetParent(null);
        Destroy(bossSound.gameObject, 10.0f);

    }

    public void Die()
    {
        // Searches the direct children of Main/SaveMe for "SpiderBoss_dead". If there is no such
        // child, changing stays the SaveMe object, and that object is moved and activated.
        GameObject changing = GameObject.Find("Main/SaveMe");
        for (int i = 0; i < changing.transform.childCount; i++)
        {
            if (changing.transform.GetChild(i).name == "SpiderBoss_dead")
            {
                changing = changing.transform.GetChild(i).gameObject;
                break;
            }
        }
        changing.transform.position = gameObject.transform.position;
        changing.SetActive(true);
        GameObject heap = GameObject.Find("Main");
        // GetComponentsInChildren with no argument only finds Ajto components on active objects;
        // each one found is enabled.
        Ajto[] doors = heap.GetComponentsInChildren<Ajto>();
        for (int i = 0; i < doors.Length; i++)
        {
            doors[i].enabled = true;
        }
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            // Talking needs the first entry of the player's spiderArmors to be active and
            // attackAnyway to be unset; any other entry attacks.
            if (collider.gameObject.GetComponent<Player>().spiderArmors[0].activeSelf && !attackAnyway)
            {
                SetState(SpiderBossState.SPEAK);
            }
            else SetState(SpiderBossState.ATTACK);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            // Exits are ignored in DROPBODY. After SpeakOff, ATTACK falls back to IDLE and other
            // states stay as they are; otherwise the boss walks again.
            if (state != SpiderBossState.DROPBODY)
            {
                if (canGo)
                {
                    if (state == SpiderBossState.ATTACK) SetState(SpiderBossState.IDLE);
                }
                else SetState(SpiderBossState.WALKS);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            KillPlayer(collision);
        }
    }

    public void KillPlayer(Collision2D collision)
    {
        // Player control is turned off before the rest of the kill sequence.
        TheGame.playerControll = false;
        GameObject player = GameObject.FindWithTag("Player").gameObject;
        if (player != null && firstLeg != null)
        {
            Player playerM = player.GetComponent<Player>();
            // The ragdoll is built from the player's prefab at the player's pose. Blood particles
            // go to the first contact point, and the main body is parented to firstLeg keeping its
            // world pose, so it moves with the leg during DROPBODY.
            ragDoll = Instantiate(playerM.ragDollPrefab);
            legSounds.Play();
            SetState(SpiderBossState.DROPBODY);
            ragDoll.transform.position = player.transform.position;
            ragDoll.transform.rotation = player.transform.rotation;
            RagDoll ragdollTooth = ragDoll.GetComponent<RagDoll>();
            Vector2 point = collision.contacts[0].point;
            ragdollTooth.bloodParticles.transform.position = new Vector3(point.x, point.y, 0);
            ragdollTooth.mainBody.transform.SetParent(firstLeg.transform, true);
            playerM.DropArmors();
            // The player object is hidden only after its armors are dropped, and the GameOver
            // scene loads 4 seconds later through the coroutine.
            player.SetActive(false);
            StartCoroutine(TheGame.LoadLevelEnum("GameOver", 4.0f));
        }
        else Debug.Log("There is no player, or first leg setted up.");
    }

    public void ReleasePlayerBody()
    {
        // Needs the ragdoll made in KillPlayer. The main body returns under the ragdoll root,
        // becomes dynamic, and is thrown left and up by an impulse of (-4000, 2000).
        GameObject body = ragDoll.GetComponent<RagDoll>().mainBody;
        body.transform.SetParent(ragDoll.transform, true);
        body.GetComponent<Rigidbody2D>().isKinematic = false;
        body.GetComponent<Rigidbody2D>().AddForce(new Vector2(-4000, 2000), ForceMode2D.Impulse);
    }



}
