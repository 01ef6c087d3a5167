/*
 * Exercises the heroine's other forms: the fly head and fly, the worm, the tied-up form and the
 * carried corpse. Each test starts a level with NewGame, builds the scene pieces it needs with Obj
 * and Zone, places the heroine with Stand, drives her through joystick touches on finger 0 and
 * button presses on finger 1, and advances simulated time with Run before checking state. The
 * helpers keep no state of their own. They reach the game only through its static instances
 * (Player.instance, CamControll.instance, TheGame), which the base class rebuilds for every test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 20: the heroine's other forms on the first level. The charm at x 20 (legyKabalaHely) turns
/// her into the fly; the worm, the tied-up form, the corpse and their zones are built beside her
/// the way their scenes hold them. Touches are on the stand-in's 1280x720 screen (joystick centre
/// 150, 150); animation events are sent as the animations would send them.
/// </summary>
public class FormTests : EngineTest
{
    /// <summary>
    /// Joystick centre in screen pixels; the tests push the stick by adding x offsets such as +60
    /// (right), -60 (left) or +140 (a harder push).
    /// </summary>
    static readonly Vector2 joy = new Vector2(150, 150);
    /// <summary>
    /// Read on every access, so it follows whichever Player is the current instance.
    /// </summary>
    static Player Niki => Player.instance;
    /// <summary>
    /// Looks the object up by name on each call; if nothing has that name, GameObject.Find returns
    /// null and the property access throws.
    /// </summary>
    static Vector2 ScreenOf(string name) => Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
    static void Run(float seconds) => EngineHost.Run(seconds);
    /// <summary>
    /// Teleports her and then lets 0.1 s pass, so trigger and physics callbacks for the new spot
    /// have run before the caller asserts.
    /// </summary>
    static void Stand(float x, float y = 2) { Niki.transform.position = new Vector3(x, y, 0); Run(0.1f); }
    /// <summary>
    /// A null position lifts the finger; the touch state then holds for the given seconds of
    /// simulated time.
    /// </summary>
    static void Touch(int finger, Vector2? at, float seconds = 0.1f) { Input.SetTouch(finger, at); Run(seconds); }
    /// <summary>
    /// Uses finger 1, so a joystick touch on finger 0 stays as it was; press and release each last
    /// 0.05 s.
    /// </summary>
    static void Jump() { Touch(1, ScreenOf("buttonA"), 0.05f); Touch(1, null, 0.05f); }
    /// <summary>
    /// Quick saving counts as available exactly when the button's collider is enabled.
    /// </summary>
    static bool QuickSaveOn => GameObject.Find("QuickSaveButton").GetComponent<BoxCollider2D>().enabled;

    /// <summary>
    /// The object is created inactive, so the caller can fill in component fields before any
    /// start-up code runs; the caller must call SetActive(true) itself.
    /// </summary>
    static GameObject Obj(string name, float x, float y, params Type[] parts)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        foreach (Type t in parts) g.AddComponent(t);
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>A trigger zone the heroine walks into that shows and hides objects.</summary>
    static TriggerZone Zone(string name, float x, GameObject show, GameObject hide = null)
    {
        // The zone is placed at y 2, the default height used by Stand, so Stand(x) puts her inside
        // it.
        TriggerZone z = Obj(name, x, 2, typeof(BoxCollider2D), typeof(TriggerZone)).GetComponent<TriggerZone>();
        z.GetComponent<BoxCollider2D>().isTrigger = true;
        // All four item lists are empty, so the zone puts no item conditions on entering and
        // changes no items.
        z.haveItems = new List<ShortItem>(); z.dontHaveItems = new List<ShortItem>();
        z.removeItems = new List<ShortItem>(); z.addItems = new List<ShortItem>();
        // When hide is omitted, the disable list holds a single null entry rather than being
        // empty.
        z.enableObjects = new List<GameObject> { show }; z.disableObjects = new List<GameObject> { hide };
        z.saveInventory = z.loadInventory = string.Empty;
        // The zone is activated last, after every list has been set.
        z.gameObject.SetActive(true);
        return z;
    }

    // ---- The fly head and the fly ----

    [Fact]
    public void FlyHeadTurnsBackIntoTheHeroineWhenItsAnimationEnds()
    {
        NewGame();
        // x 20 is the charm spot named in the class summary; the tap there starts the fly.
        Stand(20);
        Tap();
        // Right after the tap the camera follows the head, so the head is taken from the camera
        // target.
        GameObject head = CamControll.instance.target;
        Assert.NotNull(head.GetComponent<NikiFlyHead>());
        Assert.False(QuickSaveOn);

        // The head's own animation calls TurnBack when it ends.
        Run(3.1f);

        Assert.Equal(Player.State.Natural, Niki.state);
        Assert.True(Niki.enabled && Niki.myTorzo.activeSelf && Niki.GetComponent<Collider2D>().enabled);
        Assert.Same(Niki.gameObject, CamControll.instance.target);
        // Compared with == so that Unity's destroyed-object check applies; Assert.Null tests only
        // the plain reference and would not see a destroyed object as null.
        Assert.True(head == null);
        Assert.Equal(200, Niki.blackCloud.emitted);
        Assert.Equal(2.2f, Niki.transform.position.y, 3);
        Assert.True(TheGame.canSave);
        // After the first flight the special save firstTimeFly holds the string "false".
        Assert.Equal("false", TheGame.curSave.GetSpecialSave("firstTimeFly"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void FlyBurstsOnTheCrystalAndTheGameIsOver()
    {
        NewGame();
        // The firstTimeFly flag is set to "false" before the flight, so this run starts the way a
        // later flight does.
        TheGame.curSave.AddSpecialSave("firstTimeFly", "false");
        // The crystal sits 2.5 units right of the charm; as a kinematic trigger it reports contact
        // with the fly, and physics does not push it.
        GameObject crystal = Obj("kristaly", 22.5f, 2, typeof(Animator), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Kristaly));
        crystal.GetComponent<BoxCollider2D>().isTrigger = true;
        crystal.GetComponent<Rigidbody2D>().isKinematic = true;
        crystal.SetActive(true);
        Stand(20);
        Tap();
        // The fly is captured before it moves, so the test can check later that it was destroyed.
        NikiLegy fly = NikiLegy.instance;

        // Half a second of rightward push flies it into the crystal.
        Touch(0, joy + new Vector2(60, 0), 0.5f);

        Assert.True(fly == null);
        NikiLegyExplode burst = GameObject.Find("flyExplode(Clone)").GetComponent<NikiLegyExplode>();
        // The burst appears between x 21 and 22, short of the crystal's centre at 22.5.
        Assert.InRange(burst.transform.position.x, 21, 22);
        Assert.All(burst.parts, p => Assert.NotEqual(Vector2.zero, p.GetComponent<Rigidbody2D>().velocity));
        Assert.True(Niki.health < 1);
        Assert.False(Niki.gameObject.activeSelf);
        // Death by the crystal leaves no ragdoll, unlike the hit in the corpse test.
        Assert.Null(GameObject.Find("ragDoll(Clone)"));
        Assert.False(TheGame.canSave);
        // The burst is gone after 2.2 s; the GameOver scene is active 2 s after that, 4.2 s after
        // impact.
        Run(2.2f);
        Assert.True(burst == null);
        Run(2);
        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        Assert.Empty(Errors);
    }

    /// <summary>Nothing in the scripts adds PlayerFly_gif: it sits on a flying figure in a scene,
    /// aimed at a target there, and pushes itself toward the target every frame.</summary>
    [Fact]
    public void GifFlyPushesItselfTowardItsTarget()
    {
        NewGame();
        // The target is 6 units right of the flyer at the same height, so the direction toward it
        // is (1, 0).
        GameObject target = Obj("gifTarget", 26, 8, typeof(BoxCollider2D));
        GameObject flyer = Obj("gifFly", 20, 8, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(PlayerFly_gif));
        PlayerFly_gif gif = flyer.GetComponent<PlayerFly_gif>();
        gif.target = target;
        gif.way = Vector3.right;
        target.SetActive(true);
        flyer.SetActive(true);

        Run(1);
        Assert.Equal(1, gif.way.x, 3);
        Vector2 v = flyer.GetComponent<Rigidbody2D>().velocity;
        // Checked to 2 decimals: each physics step sets the velocity to flySpeed scaled by the
        // fixed time step.
        Assert.Equal(gif.flySpeed * Time.fixedDeltaTime, v.x, 2);
        Assert.Equal(0, v.y, 3);

        // The target is moved below the flyer; after 4 s the direction has turned fully downward,
        // way.y -1.
        target.transform.position = new Vector3(20, 2, 0);
        Run(4);
        Assert.Equal(-1, gif.way.y, 3);
        Assert.True(flyer.GetComponent<Rigidbody2D>().velocity.y < 0);

        // Touching the target bounces it back, and it turns toward the target again only gradually.
        target.transform.position = new Vector3(20, 7.5f, 0);
        Run(0.1f);
        Assert.True(gif.way.y > 0);
        Assert.Empty(Errors);
    }

    // ---- The worm ----

    [Fact]
    public void WormZoneTurnsHerIntoTheWormThatCrawlsKicksAndCannotSave()
    {
        NewGame();
        // The worm waits inactive at (34, 0.5) until the zone enables it.
        NikiWorm worm = Obj("nikiWorm", 34, 0.5f, typeof(BoxCollider2D), typeof(Animator), typeof(AudioSource), typeof(NikiWorm)).GetComponent<NikiWorm>();
        worm.myAnimator = worm.GetComponent<Animator>();
        worm.kuszikHang = worm.GetComponent<AudioSource>();
        worm.niki = Niki.gameObject;
        // The kick animation kicks at its end.
        worm.myAnimator.OnTrigger("kick", "Kick", 0.3f);
        // The table stands 2 units right of the worm, within reach of its kick; the bottle's
        // rigidbody starts at the world origin.
        FaAsztal table = Obj("faAsztal", 36, 1, typeof(BoxCollider2D), typeof(ObjectShaker), typeof(AudioSource), typeof(FaAsztal)).GetComponent<FaAsztal>();
        table.shaker = table.GetComponent<ObjectShaker>();
        table.koppanHang = table.GetComponent<AudioSource>();
        table.bottleRigid = new GameObject("uveg").AddComponent<Rigidbody2D>();
        table.gameObject.SetActive(true);
        // Entering at x 33 enables the worm and disables the heroine.
        Zone("kukacZona", 33, worm.gameObject, Niki.gameObject);

        Stand(33);

        Assert.False(Niki.gameObject.activeSelf);
        Assert.Same(worm.gameObject, Player.tempPlayer);
        Assert.Same(worm.gameObject, CamControll.instance.target);
        // The info text must contain "rugsz".
        Assert.Contains("rugsz", CamControll.instance.infoText.text);
        Assert.False(TheGame.canSave || QuickSaveOn);
        // A click on the quick-save button while in worm form must write no save file.
        Program.Do("click QuickSaveButton");
        Assert.Empty(Saves());

        Touch(0, joy + new Vector2(60, 0), 1);
        // After one second of pushing right she is at 34 + speed (checked to 1 decimal), so speed
        // is in units per second.
        Assert.Equal(34 + worm.speed, worm.transform.position.x, 1);
        Assert.Equal(1, worm.myAnimator.GetInteger("state"));
        Touch(0, null, 0.05f);
        Assert.Equal(0, worm.myAnimator.GetInteger("state"));
        // With the stick released, the jump button triggers the kick.
        Jump();
        Assert.True(worm.myAnimator.GetBool("kick"));
        // Waits the 0.3 s after which the kick event fires.
        Run(0.3f);
        Assert.True(table.shaker.shaking);
        // The kick shakes the table and moves the bottle 0.2 units to the left of where it
        // started.
        Assert.Equal(-0.2f, table.bottleRigid.transform.position.x, 3);

        // One second of pushing left flips the worm, shown by a negative x scale, and takes it
        // back to x 34.
        Touch(0, joy + new Vector2(-60, 0), 1);
        Assert.True(worm.transform.localScale.x < 0);
        Assert.Equal(34, worm.transform.position.x, 1);
        Assert.Empty(Errors);
    }

    // ---- Tied up ----

    [Fact]
    public void TiedUpHeroineSwingsAndJumpsFreeOnlyInTheEscapeZone()
    {
        NewGame();
        // The hook hangs 3 units above the tied form. The form is parented to the hook while
        // keeping its world position, and it is kinematic, so it moves only with the hook.
        GameObject hook = Obj("kampo", 40, 9, typeof(Rigidbody2D), typeof(BoxCollider2D));
        NikiKotozott tied = Obj("nikiKotozott", 40, 6, typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource), typeof(NikiKotozott)).GetComponent<NikiKotozott>();
        tied.transform.SetParent(hook.transform, true);
        tied.GetComponent<Rigidbody2D>().isKinematic = true;
        tied.myAnimator = tied.GetComponent<Animator>();
        tied.kampoRigid = hook.GetComponent<Rigidbody2D>();
        tied.kampoCollider = hook.GetComponent<Collider2D>();
        // The hook's collider starts off; entering the zone turns it on.
        tied.kampoCollider.enabled = false;
        tied.lancHang = tied.GetComponent<AudioSource>();
        // A clip is assigned so that isPlaying can report the chain sound.
        tied.lancHang.clip = new AudioClip("lanc", 1);
        GameObject escape = Obj("escapeZone", 44, 6, typeof(BoxCollider2D));
        escape.GetComponent<BoxCollider2D>().isTrigger = true;
        // The crate is 4 units past the escape zone, where she lands after dropping free. When it
        // breaks it re-enables the heroine; it has no particle emitters.
        Torheto crate = Obj("lada", 48, 6, typeof(BoxCollider2D), typeof(Torheto)).GetComponent<Torheto>();
        crate.tag = "torheto";
        crate.GetComponent<BoxCollider2D>().isTrigger = true;
        crate.emitters = new ParticleSystem[0];
        crate.enableObjects = new[] { Niki.gameObject };
        foreach (GameObject g in new[] { hook, escape, crate.gameObject }) g.SetActive(true);
        // This zone has no hide object, yet the heroine ends up inactive once she steps in.
        Zone("kotozottZona", 38, tied.gameObject);

        Stand(38);
        Assert.False(Niki.gameObject.activeSelf);
        Assert.True(tied.kampoCollider.enabled);
        Assert.Same(tied.gameObject, CamControll.instance.target);
        Assert.False(TheGame.canSave || QuickSaveOn);

        // Animator state values: pushing right gives 3, pushing left 2, and releasing 1.
        Touch(0, joy + new Vector2(60, 0), 0.5f);
        Assert.Equal(3, tied.myAnimator.GetInteger("state"));
        Assert.True(tied.kampoRigid.velocity.x > 0 && tied.lancHang.isPlaying);
        Touch(0, joy + new Vector2(-60, 0), 1);
        Assert.Equal(2, tied.myAnimator.GetInteger("state"));
        Assert.True(tied.kampoRigid.velocity.x < 0);
        Touch(0, null);
        Assert.Equal(1, tied.myAnimator.GetInteger("state"));

        // Outside the escape zone the jump only sets ugrik, and she stays on the hook.
        Jump();
        Assert.True(tied.myAnimator.GetBool("ugrik"));
        Assert.Same(hook.transform, tied.transform.parent);
        // The swing carries her over the escape zone; a kick there drops her free.
        hook.transform.position = new Vector3(44, 9, 0);
        Run(0.1f);
        Jump();
        // Inside the escape zone the kick unparents her and makes her dynamic, so she falls.
        Assert.Null(tied.transform.parent);
        Assert.False(tied.GetComponent<Rigidbody2D>().isKinematic);

        // She falls onto the crate and breaks it.
        tied.transform.position = new Vector3(48, 6, 0);
        Run(0.1f);
        Assert.False(crate.gameObject.activeSelf || tied.gameObject.activeSelf);
        Assert.True(CamControll.instance.source.isPlaying);
        Assert.True(Niki.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    // ---- Carrying the corpse ----

    /// <summary>The corpse lying on the floor at x 14: a use point that hands her the corpse.</summary>
    static GameObject Corpse()
    {
        // The corpse item is registered in the game's item list before the use point is built.
        TheGame.instance.items.Add(new Item("ozTetem", 1, null, null, "Őz tetem", "Egy döglött őz."));
        GameObject lying = null;
        EngineHost.Build(() =>
        {
            PlayerActivator use = Obj("ozTetemHely", 14, 2, typeof(BoxCollider2D), typeof(PlayerActivator)).GetComponent<PlayerActivator>();
            use.GetComponent<BoxCollider2D>().isTrigger = true;
            use.thisItem = new ShortItem("ozTetem", 1);
            use.textCanvas = Obj("textCanvas", 14, 4, typeof(RectTransform), typeof(Canvas));
            GameObject text = Obj("text", 14, 4, typeof(RectTransform), typeof(Text));
            text.transform.SetParent(use.textCanvas.transform, false);
            text.SetActive(true);
            // The lying corpse is a child of the use point, so it stops being active in the
            // hierarchy when the use point is deactivated.
            lying = Obj("ozTetemFekszik", 14, 1, typeof(SpriteRenderer));
            lying.transform.SetParent(use.transform, true);
            lying.SetActive(true);
            use.gameObject.SetActive(true);
        });
        // Stands on the use point, taps, and waits 3 s so the pick-up has finished before
        // returning.
        Stand(14);
        Tap();
        Run(3);
        return lying;
    }

    [Fact]
    public void TapPicksUpTheCorpseAndTheZoneDropsIt()
    {
        NewGame();
        GameObject lying = Corpse();

        Assert.True(Niki.ozTetem);
        Assert.False(lying.activeInHierarchy);
        Transform carried = Niki.myTorzo.transform.Find("ozTetem(Clone)");
        // The carried copy sits at a fixed local offset on her torso.
        Assert.Equal(new Vector3(0.26f, 0.24f, 0), carried.localPosition);
        Assert.False(TheGame.canSave || QuickSaveOn);
        // Carrying it she neither runs nor jumps.
        Touch(0, joy + new Vector2(140, 0), 0.3f);
        Assert.False(Niki.running);
        Touch(0, null);
        Jump();
        Assert.Equal(Vector2.zero, Niki.GetComponent<Rigidbody2D>().velocity);

        // No object is shown by this zone (the enable list holds null); dropOzTetem alone drops
        // the corpse.
        TriggerZone drop = Zone("ozTetemLerakas", 17, null);
        drop.dropOzTetem = true;
        Stand(17);
        Run(3);

        Assert.False(Niki.ozTetem);
        // Compared with == so that the destroyed carried copy counts as null.
        Assert.True(carried == null);
        Assert.True(Niki.canJump && Niki.canRun && Niki.canHide);
        Assert.True(TheGame.canSave && QuickSaveOn);
        // After the drop, the special save "oztetem" holds "false".
        Assert.Equal("false", TheGame.curSave.GetSpecialSave("oztetem"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void CarryingTheCorpseSheCannotFlyAndDyingLeavesItsBody()
    {
        NewGame();
        Corpse();

        // Tapping at the charm while carrying the corpse spawns no fly. She stays Natural and says
        // one of the cookbook's default fail lines.
        Stand(20);
        Tap();
        // Records the carried copy's world position before death, so the body can be checked
        // against it.
        Vector3 carried = Niki.myTorzo.transform.Find("ozTetem(Clone)").position;
        Assert.Equal(Player.State.Natural, Niki.state);
        Assert.Null(GameObject.Find("flyNiki(Clone)"));
        Assert.Contains(Niki.textingCanvas.myText.text, TheGame.instance.cookBook.defaultFails);

        // A hit of 4 damage kills her: the corpse's ragdoll appears where the carried copy was,
        // and her own ragdoll appears too.
        Niki.AddDamage(4, Player.DieOf.Hit);
        Run(0.1f);
        GameObject body = GameObject.Find("ozTetemRagDoll(Clone)");
        Assert.Equal(carried, body.transform.position);
        Assert.False(Niki.ozTetem);
        Assert.NotNull(GameObject.Find("ragDoll(Clone)"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void CorpseCarriedIntoAnAutoSaveIsCarriedAgainAfterLoadingWithSavingOff()
    {
        NewGame();
        Corpse();
        // The autosave zone stands at x 17, the drop spot of the other test; walking onto it with
        // the corpse writes exactly one auto_*.sav file.
        GameObject autoSave = Obj("autoMentes", 17, 2, typeof(BoxCollider2D), typeof(AutoSaveZone));
        autoSave.GetComponent<BoxCollider2D>().isTrigger = true;
        autoSave.SetActive(true);
        Stand(17);
        Assert.Single(Saves("auto_*.sav"));

        // Loading the latest save and running 0.5 s puts the corpse back on her torso, and saving
        // stays off.
        new GameLoader().LoadLatest();
        Run(0.5f);

        Assert.True(Niki.ozTetem);
        Assert.NotNull(Niki.myTorzo.transform.Find("ozTetem(Clone)"));
        Assert.False(TheGame.canSave || QuickSaveOn);
        Assert.Empty(Errors);
    }
}
