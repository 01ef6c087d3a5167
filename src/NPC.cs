/*
 * Drives a scripted side-view character with a small state machine (IDLE, WALK, UL, plus QuickUL
 * as a one-shot way into UL). SetState copies each state into the Animator. Update rolls per-frame
 * random chances for idle triggers and, in WALK, moves toward targetPos. Facing lives only in the
 * sign of localScale.x, which Megfordul flips and ISeeLeft reads, so walking and CatchPlayer share
 * that one value. The other methods set a walk target, fade out every sprite in the hierarchy, or
 * toggle the Animator's "telefonal" bool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class NPC : MonoBehaviour
{
    /// <summary>
    /// SetState never keeps QuickUL as the current state: it fires a trigger and then becomes UL.
    /// </summary>
    public enum State {IDLE, WALK, UL, QuickUL}
    
    [Header("---BASICS---")]
    public Animator myAnim;
    public AudioSource myAudio;
    /// <summary>
    /// World position that GoTo uses as the walk destination. It is public and never changed by
    /// this class, and all three of its axes count in the stop check.
    /// </summary>
    public Vector3 target;
    public State state;

    [Header("---SETTINGS---")]
    public float walkSpeed = 4;
    /// <summary>
    /// Each chance is an expected rate per second, not a per-frame probability, because the Try
    /// methods scale it by Time.deltaTime. A value of 0.1 means about one trigger every ten seconds
    /// at any frame rate.
    /// </summary>
    [Range(0f,1f)]public float chanceToPislog = 0.1f;
    [Range(0f,1f)]public float chanceToKarlenges = 0.1f;
    [Range(0f,1f)]public float chanceToUlveIdle = 0.1f;
    [Range(0f,1f)]public float chanceToFelnez = 0.1f;
    /// <summary>
    /// Distance below which Walking counts the target as reached, measured in 3D by
    /// Vector3.Distance.
    /// </summary>
    [Range(0f,10f)]public float nearRange = 1;

    [Header("---CatchPlayerSetting---")]
    public GameObject enableAtCatch;

    /// <summary>
    /// Destination of the current walk; only WalkTo(Vector3) writes it and Walking reads it every
    /// frame.
    /// </summary>
    private Vector3 targetPos;

    void Update()
    {
        // The "pislog" roll happens in every state, before the state-specific rolls. QuickUL has
        // no case because SetState turns it into UL at once.
        TryPislog();

        //ha valamelyik állapottól függően máshogy kell kezelni
        switch (state)
        {
            case State.IDLE:
                TryKarlenges();
                break;
            case State.WALK:
                Walking();
                break;
            case State.UL:
				TryUlveIdle();
				TryFelnez();
				break;
        }
    }

    void Start()
    {
        // Pushes the state chosen in the Inspector into the Animator so the first frame matches
        // it. A QuickUL chosen there fires its trigger once and starts as UL.
        SetState(state);

    }

    void CatchPlayer() {

        // Player input is frozen through the shared TheGame flag before enableAtCatch is shown and
        // the character turns to face the player. The facing test uses x only, so a player
        // straight above or below counts as being to the right.
        TheGame.playerControll = false;
        enableAtCatch.SetActive(true);
        //nézzen megfelelő irányba
        if(TargetIsLeft(Player.instance.transform.position.x) && !ISeeLeft()
            || !TargetIsLeft(Player.instance.transform.position.x) && ISeeLeft()) {
            Megfordul();
        }

    }

    void Telefonal(string on) {

        // Only the exact string "true" turns the bool on; "True", "1" or any other text turns it
        // off.
        if(on == "true") {
            myAnim.SetBool("telefonal", true);
        } else {
            myAnim.SetBool("telefonal", false);
        }

    }

    //próbáljon meg karlengetni
    void TryKarlenges()
    {
        // Example: chanceToKarlenges 0.1 at 60 fps gives about 0.1 × 0.0167 ≈ 0.0017 per frame, so
        // "tetlen" fires roughly once every ten seconds while IDLE.
        if (Random.value < (chanceToKarlenges * Time.deltaTime))
        {
            myAnim.SetTrigger("tetlen");
        }
    }

    //próbáljon meg pislogni
    void TryPislog()
    {
        if (Random.value < (chanceToPislog * Time.deltaTime))
        {
            myAnim.SetTrigger("pislog");
        }
    }

    void TryUlveIdle() {
		if (Random.value < (chanceToUlveIdle * Time.deltaTime))
		{
			myAnim.SetTrigger("ulveIdle");
		}
	}

    void TryFelnez()
    {
        if (Random.value < (chanceToFelnez * Time.deltaTime))
        {
            myAnim.SetTrigger("felnez");
        }
    }

    public void PlayeStepSound()
    {

        if (myAudio != null && myAudio.isPlaying == false)
        {
            // Random.value spans 0 to 1, so the pitch lands between 0.8 and 1.2; for example 0.25
            // gives 1 + 0.1 - 0.2 = 0.9. A step that arrives while the previous one is still
            // playing is skipped rather than restarted.
            myAudio.pitch = 1 + (Random.value * 0.4f - 0.2f);
            myAudio.Play();
        }

    }

    void SetState(State toState)
    {
        state = toState;
        switch (state)
        {
            case State.IDLE:
                // The Animator's "state" integer uses 0 for IDLE, 1 for WALK and 2 for UL.
                // SetState is the only place in this class that writes it.
                myAnim.SetInteger("state", 0);
                break;
            case State.WALK:
                myAnim.SetInteger("state", 1);
                break;
            case State.UL:
                myAnim.SetInteger("state", 2);
                break;
            case State.QuickUL:
                // The trigger is set before recursing, so one call sends both "gyorsUles" and
                // state 2, and the stored state ends as UL.
                myAnim.SetTrigger("gyorsUles");
                SetState(State.UL);
                break;
        }
    }

    //Abotbol, és állj alapállásba
    void StandUp()
    {
        SetState(State.IDLE);
    }

    void Walking(){
        //ha a target másik oldalon van, mint ahogy nézek USE: Megfordul()
        if( ( TargetIsLeft(targetPos.x) && !ISeeLeft() ) || ( !TargetIsLeft(targetPos.x) && ISeeLeft() ) ){
            Megfordul();
        }

        // Translate in self space follows rotation but not scale, so the mirrored localScale does
        // not reverse the step. The sign is therefore flipped by hand from ISeeLeft. At walkSpeed
        // 4 and 60 fps each step is about 0.067 units.
        Vector3 moveDir = Vector3.right * walkSpeed * Time.deltaTime;
        if(ISeeLeft()) {
            moveDir.x *= -1;
        }
        gameObject.transform.Translate(moveDir);
        
        //ha a target elég közel van akkor álljon meg
        if(Vector3.Distance(gameObject.transform.position, targetPos) < nearRange) {
            SetState(State.IDLE);
        }
    }

    void WalkTo(Vector3 pos){
        targetPos = pos;
        SetState(State.WALK);
    }

    void BeInvisible(){
        // Each call starts its own fade coroutine. Two running at once both lower alpha, so the
        // fade finishes about twice as fast.
        StartCoroutine(toHide());
    }

    /// <summary>
    /// Collects SpriteRenderers depth-first: the root's own one first, then each child's subtree in
    /// child order. Inactive children are included, since GetChild does not filter them.
    /// </summary>
    System.Collections.Generic.List<SpriteRenderer> GiveRenderer(Transform root){
        System.Collections.Generic.List<SpriteRenderer> renderers = new System.Collections.Generic.List<SpriteRenderer>();

        SpriteRenderer mySR = root.GetComponent<SpriteRenderer>();
        if(mySR != null){
            renderers.Add(mySR);
        }

        for (int i = 0; i < root.childCount; i++)
        {
            System.Collections.Generic.List<SpriteRenderer> srs = new System.Collections.Generic.List<SpriteRenderer>();
            srs = GiveRenderer(root.GetChild(i));
            if(srs.Count > 0){
                foreach(SpriteRenderer sr in srs){
                    renderers.Add(sr);
                }
            }
        }
        return renderers;
    }

    IEnumerator toHide(){
        System.Collections.Generic.List<SpriteRenderer> sprites = new System.Collections.Generic.List<SpriteRenderer>();
        sprites = GiveRenderer(this.gameObject.transform);

        // Alpha drops by Time.deltaTime each frame, so a fully opaque sprite reaches 0 after about
        // one second. The loop ends on the first pass where every renderer is already at 0; an
        // empty list ends it after one frame.
        bool allZero = false;
        while(allZero == false){
            allZero = true;
            foreach(SpriteRenderer sr in sprites){
                Color c = sr.color;
                c.a -= Time.deltaTime * 1f;
                // Clamping keeps alpha at exactly 0 so the next pass can see that this renderer is
                // done.
                if(c.a <= 0){
                    c.a = 0;
                }else{
                    allZero = false;
                }
                sr.color = c;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void WalkTo(string x) {
        float xf;
        // Parsing is culture-independent, so the decimal separator is always a dot.
        if(float.TryParse(x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out xf)){
            // Only x comes from the text; y and z stay at their current values, so the distance
            // stop in Walking depends on x alone. Example: "2.5" walks to x 2.5 at the current
            // height.
            Vector3 toPos = gameObject.transform.position;
            toPos.x = xf;
            WalkTo(toPos);
        }else{
            // Text that fails to parse leaves the current state and target unchanged.
            Debug.Log("<color=red>WalkTo fail. Wrong parameter. </color>");
        }
    }

    void GoTo(){
        // The public target is used as is, with all three axes.
        Debug.Log("Walk");
        WalkTo(target);
    }

    void Megfordul(){
        Vector3 sc = gameObject.transform.localScale;
        sc.x *= -1;
        gameObject.transform.localScale = sc;
    }

    bool ISeeLeft() {
        // A scale of zero counts as facing left, because only a strictly positive x is treated as
        // facing right.
        if (gameObject.transform.localScale.x > 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    bool TargetIsLeft(float targX){
        // An equal x returns false, so a target straight above or below counts as being to the
        // right.
        if(targX < gameObject.transform.position.x) {
            return true;
        }else {
            return false;
        }
    }
}
