/*
 * Drives a small enemy through a state machine. Start records the starting x and applies the
 * inspector state, Update acts on curState each frame, and SetState changes curState and pushes
 * the matching animator parameters or jump impulse. While walking it patrols around startPos,
 * casts a ray ahead and jumps at a player closer than jumpDistance; the Grounded probe ends the
 * jump. Touching the player deals damage while agressive and starts a timed confused spell. A
 * weapon hit that empties health, or PlayerJumped, leads to Smashed, which detaches the effects
 * and deactivates the spider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmallSpider : MonoBehaviour
{
    public enum SmallSpiderState
    {
        Idle,Walk,Jump,Confused
    }
    /// <summary>
    /// Read by Update every frame; change it through SetState so the animator parameters stay in
    /// step.
    /// </summary>
    public SmallSpiderState curState = SmallSpiderState.Idle;
    public int health = 1;
    public int damage = 1;
    /// <summary>
    /// World units per second along x; SetState(Walk) also sends walkingSpeed / 5 to the animator,
    /// so the default 5 plays the walk at speed 1.
    /// </summary>
    public float walkingSpeed = 5;
    /// <summary>
    /// Applied once as an impulse on entering Jump; Megfordul negates its x so the leap follows the
    /// facing.
    /// </summary>
    public Vector2 jumpForce;
    public float confusedTime = 3;
    public bool agressive = true;
    public Color bloodColor = Color.green;
    /// <summary>
    /// Half-width of the patrol band around startPos; the default Infinity means Walk never turns
    /// on its own, only blockers turn it.
    /// </summary>
    public float patrolDistance =Mathf.Infinity;
    public float seeDistance = 10;
    public float jumpDistance = 3;
    private float startPos;
    public Animator animator;
    public Rigidbody2D rBody;
    public ParticleSystem[] emitters;
    public AudioSource catchSound;
    public AudioSource smashSound;
    /// <summary>
    /// Refreshed at the end of each Update, so WaitForLanding reads the result of the previous
    /// frame's probe.
    /// </summary>
    private bool grounded;
    /// <summary>
    /// Kept so a new confused spell can stop the one still waiting.
    /// </summary>
    private Coroutine confusedEnum;
    private void Start()
    {
        SetState(curState);
        startPos = gameObject.transform.position.x;
    }
    private void SetState(SmallSpiderState toState)
    {
        curState = toState;
        switch (toState)
        {
            case SmallSpiderState.Idle:
                animator.SetInteger("state", 0);
                break;
            case SmallSpiderState.Walk:
                animator.SetInteger("state", 1);
                animator.SetFloat("walkingSpeed", walkingSpeed / 5);
                break;
            case SmallSpiderState.Jump:
                animator.SetInteger("state", 2);
                rBody.AddForce(jumpForce,ForceMode2D.Impulse);
                break;
            case SmallSpiderState.Confused:
                // Confused only starts the coroutine, which immediately switches to Idle, so
                // curState is Confused for no full frame. A new touch restarts the confused time.
                if (confusedEnum != null)
                    StopCoroutine(confusedEnum);
                confusedEnum = StartCoroutine(ConfusedEnum());
                break;
            default:
                break;
        }
    }
    public void PlayerJumped()
    {
        Smashed();
    }
    private void Update()
    {
        // Idle does no per-frame work; in this class the way out of it is ConfusedEnum switching
        // to Walk once its wait ends.
        switch (curState)
        {
            case SmallSpiderState.Idle:

                break;
            case SmallSpiderState.Walk:
                Walk();
                SearchPlayer();
                break;
            case SmallSpiderState.Jump:
                WaitForLanding();
                break;
            default:
                break;
        }
        // Runs after the state work, so this frame's probe is what the next frame's WaitForLanding
        // sees.
        Grounded();
    }
    private void Grounded()
    {
        Vector2 pos = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
        // A 0.5-unit ray straight down from the pivot on the "Rayer" layer; only a collider tagged
        // "talaj" counts as ground.
        RaycastHit2D[] hitted = Physics2D.RaycastAll(pos, Vector2.down, 0.5f, LayerMask.GetMask("Rayer"));
        Color color = Color.green;
        Vector2 end = pos + Vector2.down * 0.5f;
        bool find = false;
        for (int i = 0; i < hitted.Length; i++)
        {
            if (hitted[i].collider.gameObject.tag == "talaj")
            {
                find = true;
                end = hitted[i].point;
                color = Color.red;
                break;
            }
        }
        Debug.DrawLine(new Vector3(pos.x, pos.y, 0), new Vector3(end.x, end.y, 0), color);
        if(find)
            grounded = true;
        else
            grounded = false;
    }
    /// <summary>
    /// Runs while the spider walks; a player seen ahead within jumpDistance makes it jump.
    /// </summary>
    private void SearchPlayer()
    {
        Vector2 pos = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 0.2f);
        
        // A positive x scale faces left, matching Walk; a mirrored spider looks right.
        Vector2 dir = Vector2.left;
        if (gameObject.transform.localScale.x < 0)
            dir = Vector2.right;
        RaycastHit2D[] hitted = Physics2D.RaycastAll(pos, dir, seeDistance, LayerMask.GetMask("Default"));
        Color color = Color.green;
        Vector2 end = pos + dir * seeDistance;
        for (int i = 0; i < hitted.Length; i++)
        {
            if (hitted[i].collider.gameObject.tag == "Player")
            {
                // Uses the full distance to Player.instance, not the ray hit. With seeDistance 10
                // and jumpDistance 3, a player 7 units ahead only turns the debug line red, while
                // one 2.5 units away triggers Jump.
                float playerDistance = Vector3.Distance(transform.position, Player.instance.transform.position);
                if (playerDistance < jumpDistance)
                {
                    SetState(SmallSpiderState.Jump);
                }
                end = hitted[i].point;
                color = Color.red;
                break;
            }
        }
        Debug.DrawLine(new Vector3(pos.x, pos.y, 0), new Vector3(end.x, end.y, 0), color);
    }
    private void Walk()
    {
        // A bound turns the spider only while it still faces outward, so Megfordul is not repeated
        // each frame outside the band. With startPos 0 and patrolDistance 4, at x 4.1 with a
        // negative scale it flips to face left, and the next frame the check fails.
        if (gameObject.transform.position.x > startPos + patrolDistance)
        {
            if (gameObject.transform.localScale.x < 0)
            {
                Megfordul();
            }
        }
        if (gameObject.transform.position.x < startPos- patrolDistance)
        {
            if (gameObject.transform.localScale.x > 0)
            {
                Megfordul();
            }
        }
        // Translate works in self space, which follows rotation but not scale, so the direction is
        // picked from the sign of localScale.x.
        if (gameObject.transform.localScale.x > 0)
            gameObject.transform.Translate(Vector3.left * Time.deltaTime * walkingSpeed);
        else
            gameObject.transform.Translate(Vector3.right * Time.deltaTime * walkingSpeed);
    }
    private void WaitForLanding()
    {
        if (grounded)
            SetState(SmallSpiderState.Walk);
    }
    /// <summary>
    /// Idle and harmless for confusedTime seconds, then aggressive and walking again.
    /// </summary>
    private IEnumerator ConfusedEnum()
    {
        SetState(SmallSpiderState.Idle);
        agressive = false;
        yield return new WaitForSeconds(confusedTime);
        agressive = true;
        SetState(SmallSpiderState.Walk);
        // Toggling the collider drops its current contacts, so a player still touching it gets a
        // fresh OnCollisionEnter2D, now with agressive true.
        gameObject.GetComponent<Collider2D>().enabled = false;
        gameObject.GetComponent<Collider2D>().enabled = true;
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag =="Player")
        {
            //give damage
            if(agressive)
            Player.instance.AddDamage(damage);
            catchSound.Play();
            SetState(SmallSpiderState.Confused);
        }
        if (collision.gameObject.tag == "blocker")
        {
            Megfordul();
        }
        if (collision.gameObject.tag == "enemy")
        {
            // From then on this pair of colliders never collides again.
            Physics2D.IgnoreCollision(GetComponent<Collider2D>(), collision.collider);
        }
    }
    /// <summary>
    /// Flipping the x scale mirrors the sprite, the walking and ray directions and the jump impulse
    /// together.
    /// </summary>
    public void Megfordul()
    {
        Vector3 scale = gameObject.transform.localScale;
        scale.x *= -1;
        jumpForce.x *= -1;
        gameObject.transform.localScale = scale;
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "fegyver")
        {
            // Only an attacking Weapon hurts, once per trigger entry, and it is marked with this
            // spider's bloodColor.
            if (collider.gameObject.GetComponent<Weapon>().attack == true)
            {
                GetDamage(collider.gameObject.GetComponent<Weapon>().damage);
                collider.gameObject.GetComponent<Weapon>().AddBlood(bloodColor);
            }
        }
    }
    private void GetDamage(int damaged)
    {
        health -= damaged;
        // With the default health of 1, any hit of 1 or more kills.
        if (health < 1)
        {
            //die
            Smashed();
        }
    }
    private void Smashed()
    {
        // Effects are unparented before the spider is deactivated so they keep playing; each is
        // destroyed 5 seconds later.
        for (int i = 0; i < emitters.Length; i++)
        {
            emitters[i].Play();
            emitters[i].gameObject.transform.parent = null;
            Destroy(emitters[i].gameObject, 5f);
        }
        smashSound.gameObject.transform.parent = null;
        smashSound.Play();
        Destroy(smashSound.gameObject, 5f);
        gameObject.SetActive(false);
    }
}
