/*
 * Checks creature and hazard behaviours on the first level through the stub engine. Each test
 * calls NewGame, builds one creature or hazard near the heroine with Obj, Child, Creature or
 * Hitbox, and lets Fill supply its unset public fields. It then advances time with Run, Stand or
 * EngineHost.Step and checks states, animator parameters, sounds and scene changes.
 * Physics2D.Simulate reports Enter only on the first step a pair overlaps, so helpers such as
 * Strike move objects away and back to make a fresh contact. The constructor seeds Random, and
 * some tests reseed it after NewGame.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

/// <summary>
/// Jobs 33-36: the creatures and hazards, each built beside the heroine on the first level the way
/// its scene holds it. The heroine stands at (0, 2) facing left; the blade, lamp and shield are in
/// her hand there. Animation events are sent as the animations would send them.
/// </summary>
public class CreatureTests : EngineTest
{
    /// <summary>
    /// Each test gets the same random sequence. Tests that need another sequence reseed after
    /// NewGame.
    /// </summary>
    public CreatureTests() => Random.InitState(1);
    static Player Niki => Player.instance;
    static string Scene => SceneManager.GetActiveScene().name;
    static void Run(float seconds) => EngineHost.Run(seconds);
    /// <summary>
    /// The heroine is placed directly, then time runs 0.1 s so overlap checks send Enter or Exit
    /// for her new place. y defaults to 2, her height on the level.
    /// </summary>
    static void Stand(float x, float y = 2) { Niki.transform.position = new Vector3(x, y, 0); Run(0.1f); }
    /// <summary>
    /// Projects a named scene object's world position through the main camera; HoldB uses it to
    /// press the on-screen B button.
    /// </summary>
    static Vector2 ScreenOf(string name) => Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
    /// <summary>
    /// Touch 1 is put on the B button while down and cleared with null when up. The 0.05 s run lets
    /// the press or release be read before the test goes on.
    /// </summary>
    static void HoldB(bool down) { Input.SetTouch(1, down ? ScreenOf("buttonB") : null); Run(0.05f); }

    static GameObject Obj(string name, float x, float y, params Type[] parts)
    {
        GameObject g = new GameObject(name);
        foreach (Type t in parts) g.AddComponent(t);
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// SetParent with false keeps the child's local values, so it sits at local (0, 0, 0), on its
    /// parent. Callers set localPosition afterwards to offset it.
    /// </summary>
    static GameObject Child(Component parent, string name, params Type[] parts)
    {
        GameObject g = Obj(name, 0, 0, parts);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// Fill answers a field of one of these types with a new child that holds one component of that
    /// type.
    /// </summary>
    static readonly Type[] partTypes = { typeof(AudioSource), typeof(ParticleSystem), typeof(Transform), typeof(Light), typeof(Rigidbody2D), typeof(Image), typeof(ObjectShaker) };

    /// <summary>Gives each unset part field its own animator, body or collider, or a plain child
    /// (inactive for an object field), and sounds a one-second clip.</summary>
    static T Fill<T>(T c) where T : Component
    {
        // Only public instance fields are visited. HideInInspector fields are skipped, and so is
        // any field that already holds a value, except a Unity object that compares equal to null,
        // which is filled again.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object v = f.GetValue(c);
            if (f.GetCustomAttribute<HideInInspector>() != null || (v != null && !(v is UnityEngine.Object o && o == null))) continue;
            Type t = f.FieldType;
            // Parts are chosen by field type in this order. A clip field gets a new one-second
            // clip named after the field, and a GameObject field gets a child of that name.
            // Collider2D, Animator and Rigidbody2D fields take the component already on the same
            // object when there is one. A partTypes field gets a new child carrying that
            // component. Any other type gives null, and the field is left as it was.
            object part = t == typeof(AudioClip) ? new AudioClip(f.Name, 1)
                : t == typeof(AudioClip[]) ? new[] { new AudioClip(f.Name, 1) }
                : t == typeof(GameObject) ? Child(c, f.Name)
                : (typeof(Collider2D).IsAssignableFrom(t) || t == typeof(Animator) || t == typeof(Rigidbody2D)) && c.GetComponent(t) != null ? c.GetComponent(t)
                : partTypes.Contains(t) ? Child(c, f.Name, t).GetComponent(t) : null;
            // GameObject children start inactive, so a test can see a creature switch them on.
            if (part is GameObject g) g.SetActive(false);
            // An AudioSource child also gets a one-second clip named after the field, so it has
            // something to play.
            if (part is AudioSource a) a.clip = new AudioClip(f.Name, 1);
            if (part != null) f.SetValue(c, part);
        }
        return c;
    }

    /// <summary>A creature with an animator and a box collider, its parts filled.</summary>
    static T Creature<T>(string name, float x, float y, float w = 1, float h = 1, string tag = "enemy", bool trigger = false, bool body = false) where T : Component
    {
        GameObject g = Obj(name, x, y, typeof(Animator));
        g.tag = tag;
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        if (body) g.AddComponent<Rigidbody2D>().isKinematic = true;
        return Fill(g.AddComponent<T>());
    }

    /// <summary>A collider that forwards its enter message to the owner under another name.</summary>
    static GameObject Hitbox(Component owner, string message, float x, float y, bool trigger = true)
    {
        // The hitbox is a child of the owner, so an owner with a Rigidbody2D shares it. Simulate
        // never pairs the two, and messages the hitbox receives are also delivered to the owner's
        // object.
        GameObject g = Child(owner, message, typeof(BoxCollider2D), typeof(SendColliderData));
        g.transform.localPosition = new Vector3(x, y, 0);
        g.GetComponent<BoxCollider2D>().isTrigger = trigger;
        SendColliderData s = g.GetComponent<SendColliderData>();
        s.targetObj = owner.gameObject;
        // Stay gets an empty name and only one enter name is set, chosen by trigger: a trigger
        // hitbox names the trigger enter, a solid one the collision enter.
        s.specialStayMessage = string.Empty;
        s.specialTriggerEnterMessage = trigger ? message : string.Empty;
        s.specialCollisionEnterMessage = trigger ? string.Empty : message;
        return g;
    }

    /// <summary>
    /// Reads the Animator integer named state; tests compare it with the numbers the creatures set.
    /// </summary>
    static int State(Component c) => c.GetComponent<Animator>().GetInteger("state");

    /// <summary>Swings the weapon with B and brings the creature into the blade during the swing.</summary>
    static void Strike(string weapon, Component target)
    {
        // A weapon is equipped only when none is held, followed by a 0.1 s wait; a weapon already
        // in hand is kept even if it is another kind.
        if (Niki.myWeapon == null) { Niki.AddWeapon(weapon); Run(0.1f); }
        Vector3 blade = Niki.myWeapon.transform.position;
        // The target is lifted 6 units above the blade so it is clear when B goes down, then
        // dropped onto the blade during the swing. Because Simulate sends Enter only to a pair
        // that did not overlap on the step before, this also gives a fresh hit to a target an
        // earlier Strike left on the blade.
        target.transform.position = blade + new Vector3(0, 6, 0);
        HoldB(true);
        // From here to the return, 0.65 s pass (0.1 + 0.05 + 0.5), which later timing checks rely
        // on.
        target.transform.position = blade;
        Run(0.1f);
        HoldB(false);
        Run(0.5f);
    }

    /// <summary>Drags an inventory item with the mouse and lets it go over a world point.</summary>
    static void Drag(string itemId, Vector3 onto)
    {
        // Picks the inventory slot whose item has the given id; First throws when no slot holds
        // it, which fails the test.
        Slot slot = GameObject.FindGameObjectsWithTag("slot").Select(s => s.GetComponent<Slot>()).First(s => s.myItem?.id == itemId);
        // Each step is its own frame: press over the slot, move to the target point, then release,
        // so press, drag and drop are seen separately.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(slot.transform.position)); EngineHost.Step();
        Input.SetMouseButton(0, true); EngineHost.Step();
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(onto)); EngineHost.Step();
        Input.SetMouseButton(0, false); Run(0.05f);
    }

    // ---- Job 33: spiders ----

    [Fact]
    public void SpiderRunsAtTheHeroineAndCarriesHerOff()
    {
        NewGame();
        // The spider is 12 units right of the heroine at her height and has 1.5 s to reach her.
        Spider s = Creature<Spider>("spider", 12, 2);
        Run(0.1f);
        Assert.Equal(2, State(s));

        Run(1.5f);
        Assert.False(Niki.gameObject.activeSelf);
        Assert.True(s.aSource.isPlaying);
        // The rag doll that replaces her should hang from the spider's attachObj.
        Assert.Same(s.attachObj, RagDoll.instance.mainBody.transform.parent);
        Run(4);
        Assert.Equal("GameOver", Scene);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SpiderEatsTheBaitInItsWebAndDies()
    {
        NewGame();
        // body: true gives the spider a kinematic Rigidbody2D. The bait at (9, 6) is 3 units left
        // of it on the same row: a trigger tagged spiderFood with a child renderer that the catch
        // should hide.
        Spider s = Creature<Spider>("spider", 12, 6, body: true);
        s.spiderFoodObj = EngineHost.Prefab("kaja", g => g.AddComponent<SpriteRenderer>());
        s.deadBody = Obj("halottPok", 0, 6);
        s.deadBody.SetActive(false);
        GameObject bait = Obj("legy", 9, 6, typeof(BoxCollider2D));
        bait.tag = "spiderFood";
        bait.GetComponent<BoxCollider2D>().isTrigger = true;
        SpriteRenderer look = Child(bait.transform, "kep", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        Run(1);
        Assert.Equal(5, State(s));

        // After CatchFood a child named food should be in foodSocket. Die and SpiderDieingSounds
        // should then give state 4, and SpiderDied plus 0.1 s should swap the spider for deadBody
        // at the same x.
        s.SendMessage("CatchFood");
        Assert.Equal("food", s.foodSocket.transform.GetChild(0).name);
        Assert.False(look.enabled);
        s.SendMessage("Die");
        s.SendMessage("SpiderDieingSounds");
        Assert.Equal(4, State(s));
        Assert.False(bait.activeSelf);
        Assert.True(s.dieingSoundSource.isPlaying);
        s.SendMessage("SpiderDied");
        Run(0.1f);
        Assert.True(s.deadBody.activeSelf && !s.gameObject.activeSelf && s.foodSocket == null);
        Assert.Equal(s.transform.position.x, s.deadBody.transform.position.x);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(7, false)]
    public void SpiderTurnsOnlyToAHeroineCloseBehindIt(float x, bool turns)
    {
        NewGame();
        Spider s = Creature<Spider>("spider", x, 2);
        // Both rows start the spider at scale -1 with walkingChance 0. Since the heroine stands at
        // x 0, she is 3 units away in one row and 7 in the other. Only the nearer row expects the
        // flip to 1 and her death.
        s.transform.localScale = new Vector3(-1, 1, 1);
        s.state = Spider.SpiderState.IDLE;
        s.walkingChance = 0;
        Run(1);
        Assert.Equal(turns ? 1 : -1, s.transform.localScale.x);
        Assert.Equal(!turns, Niki.gameObject.activeSelf);
    }

    [Fact]
    public void SpiderWalksOnPastTheCollidersOfItsOwnBody()
    {
        NewGame();
        Spider s = Creature<Spider>("spider", 12, 2, body: true);
        s.attack = false;
        // The trigger child shares the spider's Rigidbody2D, so Simulate never pairs it with the
        // spider's own box, while ray and box queries can still return it. The spider should still
        // face 1 and get from x 12 to below 11 within a second.
        Child(s, "labak", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;
        Run(1);
        Assert.Equal(1, s.transform.localScale.x);
        Assert.True(s.transform.position.x < 11);
    }

    [Fact]
    public void SmallSpiderBitesOnceThenDiesToTheBlade()
    {
        NewGame();
        SmallSpider s = Creature<SmallSpider>("smallSpider", -2.5f, 1);
        // Facing -1 at (-2.5, 1), 2.5 units left of the heroine, the small spider is put in Walk
        // and should switch to Jump within 0.1 s.
        s.transform.localScale = new Vector3(-1, 1, 1);
        s.emitters = new[] { Child(s, "ver", typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
        s.curState = SmallSpider.SmallSpiderState.Walk;
        Run(0.1f);
        Assert.Equal(SmallSpider.SmallSpiderState.Jump, s.curState);
        s.transform.position = Niki.transform.position; // where the leap lands
        Run(0.5f);
        // One bite takes her health from 4 to 3 and should leave the spider no longer agressive
        // before the blade strike.
        Assert.Equal(3, Niki.health);
        Assert.True(s.catchSound.isPlaying && !s.agressive);

        Strike("matchete", s);
        Assert.False(s.gameObject.activeSelf);
        Assert.True(s.smashSound.isPlaying && s.emitters[0].isPlaying);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SpiderBossKillsTheHeroineUnlessSheWearsItsArmour(bool armour)
    {
        NewGame();
        // The first armour object is set before the boss exists, so the boss sees her with or
        // without it from its first frame.
        Niki.spiderArmors[0].SetActive(armour);
        // The boss is a 6×4 trigger at x 8 with a kinematic body. Its leg child sits 5 units up,
        // out of her reach, until the test moves it onto her.
        SpiderBoss b = Creature<SpiderBoss>("spiderBoss", 8, 2, 6, 4, trigger: true, body: true);
        b.firstLeg = Child(b, "leg", typeof(BoxCollider2D));
        b.firstLeg.transform.localPosition = new Vector3(0, 5, 0);
        Run(1.5f);
        Assert.Equal(armour ? SpiderBoss.SpiderBossState.SPEAK : SpiderBoss.SpiderBossState.ATTACK, b.state);
        Assert.Equal(armour, b.dialogZone.activeSelf);
        if (armour) return;

        // Putting the leg on her gives the overlap that should carry her off, with the rag doll's
        // main body parented to the leg.
        b.firstLeg.transform.position = Niki.transform.position;
        Run(0.1f);
        Assert.Equal(3, State(b));
        Assert.False(Niki.gameObject.activeSelf);
        Assert.Same(b.firstLeg.transform, RagDoll.instance.mainBody.transform.parent);
        Run(4);
        Assert.Equal("GameOver", Scene);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SpiderBossDeathDropsTheFlyChunkThatBurstsOnTheGround()
    {
        NewGame();
        SpiderBoss b = Creature<SpiderBoss>("spiderBoss", 10, 2, body: true);
        b.speed = 0;
        Transform leg = b.transform;
        // Builds four nested children in the listed order. leg ends as the deepest,
        // spiderBoss_leg1c, which AttachPotroh is expected to use as the chunk's parent.
        foreach (string part in new[] { "spiderBoss_fejtor", "spiderBoss_leg1a", "spiderBoss_leg1b", "spiderBoss_leg1c" }) leg = Child(leg, part).transform;
        FlyChunk chunk = Fill(Obj("fatFly_chunk", 10, 4, typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(FlyChunk)).GetComponent<FlyChunk>());
        // The chunk starts held, with its collider off and its body kinematic, so DetachPotroh can
        // be seen turning both back.
        chunk.pcollider.enabled = false;
        chunk.rbody.isKinematic = true;
        chunk.potroh.SetActive(true);
        PokPete egg = Creature<PokPete>("pete", 0, 0);
        egg.transform.SetParent(Child(b, "petek").transform, false);
        egg.particles = new ParticleSystem[0];
        b.petek = new[] { egg };
        // The dead boss starts inactive under Main/SaveMe, and the door ajto01 has its Ajto
        // disabled, so Die can be seen enabling both.
        GameObject dead = Obj("SpiderBoss_dead", 0, 0);
        dead.transform.SetParent(GameObject.Find("Main/SaveMe").transform);
        dead.SetActive(false);
        Ajto door = GameObject.Find("ajto01").GetComponent<Ajto>();
        door.enabled = false;
        Run(0.1f);

        b.SendMessage("AttachPotroh");
        Assert.Same(leg, chunk.transform.parent);
        // Attaching emits 100 slash particles. Landing at y 0.5 should raise the total to 1100, so
        // the burst adds 1000.
        Assert.Equal(100, chunk.slashParticle.emitted);
        b.SendMessage("DetachPotroh");
        Assert.Null(chunk.transform.parent);
        Assert.True(chunk.pcollider.enabled && !chunk.rbody.isKinematic);
        Assert.True(b.bossSound.isPlaying && b.bossSound.clip == b.dieClip && b.dieingParticles.isPlaying);
        b.SendMessage("PeteTores");
        Assert.True(egg.enableObj.activeSelf && !egg.gameObject.activeSelf);
        b.SendMessage("Die");
        Assert.True(dead.activeSelf && door.enabled);
        Assert.False(b.gameObject.activeSelf);

        chunk.transform.position = new Vector3(10, 0.5f, 0);
        Run(0.1f);
        Assert.False(chunk.potroh.activeSelf);
        Assert.Equal(1100, chunk.slashParticle.emitted);
        Run(2);
        // Unity-style equality with null holds once the chunk has been destroyed within two
        // seconds of bursting.
        Assert.True(chunk == null);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SpiderShadowFadesAwaySoonerInTheHandLampsBeam()
    {
        NewGame();
        Niki.AddWeapon("handLamp");
        // The hand lamp is added but not switched on. The shadow starts 6 units left of her and is
        // expected past x -9 by 2 s, partly faded by 4 s and destroyed by 5.2 s.
        SpiderShadow s = Creature<SpiderShadow>("spiderShadow", -6, 2);
        SpriteRenderer look = s.gameObject.AddComponent<SpriteRenderer>();
        Run(2);
        Assert.False(Niki.lightOn);
        Assert.True(s.transform.position.x < -9);
        Run(2);
        Assert.InRange(look.color.a, 0.01f, 0.99f);
        Run(1.2f);
        Assert.True(s == null);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(true, false, true)]
    [InlineData(false, false, false)]
    [InlineData(false, true, true)]
    public void SpiderEggHatchesAsTheHeroineComesOrGoes(bool odafele, bool leave, bool hatches)
    {
        NewGame();
        // She first stands far left at -25, so the egg at x 8 starts with her away; odafele is set
        // only after the egg's first 0.1 s.
        Stand(-25);
        PokPete egg = Creature<PokPete>("pete", 8, 1);
        egg.torik = true;
        egg.tavRand = 0;
        egg.particles = new[] { Child(egg, "por", typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
        Run(0.1f);
        // Rows: odafele true hatches when she comes to x 0. odafele false keeps the egg whole
        // while she stays and hatches it once she goes back to -10.
        egg.odafele = odafele;
        Stand(0);
        if (leave) Stand(-10);
        Run(3.2f);
        Assert.Equal(hatches, egg.enableObj.activeSelf);
        Assert.Equal(!hatches, egg.gameObject.activeSelf);
        Assert.Equal(hatches, egg.hatchSound.isPlaying && egg.particles[0].isPlaying);
    }

    // ---- Job 34: Mumus ----

    static Mumus MakeMumus(float x)
    {
        // A 2×6 box offset by (0, 3) spans y 0 to 6 from the feet: centre (x, 3), half size (1,
        // 3).
        Mumus m = Creature<Mumus>("mumus", x, 0, 2, 6, body: true);
        m.GetComponent<BoxCollider2D>().offset = new Vector2(0, 3);
        // An empty array, so a Mumus has no route unless a test gives one.
        m.waypoints = new GameObject[0];
        m.gameObject.AddComponent<SpriteRenderer>();
        return m;
    }

    [Fact]
    public void MumusSpotsTheLitHeroineComesForHerAndKillsHer()
    {
        NewGame();
        Random.InitState(7);
        Mumus m = MakeMumus(10);
        // Runs in 0.1 s steps for up to 10 s until attackPLAYER. The Mumus should then show
        // animator state 3, have moved from x 10 to below 6 and have taken control away.
        for (int i = 0; i < 100 && m.state != Mumus.MumusState.attackPLAYER; i++) Run(0.1f);
        Assert.Equal(3, State(m));
        Assert.True(m.transform.position.x < 6);
        Assert.False(TheGame.playerControll);

        // A step after each event lets the heroine's destruction and the scene load take effect.
        m.SendMessage("AttachPlayer");
        EngineHost.Step();
        Assert.True(Niki == null);
        m.SendMessage("GameOver");
        EngineHost.Step();
        Assert.Equal("gameOver", Scene);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void HidingKeepsTheMumusFromNoticingHer(bool hiding, bool spotted)
    {
        NewGame();
        Random.InitState(11);
        // The lamp is off in both rows, so only hiding differs. The Mumus starts 5 units away with
        // stopChange and turnChance at 0 and maxStopTime 120; spotted means animator state 2 or
        // above after 8 s.
        Niki.SwitchLight(false);
        Niki.SetHide(hiding);
        Mumus m = MakeMumus(5);
        m.stopChange = m.turnChance = 0;
        m.maxStopTime = 120;
        Run(8);
        Assert.Equal(spotted, State(m) >= 2);
    }

    [Fact]
    public void MumusIdlesItsFullStopTimeAfterAShortSearch()
    {
        NewGame();
        Mumus m = MakeMumus(20);
        m.agressive = false;
        m.stopChange = m.turnChance = 0;
        m.maxStopTime = 3;
        Run(1);
        // stopChange is 1000 for exactly two frames and then 0 again, so the stop starts at a
        // known moment. IDLE should still hold 2.5 s later and become SEARCH by 3.5 s, bracketing
        // maxStopTime 3.
        m.stopChange = 1000;
        EngineHost.Step();
        EngineHost.Step();
        m.stopChange = 0;
        Assert.Equal(Mumus.MumusState.IDLE, m.state);
        Run(2.5f);
        Assert.Equal(Mumus.MumusState.IDLE, m.state);
        Run(1);
        Assert.Equal(Mumus.MumusState.SEARCH, m.state);
    }

    [Theory]
    [InlineData(Mumus.MumusState.IDLE)]
    [InlineData(Mumus.MumusState.Szetnez)]
    [InlineData(Mumus.MumusState.beVISIBLE)]
    public void MumusInTheHandLampsBeamWeakensAndFleesIntoTheWardrobe(Mumus.MumusState from)
    {
        NewGame();
        Niki.AddWeapon("handLamp");
        // The wardrobe is a 4×4 untagged trigger at x -24. Both of its looks start active so their
        // later hiding shows, and the theme gets a 60-second clip in place of Fill's one-second
        // one.
        MumusFoSzekreny w = Creature<MumusFoSzekreny>("FoMumusSzekreny", -24, 2, 4, 4, "Untagged", trigger: true);
        w.openSzekreny.SetActive(true);
        w.closedSzekreny.SetActive(true);
        w.gameOverTheme.clip = new AudioClip("gameOverTheme", 60);
        Mumus m = MakeMumus(-9);
        // Each row starts the Mumus at x -9 in another state. Within a second all should be
        // Megvilagitva with health between 3.5 and 4.5, then Szokik at 5.5 s and beINVISIBLE at 8
        // s, and destroyed by 12 s.
        m.state = from;
        m.toUnhideTime = 6;
        Run(1);
        Assert.Equal(Mumus.MumusState.Megvilagitva, m.state);
        Assert.True(m.animator.GetBool("defend") && m.darkSmoke.isPlaying);
        Assert.InRange(m.health, 3.5f, 4.5f);

        Run(4.5f);
        Assert.Equal(Mumus.MumusState.Szokik, m.state);
        Run(2.5f);
        Assert.True(w.mumusSzekreny.activeSelf && w.rongyok.activeSelf && w.mumusKez.activeSelf);
        Assert.False(w.closedSzekreny.activeSelf || w.openSzekreny.activeSelf);
        Assert.True(w.gameOverTheme.isPlaying && w.smokeParticles.isPlaying);
        Assert.Equal(Mumus.MumusState.beINVISIBLE, m.state);
        Assert.True(m.elszokottSayZone.activeSelf);
        Run(4);
        Assert.True(m == null);
        Assert.Empty(Errors);
    }

    [Fact]
    public void HiddenMumusShakesAWardrobeAndComesOutOfIt()
    {
        NewGame();
        Random.InitState(146);
        // A plain object tagged mumusSzekreny with an ObjectShaker stands at x 12, between the
        // heroine and the hiding Mumus at x 20.
        ObjectShaker door = Obj("szekreny", 12, 2, typeof(ObjectShaker)).GetComponent<ObjectShaker>();
        door.tag = "mumusSzekreny";
        Mumus m = MakeMumus(20);
        m.state = Mumus.MumusState.HIDEING;
        m.agressive = false;
        m.chanceToDoorShake = 1;
        m.minShakeTime = 1;
        m.maxShakeTime = 0;
        m.chanceToCast = 1;
        m.toUnhideTime = 1;
        m.stopChange = 0;
        // Steps frame by frame, up to 600 frames, until the door starts shaking.
        for (int i = 0; i < 600 && !door.shaking; i++) EngineHost.Step();
        Assert.True(door.shaking);
        Assert.Equal(0, m.GetComponent<SpriteRenderer>().color.a);

        Run(1.2f);
        // After 1.2 s the Mumus should stand at the door within 0.1. By 2.5 s it should be out in
        // SEARCH and fully opaque, and the door should be still.
        Assert.True(Vector3.Distance(door.transform.position, m.transform.position) < 0.1f);
        Assert.True(m.szivveresSoundZone.activeSelf && m.aSource.clip == m.szekreny);
        Run(1.3f);
        Assert.Equal(Mumus.MumusState.SEARCH, m.state);
        Assert.Equal(1, m.GetComponent<SpriteRenderer>().color.a);
        Assert.False(door.shaking);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 3)]
    public void SearchingMumusReachesItsLastWaypoint(bool pingPong, int count)
    {
        NewGame();
        Mumus m = MakeMumus(20);
        // Waypoint i sits at x 20 + 4i. The farthest x reached in 3 s must be within -0.7 and +0.3
        // of the last one, 16 + 4·count: 20 for one waypoint, 28 for three.
        m.waypoints = Enumerable.Range(0, count).Select(i => Obj("waypoint" + i, 20 + 4 * i, 4)).ToArray();
        m.pingPong = pingPong;
        m.agressive = false;
        m.stopChange = 0;
        m.state = Mumus.MumusState.SEARCH;
        float farthest = 0;
        for (int i = 0; i < 30; i++) { Run(0.1f); farthest = Math.Max(farthest, m.transform.position.x); }
        Assert.InRange(farthest, 16 + 4 * count - 0.7f, 16 + 4 * count + 0.3f);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void GasFlamesBurnTheHeroineOnlyWhileThePlatformIsSolid(bool platformIsTrigger, bool burns)
    {
        NewGame();
        MumusGaz gaz = Creature<MumusGaz>("mumusGaz", 15, 8);
        gaz.platformCollider.isTrigger = platformIsTrigger;
        // Local (-15, -6) under the gas at (15, 8) puts the flame hitbox at (0, 2), where the
        // heroine stands. It forwards its trigger enter as SomethingAtFlames.
        Collider2D flame = Hitbox(gaz, "SomethingAtFlames", -15, -6).GetComponent<Collider2D>();
        gaz.fireColliders = new[] { flame };
        gaz.escapeColliders = new Collider2D[0];
        Run(4);
        Assert.Equal(!burns, Niki.gameObject.activeSelf);
        Assert.Equal(!burns, flame.enabled);
        if (burns) Assert.All(RagDoll.instance.flames, f => Assert.True(f.GetComponent<ParticleSystem>().isPlaying));
        Assert.Empty(Errors);
    }

    [Fact]
    public void GasLeverPutsTheLightsOut()
    {
        NewGame();
        MumusGaz gaz = Creature<MumusGaz>("mumusGaz", 15, 8);
        // One Light, feny, sits under an Animator child lampa, so the lamp's animator is read
        // through the light's parent.
        gaz.lights = new[] { Child(Child(gaz, "lampa", typeof(Animator)).GetComponent<Animator>(), "feny", typeof(Light)).GetComponent<Light>() };
        // The lever gets a collider so StartDisable can be seen switching it off.
        gaz.gazKar.AddComponent<BoxCollider2D>();
        gaz.gazKar.SetActive(true);
        gaz.gazHang.SetActive(true);
        Run(0.1f);
        gaz.SendMessage("StartDisable");
        Assert.False(TheGame.playerControll);
        Assert.True(gaz.lights[0].transform.parent.GetComponent<Animator>().GetBool("elalszik"));
        Assert.False(gaz.gazKar.GetComponent<Collider2D>().enabled);
        gaz.SendMessage("EndDisable");
        Assert.True(TheGame.playerControll);
        Assert.False(gaz.lights[0].transform.parent.gameObject.activeSelf || gaz.gazHang.activeSelf || gaz.gazKar.activeSelf);
        Assert.True(gaz.gazKarFake.activeSelf);
    }

    // ---- Job 35: dog, psycho, root hand, flies, wall and lake monsters ----

    static Kutya Dog(float x, float scaleX, Kutya.State state)
    {
        // Dogs are 2×1 triggers at height 2 with a kinematic body; scaleX sets the facing.
        Kutya d = Creature<Kutya>("kutya", x, 2, 2, 1, trigger: true, body: true);
        d.transform.localScale = new Vector3(scaleX, 1, 1);
        d.state = state;
        return d;
    }

    [Fact]
    public void DogWakesChasesAndBitesTheHeroineThenCarriesOffHerHead()
    {
        NewGame();
        // A lying dog 4 units left of her at scale -1; within 1.5 s it should bite and hold her
        // head in ragDollSlot.
        Kutya d = Dog(-4, -1, Kutya.State.Fekszik);
        Run(1.5f);
        Assert.Equal(1, State(d));
        Assert.False(Niki.gameObject.activeSelf);
        Assert.NotNull(d.ragDollSlot.Find("Niki_head"));
        Run(4);
        Assert.Equal("GameOver", Scene);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(-12, -1, true)]
    [InlineData(-12, 1, false)]
    [InlineData(-4, 1, true)]
    public void LyingDogNoticesHerFartherInFrontThanBehind(float x, float scaleX, bool wakes)
    {
        NewGame();
        Kutya d = Dog(x, scaleX, Kutya.State.Fekszik);
        Run(0.1f);
        Assert.Equal(wakes, d.state != Kutya.State.Fekszik);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DogFleesFromTheHorn(bool onChain)
    {
        NewGame();
        // The dog starts 8 units left with maxTav 2. After the horn has sounded for 0.5 s, the
        // chained row expects the dog past -9.9 and the free row past -11. Either way it should
        // stay in Escape a second later with its own audio silent.
        Kutya d = Dog(-8, 1, Kutya.State.Fekszik);
        d.onChain = onChain;
        d.maxTav = 2;
        Niki.AddWeapon("riasztokurt");
        Run(0.1f);
        Assert.Equal(Kutya.State.Fekszik, d.state);
        HoldB(true);
        Run(0.5f);
        Assert.True(Niki.kurt && Niki.myWeapon.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(Kutya.State.Escape, d.state);
        Assert.True(d.transform.position.x < (onChain ? -9.9f : -11));
        Run(1);
        Assert.Equal(Kutya.State.Escape, d.state);
        Assert.False(d.myAudio.isPlaying);

        // Disabling the weapon must clear the kurt flag within 0.1 s.
        Niki.DisableWeapon();
        Run(0.1f);
        Assert.False(Niki.kurt);
        Assert.Empty(Errors);
    }

    [Fact]
    public void DogSentToEatGoesBackToItsFoodWhenSheLeaves()
    {
        NewGame();
        // The dog starts 4 units left of its food at -26. Standing at -25.5 puts her half a unit
        // from the food, which should turn the dog to Fulel; going back to x 0 should return it to
        // Eszik.
        Kutya d = Dog(-30, -1, Kutya.State.GoEat);
        d.foodObj = Obj("kaja", -26, 2);
        Run(0.5f);
        Assert.Equal(Kutya.State.Eszik, d.state);
        Stand(-25.5f);
        Assert.Equal(Kutya.State.Fulel, d.state);
        Stand(0);
        Assert.Equal(Kutya.State.Eszik, d.state);
    }

    [Fact]
    public void ShieldKnocksTheLeapingDogBack()
    {
        NewGame();
        Niki.AddWeapon("pajzs");
        // The weapon hand is moved to local x -1 before B raises the shield; the dog then runs at
        // her from x -5 and should end in animator state 8 with her health still 4.
        Niki.fegyverTartoKez.localPosition = new Vector3(-1, 0, 0);
        HoldB(true);
        Kutya d = Dog(-5, -1, Kutya.State.Fut);
        Run(0.5f);
        Assert.Equal(8, State(d));
        Assert.True(d.pajzsHitSource.isPlaying && d.myAudio.clip == d.nyuszitClip);
        Assert.Equal(4, Niki.health);
    }

    [Fact]
    public void PsychoFaterOnPatrolSpotsChasesAndBeatsTheHeroine()
    {
        NewGame();
        Random.InitState(3);
        PsychoFater f = Creature<PsychoFater>("psychoFater", -4, 2, body: true);
        f.transform.localScale = new Vector3(-1, 1, 1);
        f.state = PsychoFater.State.Patrol;
        // The BeatNiki trigger hitbox shares the Fater's body, so its contact with her is also
        // delivered to the Fater's own object.
        Hitbox(f, "BeatNiki", -1, 0);
        Run(2);
        Assert.Equal(PsychoFater.State.CatchPlayer, f.state);
        Assert.True(f.myAnim.GetBool("tamad"));
        Assert.Equal(2, Niki.health);
        Assert.Empty(Errors);
    }

    [Fact]
    public void PsychoFaterGivesUpTheChaseWhenTheHeroineDies()
    {
        NewGame();
        PsychoFater f = Creature<PsychoFater>("psychoFater", -10, 2, body: true);
        f.transform.localScale = new Vector3(-1, 1, 1);
        // Two doors at -20 and -30. Five damage should switch the Fater from GOTOPLAYER to
        // SEARCHDOOR within 0.1 s.
        f.spawnPoints = new[] { Obj("ajto0", -20, 2), Obj("ajto1", -30, 2) };
        f.state = PsychoFater.State.GOTOPLAYER;
        Run(0.1f);
        Niki.AddDamage(5);
        Run(0.1f);
        Assert.Equal(PsychoFater.State.SEARCHDOOR, f.state);
        Assert.Empty(Errors);
    }

    [Fact]
    public void HiddenPsychoFaterComesBackAtAnyOfItsDoors()
    {
        NewGame();
        PsychoFater f = Creature<PsychoFater>("psychoFater", 20, 2, body: true);
        f.spawnPoints = new[] { Obj("ajto0", 20, 2), Obj("ajto1", 30, 2) };
        f.agressive = false;
        f.unhideDark = f.unhideLight = 1000;
        bool last = false;
        // Up to 10 tries, each forcing HIDEING and running 0.1 s, until the Fater shows up past x
        // 25. Only the second door, at x 30, is that far.
        for (int i = 0; i < 10 && !last; i++) { f.SetState(PsychoFater.State.HIDEING); Run(0.1f); last = f.transform.position.x > 25; }
        Assert.True(last);
    }

    [Fact]
    public void PsychoMuterWalksUpToTheHeroineAndStrikesHerDead()
    {
        NewGame();
        PsychoMuter m = Creature<PsychoMuter>("psychoMuter", -4.5f, 2, body: true);
        m.transform.localScale = new Vector3(-1, 1, 1);
        // The strike hitbox starts inactive so walking up cannot hurt her; it is switched on only
        // after the leut pose is seen.
        GameObject hit = Hitbox(m, "AttackObj", -3, 0);
        hit.SetActive(false);
        Run(1);
        Assert.Equal(PsychoMuter.State.AtPlayer, m.state);
        Assert.True(m.GetComponent<Animator>().GetBool("leut"));

        hit.SetActive(true);
        Run(0.1f);
        Assert.False(Niki.gameObject.activeSelf);
        Assert.Equal(PsychoMuter.State.Tetlen, m.state);
        // A downward velocity beyond -500 on the rag doll's main body shows the blow's push.
        Assert.True(RagDoll.instance.mainBody.GetComponent<Rigidbody2D>().velocity.y < -500);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(-4, 1, false, true)]
    [InlineData(-4, 1, true, false)]
    [InlineData(-10, 1, false, true)]
    [InlineData(-14.5f, 1, false, false)]
    [InlineData(7, -1, false, false)]
    public void PsychoMuterSeesHerUnlessHiddenOrFarBehind(float x, float scaleX, bool hiding, bool spotted)
    {
        NewGame();
        Random.InitState(5);
        Niki.SwitchLight(false);
        Niki.SetHide(hiding);
        PsychoMuter m = Creature<PsychoMuter>("psychoMuter", x, 2, body: true);
        // Left of her the sign of scaleX is flipped, so a row's scaleX gives the same facing
        // relative to her on either side. x -4 with scaleX 1 gives scale -1, and x 7 with -1 also
        // gives -1, the opposite facing relative to her.
        m.transform.localScale = new Vector3(x < 0 ? -scaleX : scaleX, 1, 1);
        Run(5);
        Assert.Equal(spotted, m.state != PsychoMuter.State.Tetlen);
    }

    [Theory]
    [InlineData(-10, true, true)]
    [InlineData(-4, true, false)]
    [InlineData(10, true, false)]
    [InlineData(-10, false, false)]
    public void ShieldBlocksTheShotgunOnlyFromAfarInFront(float x, bool shieldUp, bool blocked)
    {
        NewGame();
        Niki.AddWeapon("pajzs");
        PsychoMuter m = Creature<PsychoMuter>("psychoMuter", x, 2, body: true);
        // The Muter starts in KillPlayer, standing still with fireTime 1, so the shot is fired
        // within the 2.2 s run. Only x -10 with the shield up should leave her alive and log the
        // block text.
        m.state = PsychoMuter.State.KillPlayer;
        m.walkSpeed = 0;
        m.fireTime = 1;
        HoldB(shieldUp);
        Run(2.2f);
        Assert.True(m.shootAudio.isPlaying && m.GetComponent<Animator>().GetBool("lo"));
        Assert.Equal(blocked, Niki.gameObject.activeSelf);
        Assert.Equal(blocked, log.Contains("Kivédve"));
        if (!blocked) Assert.True(RagDoll.instance.headShotVer.activeSelf);
        else Assert.True(Niki.myWeapon.GetComponent<Pajzs>().szikrak.activeSelf);
    }

    [Fact]
    public void PsychoAttackSceneSetsTheFaterOnTheHeroine()
    {
        NewGame();
        PsychoFater f = Creature<PsychoFater>("psychoFater", -8, 2, body: true);
        f.agressive = false;
        // The scene's 2×4 trigger overlaps her from the start. The Fater waits 8 units left with
        // agressive off, so the scene can be seen turning it on and aiming it at (-10, 0).
        PsychoAttackNiki scene = Creature<PsychoAttackNiki>("psychoAttack", 0, 2, 2, 4, "Untagged", trigger: true);
        scene.fater = f;
        scene.disableElements.SetActive(true);
        Run(0.1f);
        Assert.False(scene.disableElements.activeSelf || scene.GetComponent<Collider2D>().enabled);
        Assert.True(scene.enableElements.activeSelf && scene.szidasSayZone.activeSelf);
        Run(3.1f);
        Assert.True(f.agressive);
        Assert.Equal(new Vector2(-10, 0), f.target);
        Run(5);
        Assert.True(scene.gyereIdeSayZone.activeSelf && scene.lanyVagyokSayZone.activeSelf && scene.NefeleseljSayZone.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void PsychoCutscenesPlayOut()
    {
        NewGame();
        PsychoFaScene scene = Creature<PsychoFaScene>("psychoFaScene", 5, 10);
        // The cutscene, the Fater and the rag doll start inactive, and activating the scene starts
        // it. The rag doll's two parts carry a HingeJoint2D and a Rigidbody2D, so the scene can be
        // seen disabling the joint and throwing them left.
        scene.gameObject.SetActive(false);
        scene.psycho = Creature<PsychoFater>("psychoFater", 10, 2, body: true);
        scene.psycho.gameObject.SetActive(false);
        FaKezRagDoll rag = Creature<FaKezRagDoll>("faKezRagDoll", 12, 0.5f, body: true);
        rag.tags = Enumerable.Range(0, 2).Select(i => Child(rag, "tag" + i, typeof(SpriteRenderer), typeof(HingeJoint2D), typeof(Rigidbody2D)).transform).ToList();
        rag.gameObject.SetActive(false);
        scene.faKezRagdoll = rag.gameObject;

        scene.gameObject.SetActive(true);
        Run(0.1f);
        Assert.False(TheGame.playerControll);
        Assert.Equal(PsychoFater.State.RUN, scene.psycho.state);
        Run(2);
        Assert.True(rag.gameObject.activeSelf && rag.myAudio.isPlaying);
        Assert.True(rag.tags[0].GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.False(rag.tags[0].GetComponent<HingeJoint2D>().enabled);
        Run(5.5f);
        Assert.True(TheGame.playerControll);
        Assert.False(scene.psycho.gameObject.activeSelf || rag.gameObject.activeSelf);

        KillPsychoMuterAnim kill = Creature<KillPsychoMuterAnim>("killPsychoMuter", -5, 2);
        kill.realPsychoMuter.SetActive(true);
        Run(0.1f);
        // Control is taken away first so End can be seen giving it back.
        TheGame.playerControll = false;
        foreach (string e in new[] { "DisablePsychoMuter", "StartFejcsap", "Step", "Shoot", "End" }) kill.SendMessage(e);
        Assert.False(kill.realPsychoMuter.activeSelf || kill.gameObject.activeSelf);
        Assert.True(kill.fejcsap.activeSelf && kill.stepSource.isPlaying && TheGame.playerControll);
        Assert.Equal("true", TheGame.curSave.GetSpecialSave("psychoKilled"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void RootHandComesUpStrikesAndBreaksUnderTheBlade()
    {
        NewGame();
        // health 2 takes two blade strikes. Its one root part is a kinematic trigger, so DIE can
        // be seen making it solid and dynamic.
        FaKez k = Creature<FaKez>("faKez", 4, 2, trigger: true);
        k.health = 2;
        k.tagok = new[] { Child(k, "gyoker", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D)) };
        k.tagok[0].GetComponent<BoxCollider2D>().isTrigger = true;
        k.tagok[0].GetComponent<Rigidbody2D>().isKinematic = true;
        // A solid hitbox 5 units above the hand forwards its collision enter as PlayerHurt. Moving
        // it onto her for one 0.1 s run and back gives a single hit.
        GameObject hit = Hitbox(k, "PlayerHurt", 0, 5, false);
        Run(0.2f);
        Assert.Equal(FaKez.State.TAMAD, k.state);
        Assert.Equal(2, State(k));
        Assert.True(k.bujikAudio.isPlaying && k.particlesObj.activeSelf);

        hit.transform.position = Niki.transform.position;
        Run(0.1f);
        hit.transform.localPosition = new Vector3(0, 5, 0);
        Assert.Equal(3, Niki.health);
        Assert.Equal(FaKez.State.CONFUSED, k.state);
        Assert.True(TheGame.curSave.achSave.rootDamage);

        Strike("matchete", k);
        Assert.Equal(FaKez.State.SEBZODES, k.state);
        Assert.True(k.koppanAudio.isPlaying);
        // The wait lets SEBZODES pass before the second, killing strike.
        Run(3);
        Strike("matchete", k);
        Assert.Equal(FaKez.State.DIE, k.state);
        Assert.Equal(12, Inventory.instance.GetItem("gally").count);
        Assert.False(k.tagok[0].GetComponent<Collider2D>().isTrigger || k.tagok[0].GetComponent<Rigidbody2D>().isKinematic);
        Run(2.2f);
        Assert.False(k.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AngryBigFlyGrabsTheHeroineUnlessSpiderArmourIsNear(bool armour)
    {
        NewGame();
        Random.InitState(2);
        if (armour)
        {
            // The armour row makes the heroine's first armour object active, tagged spiderArmor
            // and a trigger collider.
            GameObject a = Niki.spiderArmors[0];
            a.SetActive(true);
            a.tag = "spiderArmor";
            a.AddComponent<BoxCollider2D>().isTrigger = true;
        }
        BigFly f = Creature<BigFly>("bigFly", 4, 3, trigger: true);
        f.state = BigFly.BigFlyState.AGRESSIVE;
        Run(2);
        Assert.Equal(armour ? BigFly.BigFlyState.AGRESSIVE : BigFly.BigFlyState.KILLPLAYER, f.state);
        Assert.Equal(armour, TheGame.playerControll);
        if (armour) return;

        // KillPlayer and ReleasePlayer are sent together. The body stays on attachBody until about
        // a second later, then drops free with a strong downward velocity.
        f.SendMessage("KillPlayer");
        f.SendMessage("ReleasePlayer");
        Assert.False(Niki.gameObject.activeSelf);
        Transform body = RagDoll.instance.mainBody.transform;
        Assert.Same(f.attachBody, body.parent);
        Run(1.1f);
        Assert.Null(body.parent);
        Assert.True(body.GetComponent<Rigidbody2D>().velocity.y < -500);
        Run(2);
        Assert.Equal("GameOver", Scene);
        Assert.Empty(Errors);
    }

    [Fact]
    public void BigFlyLandsWhenCalmAndTakesOffWhenTheHeroineComes()
    {
        NewGame();
        // A 4×4 fly at x 15 should land within 5.5 s; standing her at its x should make it take
        // off.
        BigFly f = Creature<BigFly>("bigFly", 15, 3, 4, 4, trigger: true);
        Run(5.5f);
        Assert.Equal(BigFly.BigFlyState.LANDED, f.state);
        Assert.True(f.topBody.activeSelf && !f.sideBody.activeSelf);
        Assert.Equal(1, State(f));
        Stand(f.transform.position.x);
        Assert.Equal(BigFly.BigFlyState.FLY, f.state);
        Assert.True(f.sideBody.activeSelf && !f.topBody.activeSelf);
    }

    [Fact]
    public void BigFlyTurnsAtABlockerAheadAtItsOwnHeight()
    {
        NewGame();
        BigFly f = Creature<BigFly>("bigFly", 15, 3, trigger: true);
        // A blocker 1.6 units left of the fly at its height, 3; one frame is enough for it to face
        // -1.
        Obj("fal", 13.4f, 3, typeof(BoxCollider2D)).tag = "blocker";
        EngineHost.Step();
        Assert.Equal(-1, f.transform.localScale.x);
    }

    [Fact]
    public void BigFatFlyTurnsIntoAPickupWhenTheRightItemIsUsedOnIt()
    {
        NewGame();
        BigFatFly f = Creature<BigFatFly>("bigFatFly", 9, 1);
        f.key = "mandarin";
        f.walkingChance = 0;
        f.state = BigFatFly.FatFly.IDLE;
        f.pickableObj = Obj("potroh", 0, 0);
        f.pickableObj.SetActive(false);
        Run(0.1f);
        // Dragging the lit oil lamp, which is not the key, leaves the fly as it was. Only mandarin
        // should swap it for the pickup at the fly's spot, (9, 1, 0).
        Drag("oilLampOn", f.transform.position);
        Assert.True(f.gameObject.activeSelf);
        Drag("mandarin", f.transform.position);
        Assert.True(!f.gameObject.activeSelf && f.pickableObj.activeSelf);
        Assert.Equal(new Vector3(9, 1, 0), f.pickableObj.transform.position);
    }

    [Fact]
    public void WallMonsterFlinchesFromTheBladeThenPullsTheHeroineIn()
    {
        NewGame();
        LenyAFalMogott l = Creature<LenyAFalMogott>("lenyAFalMogott", 5, 2, trigger: true);
        // Strike runs 0.65 s after the monster reaches the blade, so the Hurt check falls before
        // defeatTime 1 ends and the Attack check 0.6 s later falls after it.
        l.defeatTime = 1;
        l.nikiPrefab = EngineHost.Prefab("falNiki", g => { g.AddComponent<ObjectShaker>(); Child(Child(g.transform, "Niki_Torzo").transform, "Niki_head"); });
        l.nikiHeadPrefab = EngineHost.Prefab("falNikiFej", g => g.AddComponent<Rigidbody2D>());
        Strike("matchete", l);
        Assert.Equal(LenyAFalMogott.LAFMState.Hurt, l.state);
        Assert.True(l.blink.activeSelf && l.bloodParticle.isPlaying && l.csapasHang.isPlaying);
        Assert.False(l.myCollider.enabled);
        Assert.Equal(l.koszColor, Niki.myWeapon.GetComponent<Weapon>().bloodRenderer.color);

        Run(0.6f);
        Assert.Equal(LenyAFalMogott.LAFMState.Attack, l.state);
        Assert.False(Niki.gameObject.activeSelf || Niki.lightOn || TheGame.playerControll);
        Assert.NotNull(GameObject.Find("falNiki(Clone)"));
        Run(2.1f);
        Assert.Null(GameObject.Find("falNiki(Clone)"));
        Assert.NotNull(GameObject.Find("falNikiFej(Clone)"));
        Assert.True(l.szetloccsanasHang.isPlaying);
        Run(5);
        Assert.Equal("gameOver", Scene);
        Assert.Empty(Errors);
    }

    [Fact]
    public void LakeMonsterComesUpOnTheFourthDogTakenAndGoesBack()
    {
        NewGame();
        // dogsKilled is static; set to 3, it makes the dog taken here the fourth. GoBack should
        // return it to 0.
        TaviCsap.dogsKilled = 3;
        TaviSzorny szorny = Creature<TaviSzorny>("taviSzorny", 15, -2);
        TaviCsap csap = Creature<TaviCsap>("taviCsap", 12, 0);
        csap.dogToWatch = Obj("kutya", 10, 1);
        Run(0.2f);
        Assert.False(csap.dogPrefab.activeSelf);
        // Moving the watched dog from x 10 to 13, next to the csap at 12, is what should start the
        // grab.
        csap.dogToWatch.transform.position = new Vector3(13, 1, 0);
        Run(0.1f);
        Assert.True(csap.GetComponent<Animator>().GetBool("tamad") && csap.dogPrefab.activeSelf);
        Assert.False(csap.dogToWatch.activeSelf);

        csap.SendMessage("End");
        Run(0.1f);
        Assert.False(csap.gameObject.activeSelf);
        Assert.Equal(1, State(szorny));
        Assert.True(szorny.myDialoge.activeSelf);
        szorny.GoBack();
        Assert.Equal(0, TaviCsap.dogsKilled);
        Assert.Equal(0, State(szorny));
        Assert.Equal("true", TheGame.curSave.GetSpecialSave("dogsKilled"));
    }

    [Fact]
    public void IdleCreaturesFidgetAndTheSmallFlyKeepsToItsPlace()
    {
        NewGame();
        Random.InitState(4);
        Valter v = Creature<Valter>("valter", -6, 2);
        // 600 per minute is ten a second, so over two seconds each idle action has many chances to
        // fire.
        v.blinksPerMin = v.seeSidePerMin = v.seeUpPerMin = v.stepBackPerMin = v.fejvakarasPerMin = 600;
        BetegAnim sick = Creature<BetegAnim>("beteg", 8, 2);
        sick.chanceToPislog = sick.chanceToSzetnez = 10;
        Hars h = Creature<Hars>("hars", 12, 2);
        Fly fly = Child(Obj("legyHely", 5, 6).transform, "legy", typeof(Fly)).GetComponent<Fly>();
        // Both keys stay held for the two seconds. beszel should be on while O is down and off 0.1
        // s after its release.
        Input.SetKey(KeyCode.O, true);
        Input.SetKey(KeyCode.RightArrow, true);
        Run(2);
        Assert.All(new[] { "blinks", "seeSide", "seeUp", "stepBack", "fejvakaras" }, t => Assert.True(v.myAnim.GetBool(t), t));
        Assert.True(sick.GetComponent<Animator>().GetBool("pislog") && sick.GetComponent<Animator>().GetBool("szetnez"));
        Assert.True(h.animator.GetBool("beszel"));
        // With precision 0 both values are rounded to whole numbers, so Hars must end at about
        // 15.5 to 16.5 from its start at 12.
        Assert.Equal(16, h.transform.position.x, 0);
        // The fly is a child of legyHely at (5, 6), so its local position is its offset from that
        // place and must stay within range + 3.
        Assert.InRange(fly.transform.localPosition.magnitude, 0, fly.range + 3);
        Input.SetKey(KeyCode.O, false);
        Run(0.1f);
        Assert.False(h.animator.GetBool("beszel"));
    }

    // ---- Job 36: hazards, the dead zone and the darkness zone ----

    [Theory]
    [InlineData(typeof(Tuske), "", -1)]
    [InlineData(typeof(Kristaly), "", -1)]
    [InlineData(typeof(Testresz), "", 3)]
    [InlineData(typeof(Testresz), "hiding", 4)]
    [InlineData(typeof(Tuske), "ignored", 4)]
    public void HazardHurtsTheHeroineOnContact(Type hazard, string twist, int health)
    {
        NewGame();
        Niki.SetHide(twist == "hiding");
        // Each hazard sits on her at (0, 2) with a kinematic body, and Testresz lists its own
        // object as its part. Expected health is -1 with the heroine inactive for Tuske and
        // Kristaly, 3 for Testresz, and an untouched 4 when she hides from Testresz or an
        // IgnoreCollision holds her collider.
        GameObject h = Obj(hazard.Name, 0, 2, typeof(Animator), typeof(BoxCollider2D), typeof(Rigidbody2D));
        h.GetComponent<Rigidbody2D>().isKinematic = true;
        if (twist == "ignored") h.AddComponent<IgnoreCollision>().otherColliders = new Collider2D[] { Niki.GetComponent<Collider2D>() };
        Component c = Fill(h.AddComponent(hazard));
        if (c is Testresz t) t.parts = new[] { h };
        Run(0.1f);
        Assert.Equal(health, Niki.health);
        Assert.Equal(health > 0, Niki.gameObject.activeSelf);
        // The spike's sound is expected only in rows where she lost health.
        if (c is Tuske spike) Assert.Equal(health < 4, spike.aSource.isPlaying);
        Assert.Empty(Errors);
    }

    [Fact]
    public void WaterSplashesWhereTheHeroineFallsIn()
    {
        NewGame();
        Water w = Creature<Water>("viz", 8, 0, 4, 2, "Untagged", trigger: true);
        // The splash should take its y from waterLvl at 1 and its x from where she stands, 8.5.
        w.waterLvl.transform.position = new Vector3(8, 1, 0);
        w.froccsenesPref = EngineHost.Prefab("froccsenes", g => { g.AddComponent<ParticleSystem>(); g.AddComponent<AudioSource>().clip = new AudioClip("csobbanas", 1); });
        Stand(8.5f);
        GameObject splash = GameObject.Find("froccsenes(Clone)");
        Assert.Equal(new Vector3(8.5f, 1, 0), splash.transform.position);
        Assert.True(splash.GetComponent<ParticleSystem>().isPlaying && splash.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void BoxPlatformSinksUnderTheHeroineAndCarriesHerAlong()
    {
        NewGame();
        DobozPlatform sink = Creature<DobozPlatform>("doboz", 8, 0, 2, 2, "Untagged", trigger: true);
        sink.move = false;
        sink.pull = true;
        sink.positions = new Vector3[0];
        DobozPlatform ride = Creature<DobozPlatform>("dobozMozgo", 14, 0, 2, 2, "Untagged", trigger: true);
        ride.positions = new[] { new Vector3(4, 0, 0), Vector3.zero };
        // The sink only pulls, and ride moves through its two positions. One second on the sink
        // lowers it to between -0.8 and -0.5. After she steps onto the ride, the sink should be
        // back at 0 within 2 s while the ride moves 2 units and carries her by the same amount.
        Stand(8);
        Run(1);
        Assert.InRange(sink.transform.position.y, -0.8f, -0.5f);
        Stand(14);
        float from = ride.transform.position.x, her = Niki.transform.position.x;
        Run(2);
        Assert.Equal(0, sink.transform.position.y, 3);
        Assert.Equal(2, ride.transform.position.x - from, 1);
        Assert.Equal(ride.transform.position.x - from, Niki.transform.position.x - her, 3);
    }

    [Fact]
    public void TableKickedThreeTimesDropsTheBottle()
    {
        NewGame();
        FaAsztal table = Creature<FaAsztal>("faAsztal", 8, 1, 3, 1);
        table.bottleRigid.isKinematic = true;
        Run(0.1f);
        table.SendMessage("Kicked");
        table.SendMessage("Kicked");
        Assert.True(table.bottleRigid.isKinematic);
        Assert.True(table.shaker.shaking && table.koppanHang.isPlaying);
        // The third kick frees the bottle: kinematic off, a downward velocity, and local x -0.6 to
        // three decimals.
        table.SendMessage("Kicked");
        Assert.True(!table.bottleRigid.isKinematic && table.bottleRigid.velocity.y < 0);
        Assert.Equal(-0.6f, table.bottleRigid.transform.localPosition.x, 3);
    }

    [Fact]
    public void GravityZoneTurnsGravityAndSavingWhileTheHeroineIsInside()
    {
        NewGame();
        // A 2×4 trigger around x 8. Standing there should set gravity to (0, 5) and block saving,
        // and moving to x 0 should bring back y -9.81 and saving.
        ChangeGravityZone z = Creature<ChangeGravityZone>("gravitacio", 8, 2, 2, 4, "Untagged", trigger: true);
        z.setGravity = new Vector2(0, 5);
        Stand(8);
        Assert.Equal(new Vector2(0, 5), Physics2D.gravity);
        Assert.False(TheGame.canSave);
        Stand(0);
        Assert.Equal(-9.81f, Physics2D.gravity.y, 3);
        Assert.True(TheGame.canSave);
    }

    [Fact]
    public void FallingIntoTheDeadZoneEndsTheGame()
    {
        NewGame();
        // A 4×2 trigger at (8, -5) with delay 1 and the heroine put inside. After 1 s control
        // should be gone with the camera on target(Clone), and 3 s later the scene should be
        // gameOver.
        DeadZone z = Creature<DeadZone>("deadZone", 8, -5, 4, 2, "Untagged", trigger: true);
        z.delay = 1;
        Stand(8, -5);
        Run(1);
        Assert.False(TheGame.playerControll);
        Assert.Equal("target(Clone)", CamControll.instance.target.name);
        Run(3);
        Assert.Equal("gameOver", Scene);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DarknessZoneKillsTheHeroineWithoutLight(bool lampOn)
    {
        NewGame();
        Niki.SwitchLight(lampOn);
        // The zone has its own AudioSource for the scream and a target child at local (2, 2). With
        // the lamp on, standing in it deactivates the zone. Without the lamp the kill follows
        // killTime 2: by 2.1 s she is gone and the camera follows the thrown head.
        MonsterZone z = Creature<MonsterZone>("monsterZone", 8, 2, 4, 4, "Untagged", trigger: true);
        z.gameObject.AddComponent<AudioSource>().clip = new AudioClip("sikoly", 1);
        Child(z, "target").transform.localPosition = new Vector3(2, 2, 0);
        z.playerHead = EngineHost.Prefab("fej", g => g.AddComponent<Rigidbody2D>());
        z.killTime = 2;
        z.delay = 1;
        Stand(8);
        Assert.Equal(!lampOn, z.gameObject.activeSelf);
        if (lampOn) return;

        Assert.True(z.sayZone.activeSelf && z.soundZone.activeSelf);
        Run(2.1f);
        Assert.False(Niki.gameObject.activeSelf);
        Assert.True(z.GetComponent<AudioSource>().isPlaying && z.bloodAnim.GetBool("trigger"));
        Assert.Equal("fej(Clone)", CamControll.instance.target.name);
        Assert.True(CamControll.instance.target.GetComponent<Rigidbody2D>().velocity.x > 0);
        Run(1.1f);
        Assert.Equal("gameOver", Scene);
        Assert.Empty(Errors);
    }
}
