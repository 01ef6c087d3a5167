/*
 * Drives the game's dialogue, zone, cutscene and puzzle components through simulated play and
 * checks what each leaves behind. Each test calls NewGame, builds its scene objects inside
 * EngineHost.Build, then advances time with EngineHost.Run or Step while feeding touch, mouse or
 * key input in screen coordinates. Assertions read the shared singletons (Player.instance,
 * TheGame, Inventory.instance, CamControll.instance) and the current save's special values. Every
 * test ends by asserting that Errors is empty. The helpers at the top place trigger boxes on the
 * heroine, so a zone usually fires on the first frames after building.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LevelScene;

/// <summary>Jobs 26-32: dialogue, say and trigger zones, cutscenes, the code panel, the piano, the drawing board, the painting door and the Mario box.</summary>
public class DialogueTests : EngineTest
{
    /// <summary>
    /// The heroine is the Player singleton; zones and characters below are positioned relative to
    /// her current transform.
    /// </summary>
    static Player Niki => Player.instance;
    static Transform Screen => GameObject.Find("ScreenCanvas").transform;
    /// <summary>
    /// Simulated input takes screen coordinates, so world positions of buttons and cards pass
    /// through the main camera here first.
    /// </summary>
    static Vector3 ScreenOf(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>A trigger box where the heroine stands.</summary>
    static T Zone<T>(string name, params Type[] parts) where T : Component
    {
        // BoxCollider2D is put in front of the extra component types, so every zone gets a
        // collider before its other parts are added.
        T zone = Obj<T>(name, null, parts.Prepend(typeof(BoxCollider2D)).ToArray());
        // A trigger collider lets the heroine overlap the zone instead of colliding with it.
        zone.GetComponent<BoxCollider2D>().isTrigger = true;
        // The zone is placed on the heroine, so she is inside it from the first physics step
        // unless a test moves it.
        zone.transform.position = Niki.transform.position;
        return zone;
    }

    /// <summary>
    /// Every condition and effect list is set to empty and both inventory names to an empty string,
    /// so the zone starts with no conditions and no effects, and each test adds only what it
    /// checks.
    /// </summary>
    static TriggerZone TriggerZoneHere(string name)
    {
        TriggerZone z = Zone<TriggerZone>(name);
        z.haveItems = new List<ShortItem>(); z.dontHaveItems = new List<ShortItem>();
        z.removeItems = new List<ShortItem>(); z.addItems = new List<ShortItem>();
        z.enableObjects = new List<GameObject>(); z.disableObjects = new List<GameObject>();
        z.saveInventory = z.loadInventory = string.Empty;
        return z;
    }

    // Jump is the touch A button (a dialogue takes none in its first moment); Aktival a tap on the joystick area.
    static void Jump()
    {
        // The total wait is 0.35 s: 0.2 s before the press, then 0.05 s with touch id 1 held on
        // buttonA's screen point, then 0.1 s after releasing it.
        EngineHost.Run(0.2f);
        Input.SetTouch(1, ScreenOf(GameObject.Find("buttonA").transform.position));
        EngineHost.Run(0.05f);
        Input.SetTouch(1, null);
        EngineHost.Run(0.1f);
    }

    static void MouseAt(Vector3 world)
    {
        // One step lets the engine read the new pointer position before any button change.
        Input.SetMousePosition(ScreenOf(world));
        EngineHost.Step();
    }

    /// <summary>
    /// This takes three frames: the move, one frame with the left button down, then one with it up.
    /// A press and release inside a single frame would not be seen.
    /// </summary>
    static void Click(Vector3 world)
    {
        MouseAt(world);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMouseButton(0, false);
        EngineHost.Step();
    }

    static void Give(string id) => Inventory.instance.AddItem(TheGame.instance.GetItem(id));

    /// <summary>
    /// A missing item gives null, which the null-conditional maps to 0, so absent and used-up items
    /// compare the same way.
    /// </summary>
    static int Count(string id) => Inventory.instance.GetItem(id)?.count ?? 0;

    // ---- Job 26: dialogue ----

    /// <summary>A speech bubble over a character, as the level gives the heroine.</summary>
    static TextingCanvas Bubble(GameObject character)
    {
        // The holder sits 2.5 units above the character's origin, and the canvas, image and text
        // hang below it.
        Transform holder = Obj("textHolder", character.transform).transform;
        holder.localPosition = new Vector3(0, 2.5f, 0);
        TextingCanvas bubble = Obj<TextingCanvas>("textCanvas", holder, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        bubble.myRawImage = Obj<RawImage>("bubble", bubble.transform, typeof(RectTransform));
        bubble.myText = Obj<Text>("text", bubble.transform, typeof(RectTransform));
        bubble.targetObj = character.transform;
        // The heroine's answer-button template is reused, so choices are laid out the same way
        // whoever speaks.
        bubble.basicDialogeButton = Niki.textingCanvas.basicDialogeButton;
        return bubble;
    }

    static NPC Mom()
    {
        // The NPC stands 3 units to the right of the heroine and gets its own bubble, so Says(mom)
        // can read what it says.
        NPC mom = Obj<NPC>("Anya", null, typeof(Animator));
        mom.myAnim = mom.GetComponent<Animator>();
        mom.transform.position = Niki.transform.position + new Vector3(3, 0, 0);
        Bubble(mom.gameObject);
        return mom;
    }

    /// <summary>
    /// This reads the text of the first TextingCanvas under the component; an empty string means
    /// the bubble is silent.
    /// </summary>
    static string Says(Component who) => who.GetComponentInChildren<TextingCanvas>().myText.text;

    /// <summary>
    /// A null answer array becomes an empty one, so a line without choices never hands the dialogue
    /// a null. A next id of "END" finishes the talk.
    /// </summary>
    static Szoveg Line(string id, string actor, string text, string next, Valasz[] answers = null, params DialogeEffect[] effects) =>
        new Szoveg { id = id, actor = actor, text = text, nextSzovegId = next, valaszok = answers ?? new Valasz[0], effektek = effects };

    static Valasz Answer(string text, string target, params Feltetel[] conditions) => new Valasz { text = text, targetId = target, feltetelek = conditions };
    static Feltetel Need(Feltetel.FeltetelType type, string item = null) => new Feltetel { feltetel = type, itemId = item };
    static DialogeEffect Effect(DialogeEffect.DEffect type, string value, GameObject target = null) => new DialogeEffect { effectType = type, value = value, targetGameObject = target };

    /// <summary>
    /// This picks the first answer button whose label matches exactly. First throws when no button
    /// has that label, which fails the test.
    /// </summary>
    static void Choose(string answer) => Click(Niki.textingCanvas.GetComponentsInChildren<DialogeButton>().First(b => b.text.text == answer).transform.position);

    /// <summary>
    /// These are the labels of the heroine's current answer buttons, in hierarchy order.
    /// </summary>
    static string[] Buttons => Niki.textingCanvas.GetComponentsInChildren<DialogeButton>().Select(b => b.text.text).ToArray();

    /// <summary>A dialogue that starts when the heroine walks into it: the mother greets her, then she picks an answer.</summary>
    static Dialoge Talk(NPC mom, Valasz[] answers, params DialogeEffect[] greetingEffects)
    {
        // Automatikus makes the talk begin as soon as the heroine stands in the zone. Its lines
        // run start, then kerdes, then either the chosen answer's target or END.
        Dialoge talk = Zone<Dialoge>("anyaDialogus");
        talk.start = Dialoge.DialogeStart.Automatikus;
        talk.resztvevok = new[] { Niki.gameObject, mom.gameObject };
        talk.szovegek = new[]
        {
            Line("start", "Anya", "Szia Niki!", "kerdes", null, greetingEffects),
            Line("kerdes", "Niki", "Mit adjak?", null, answers),
            Line("mandarin", "Anya", "Köszönöm!", "END", null, Effect(DialogeEffect.DEffect.SetSpecialSave, "anya,mandarin")),
        };
        // Both end effects act on the mother. The tests check the first as the "integet" animator
        // bool and the second as a negative x scale.
        talk.endEffect = new[] { Effect(DialogeEffect.DEffect.trigger, "integet", mom.gameObject), Effect(DialogeEffect.DEffect.function, "Megfordul", mom.gameObject) };
        return talk;
    }

    [Fact]
    public void DialogueRunsItsLinesShowsThePassingAnswersAndRunsTheChosenOneToTheEnd()
    {
        NewGame();
        NPC mom = null;
        Dialoge talk = null;
        EngineHost.Build(() =>
        {
            mom = Mom();
            talk = Talk(mom, new[] { Answer("A kulcsot.", "kulcs", Need(Feltetel.FeltetelType.HaveItem, "kulcs")), Answer("Egy mandarint.", "mandarin", Need(Feltetel.FeltetelType.HaveItem, "mandarin")), Answer("Semmit.", "END") });
        });
        // After 0.2 s the greeting is showing and player control has been taken away for the
        // dialogue.
        EngineHost.Run(0.2f);
        Assert.Equal("Szia Niki!", Says(mom));
        Assert.False(TheGame.playerControll);

        // The first press moves to kerdes: the mother's bubble is cleared and the heroine's shows
        // the question.
        Jump();
        Assert.Equal("", Says(mom));
        Assert.Equal("Mit adjak?", Says(Niki));
        // The second press brings up the answers. "A kulcsot." is left out because its condition
        // needs kulcs, which a new game does not hold. The mandarin answer passes because a new
        // game holds mandarin[2], as the inventory test below shows.
        Jump();
        Assert.Equal(new[] { "Egy mandarint.", "Semmit." }, Buttons);

        // Choosing jumps to the mandarin line. Its SetSpecialSave value "anya,mandarin" is split
        // at the comma into id anya and value mandarin.
        Choose("Egy mandarint.");
        Assert.Empty(Buttons);
        Assert.Equal("Köszönöm!", Says(mom));
        Assert.Equal("mandarin", TheGame.curSave.GetSpecialSave("anya"));
        // This press passes END: the talk stops running, control returns, the bubble is cleared
        // and both end effects run.
        Jump();

        Assert.False(talk.running);
        Assert.True(TheGame.playerControll);
        Assert.Equal("", Says(mom));
        Assert.True(mom.myAnim.GetBool("integet"));
        Assert.True(mom.transform.localScale.x < 0);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AutoRunDialogueEndsAtALineWhoseActorHasNoBubble()
    {
        NewGame();
        NPC mom = null;
        Dialoge talk = null;
        EngineHost.Build(() =>
        {
            mom = Mom();
            talk = Talk(mom, new Valasz[0]);
            talk.autoRun = true;
            // The third participant is a bare object without a TextingCanvas. Line kerdes is given
            // to it, so the auto-run talk reaches a line whose actor has nothing to speak through.
            talk.resztvevok = new[] { Niki.gameObject, mom.gameObject, Obj("Apa", null) };
            talk.szovegek[1] = Line("kerdes", "Apa", "Szia!", "END");
        });
        EngineHost.Run(0.2f);
        Assert.Equal("Szia Niki!", Says(mom));
        // Within 2 s of auto-run the talk must have stopped and still run its end effects, seen as
        // the mother's flipped scale.
        EngineHost.Run(2);

        Assert.False(talk.running);
        Assert.True(mom.transform.localScale.x < 0);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("HaveItem:mandarin", true)]
    [InlineData("HaveItem:kulcs", false)]
    [InlineData("DontHaveItem:kulcs", true)]
    [InlineData("DontHaveItem:mandarin", false)]
    [InlineData("HaveItem:kulcs HaveItem:mandarin", true)]
    [InlineData("HaveItem:mandarin DontHaveItem:kulcs", true)]
    [InlineData("FlyPotroh", false)]
    [InlineData("FlyPotroh potroh", true)]
    [InlineData("locked", false)]
    public void AnAnswerShowsOnceWhenAnyOfItsConditionsPasses(string conditions, bool shown)
    {
        NewGame();
        // The test word "potroh" is taken out and turns the heroine into the fly instead of
        // becoming a condition. Example: "FlyPotroh potroh" leaves a single FlyPotroh condition,
        // and it passes.
        List<string> words = conditions.Split(' ').ToList();
        if (words.Remove("potroh")) Niki.LegyPotroh();
        // "locked" is skipped here. Each other word is split at ':' into a condition type and an
        // item. ElementAtOrDefault(1) gives a null item for bare types such as FlyPotroh.
        Feltetel[] needs = words.Where(w => w != "locked").Select(w => w.Split(':')).Select(w => Need(Enum.Parse<Feltetel.FeltetelType>(w[0]), w.ElementAtOrDefault(1))).ToArray();
        Valasz answer = Answer("Ezt.", "END", needs);
        // A locked answer stays hidden even when its conditions pass, as the "locked" row expects.
        answer.locked = words.Contains("locked");
        EngineHost.Build(() => Talk(Mom(), new[] { answer, Answer("Semmit.", "END") }));
        EngineHost.Run(0.2f);
        Jump();
        Jump();

        // The rows with two conditions show that one passing condition is enough: "HaveItem:kulcs
        // HaveItem:mandarin" shows the answer although kulcs is missing.
        Assert.Equal(shown ? new[] { "Ezt.", "Semmit." } : new[] { "Semmit." }, Buttons);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("unlock", "kerdes[0]", "Ezt.|Semmit.", null)]
    [InlineData("locking", "kerdes[1]", "", null)]
    [InlineData("unlock", "kerdes", "Semmit.", null)]
    [InlineData("SetSpecialSave", "anya,mandarin", "Semmit.", "mandarin")]
    public void EffectValuesNameALineAndItsAnswerIndexOrASaveIdAndValue(string effect, string value, string buttons, string saved)
    {
        // The first answer starts locked, so only an unlock effect in the greeting can bring it
        // back before the answers appear.
        NewGame();
        Valasz locked = Answer("Ezt.", "END");
        locked.locked = true;
        // The effect rides on the greeting line, so it has acted by the time the two presses reach
        // kerdes.
        EngineHost.Build(() => Talk(Mom(), new[] { locked, Answer("Semmit.", "END") }, Effect(Enum.Parse<DialogeEffect.DEffect>(effect), value)));
        EngineHost.Run(0.2f);
        Jump();
        Jump();

        // "kerdes[0]" unlocks answer 0 and shows both labels. "kerdes[1]" locks "Semmit." and
        // leaves none. Plain "kerdes" has no index and changes nothing.
        Assert.Equal(buttons.Split('|', StringSplitOptions.RemoveEmptyEntries), Buttons);
        Assert.Equal(saved, TheGame.curSave.GetSpecialSave("anya"));
        // The log has no "Dialogus hiba" exactly when the value has the bracket or comma form its
        // effect type reads. A value without either form is logged as an error.
        Assert.Equal(value.Contains('[') || value.Contains(','), !log.Contains("Dialogus hiba"));
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(DialogeEffect.DEffect.startToAuto, true)]
    [InlineData(DialogeEffect.DEffect.startToFeltetel, false)]
    [InlineData(DialogeEffect.DEffect.startToAktival, false)]
    public void StartEffectsDecideWhetherAnotherDialogueStartsOnEntering(DialogeEffect.DEffect effect, bool starts)
    {
        NewGame();
        Dialoge next = null;
        EngineHost.Build(() =>
        {
            NPC mom = Mom();
            next = Zone<Dialoge>("kesobbiDialogus");
            // The expected outcome is flipped at setup: startToAuto is tested on a Felteteles talk
            // that would not start by itself, and the other two on an Automatikus talk that would.
            next.start = starts ? Dialoge.DialogeStart.Felteteles : Dialoge.DialogeStart.Automatikus;
            // The second talk is 10 units away, so it does not overlap the first and the heroine
            // reaches it only when she is moved.
            next.transform.position += new Vector3(10, 0, 0);
            next.resztvevok = new[] { mom.gameObject };
            next.szovegek = new[] { Line("start", "Anya", "Megint itt?", "END") };
            next.endEffect = new DialogeEffect[0];
            // The effect's target is the second talk's GameObject; its value is null.
            Talk(mom, new[] { Answer("Semmit.", "END") }, Effect(effect, null, next.gameObject));
        });
        EngineHost.Run(0.2f);
        Jump();
        Jump();
        Choose("Semmit.");
        // Moving her into the second zone and waiting 0.2 s gives it the chance to start according
        // to its changed start mode.
        Niki.transform.position = next.transform.position;
        EngineHost.Run(0.2f);

        Assert.Equal(starts, next.running);
        Assert.Empty(Errors);
    }

    // ---- Job 27: say and trigger zones, cutscenes ----

    [Fact]
    public void SayZonesMakeTheirSpeakerSayTheLineOnceAfterTheirDelay()
    {
        NewGame();
        SayZone own = null;
        OtherSayZone other = null;
        NPC mom = null;
        EngineHost.Build(() =>
        {
            mom = Mom();
            own = Zone<SayZone>("sayZone");
            own.say = "Hol vagyok?";
            // The two delays are staggered, 1 s for the heroine's line and 2 s for the mother's,
            // so the waits below can check each one in turn.
            own.delay = 1;
            other = Zone<OtherSayZone>("anyaSayZone");
            other.say = "Gyere ide!";
            other.delay = 2;
            other.myCanvas = mom.GetComponentInChildren<TextingCanvas>();
            other.color = Color.red;
        });
        // At 0.5 s neither delay has passed. At 1.1 s only the heroine's line is showing, and that
        // zone has switched itself off, so it speaks once.
        EngineHost.Run(0.5f);
        Assert.Equal("", Says(Niki));
        EngineHost.Run(0.6f);
        Assert.Equal("Hol vagyok?", Says(Niki));
        Assert.False(own.gameObject.activeSelf);
        // At 2.1 s the mother says her line in the zone's red, and that zone has switched off too.
        // By 5.6 s both bubbles are empty again.
        EngineHost.Run(1);
        Assert.Equal("Gyere ide!", Says(mom));
        Assert.Equal(Color.red, mom.GetComponentInChildren<TextingCanvas>().myText.color);
        Assert.False(other.gameObject.activeSelf);
        EngineHost.Run(3.5f);
        Assert.Equal("", Says(Niki) + Says(mom));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TriggerZoneChecksItemsThenAfterItsDelaySwapsItemsSavesTogglesAndMessages()
    {
        NewGame();
        TriggerZone zone = null;
        NPC mom = null;
        GameObject shown = null, hidden = null;
        EngineHost.Build(() =>
        {
            mom = Mom();
            shown = Obj("kapuNyitva", null);
            shown.SetActive(false);
            hidden = Obj("kapuZarva", null);
            zone = TriggerZoneHere("kapuZona");
            zone.delay = 1;
            // The conditions are at least two mandarins, which a new game holds, and no kulcs.
            zone.haveItems.Add(new ShortItem("mandarin", 2));
            zone.dontHaveItems.Add(new ShortItem("kulcs"));
            // A ShortItem without a count removes one mandarin, leaving 2 - 1 = 1. madzag is added
            // with count 2.
            zone.removeItems.Add(new ShortItem("mandarin"));
            zone.addItems.Add(new ShortItem("madzag", 2));
            zone.enableObjects.Add(shown);
            zone.disableObjects.Add(hidden);
            zone.specialSaveId = "kapu";
            zone.specialSaveValue = "nyitva";
            zone.messageTarget = mom.gameObject;
            zone.messageText = "Telefonal";
            // The message "Telefonal" with value "true" shows up as the mother's animator bool
            // "telefonal", in lower case.
            zone.messageValue = "true";
        });
        // Nothing changes during the 1 s delay: after 0.5 s she still has 2 mandarins. By 1.1 s
        // every effect has run and the zone has deactivated itself.
        EngineHost.Run(0.5f);
        Assert.Equal(2, Count("mandarin"));
        EngineHost.Run(0.6f);

        Assert.Equal(1, Count("mandarin"));
        Assert.Equal(2, Count("madzag"));
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.Equal("nyitva", TheGame.curSave.GetSpecialSave("kapu"));
        Assert.True(mom.myAnim.GetBool("telefonal"));
        Assert.False(zone.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TriggerZoneWithoutACurrentSaveStillRunsItsOtherEffects()
    {
        NewGame();
        TriggerZone zone = null;
        EngineHost.Build(() =>
        {
            zone = TriggerZoneHere("mentesNelkulZona");
            zone.needSpecialSaveID = zone.specialSaveId = "kapu";
            zone.specialSaveValue = "nyitva";
            zone.removeControll = true;
        });
        // The save is cleared after Build but before the first frame, so the zone evaluates with
        // curSave null, and its control and deactivation effects must still take place.
        TheGame.curSave = null;
        EngineHost.Run(0.2f);

        Assert.False(TheGame.playerControll);
        Assert.False(zone.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("", "", "", true)]
    [InlineData("have:mandarin:3", "", "", false)]
    [InlineData("dont:mandarin:1", "", "", false)]
    [InlineData("dont:kulcs:1", "", "", true)]
    [InlineData("", "ajto=", "", false)]
    [InlineData("", "ajto=", "ajto=zarva", true)]
    [InlineData("", "ajto=NYITVA", "ajto=nyitva", true)]
    [InlineData("", "ajto=nyitva", "ajto=zarva", false)]
    [InlineData("potroh", "", "", false)]
    [InlineData("potroh", "", "potroh", true)]
    public void TriggerZoneRunsOnlyWhenItsItemSpecialSaveAndFlyConditionsHold(string items, string need, string saved, bool runs)
    {
        NewGame();
        // The saved column either turns her into the fly ("potroh") or stores an id=value special
        // save before the zone is built.
        if (saved == "potroh") Niki.LegyPotroh();
        else if (saved != "") TheGame.curSave.AddSpecialSave(saved.Split('=')[0], saved.Split('=')[1]);
        EngineHost.Build(() =>
        {
            TriggerZone zone = TriggerZoneHere("feltetelesZona");
            // An empty items string splits to a single empty word, so none of the three item
            // branches apply.
            string[] item = items.Split(':');
            // "have:mandarin:3" fails because a new game holds only 2. "dont:mandarin:1" fails
            // because she holds mandarin, and "dont:kulcs:1" passes because she holds no kulcs.
            if (item[0] == "have") zone.haveItems.Add(new ShortItem(item[1], int.Parse(item[2])));
            if (item[0] == "dont") zone.dontHaveItems.Add(new ShortItem(item[1], int.Parse(item[2])));
            zone.needFlyPotroh = item[0] == "potroh";
            // "ajto=" gives an empty needed value. It fails with no save but passes with
            // ajto=zarva, so an empty value only requires the id to be present. The NYITVA row
            // shows values are compared without regard to case.
            if (need != "") { zone.needSpecialSaveID = need.Split('=')[0]; zone.needSpecialSaveValue = need.Split('=')[1]; }
            zone.specialSaveId = "lefutott";
            zone.specialSaveValue = "igen";
        });
        EngineHost.Run(0.2f);

        Assert.Equal(runs ? "igen" : null, TheGame.curSave.GetSpecialSave("lefutott"));
        // GameObject.Find returns only active objects, so a zone that ran and deactivated itself
        // is no longer found.
        Assert.Equal(!runs, GameObject.Find("feltetelesZona") != null);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TriggerZoneSwapsTheInventorySetsHealthMovesObjectsTakesControlAndAutoSaves()
    {
        NewGame();
        // The pince save holds an inventory in the same name[count] form that saveInventory
        // writes, here a single kulcs.
        TheGame.curSave.AddSpecialSave("pince", "kulcs[1]");
        TriggerZone zone = null;
        GameObject box = null;
        EngineHost.Build(() =>
        {
            box = Obj("lada", null);
            zone = TriggerZoneHere("pinceZona");
            // The current inventory, oilLampOn[1]mandarin[2], is stored under otthon and cleared,
            // and then pince is loaded, leaving kulcs alone. Losing the lit lamp turns her light
            // off.
            zone.saveInventory = "otthon";
            zone.clearAfterSave = true;
            zone.loadInventory = "pince";
            zone.setHealth = 3;
            // With relative on, the box goes to zone position plus newPosition, one unit above the
            // zone.
            zone.setPosition = zone.relative = true;
            zone.positionObjs = new[] { box };
            zone.newPosition = new Vector3(0, 1, 0);
            zone.removeControll = zone.autoSave = true;
        });
        EngineHost.Run(0.2f);

        Assert.Equal(new[] { "kulcs" }, Inventory.instance.inInventory.Select(i => i.id));
        Assert.Equal("oilLampOn[1]mandarin[2]", TheGame.curSave.GetSpecialSave("otthon"));
        Assert.False(Niki.lightOn);
        Assert.Equal(3, Niki.health);
        Assert.Equal(zone.transform.position.y + 1, box.transform.position.y, 3);
        Assert.False(TheGame.playerControll);
        // autoSave writes exactly one auto_*.sav file.
        Assert.Single(Saves("auto_*.sav"));
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(TriggerZone.ChangeLight.Off, true, false, "oilLamp")]
    [InlineData(TriggerZone.ChangeLight.On, false, true, "oilLampOn")]
    [InlineData(TriggerZone.ChangeLight.On, false, false, "")]
    public void TriggerZoneLightChangeGoesWithTheLampInTheInventory(TriggerZone.ChangeLight change, bool litBefore, bool litAfter, string lamp)
    {
        NewGame();
        Niki.SwitchLight(litBefore);
        // For the no-lamp row the lamp item is removed, so turning the light on has nothing to
        // light, and she stays dark with no oil item.
        if (lamp == "") Inventory.instance.RemoveItem(new ShortItem("oilLampOn"));
        EngineHost.Build(() => TriggerZoneHere("fenyZona").changeLight = change);
        EngineHost.Run(0.2f);

        Assert.Equal(litAfter, Niki.lightOn);
        // The lamp item follows the light: turning it off leaves "oilLamp", and turning it on
        // leaves "oilLampOn".
        Assert.Equal(lamp == "" ? new string[0] : new[] { lamp }, Inventory.instance.inInventory.Select(i => i.id).Where(id => id.StartsWith("oil")));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TriggerZoneSpecialsTurnTheHeroineIntoTheFlyAndBack()
    {
        NewGame();
        // legyKabala is given so the toFly special has the item it swaps for legyKabalaOff.
        Give("legyKabala");
        TriggerZone back = null;
        EngineHost.Build(() =>
        {
            TriggerZoneHere("legyZona").special = TriggerZone.Specials.toFly;
            back = TriggerZoneHere("legyVegeZona");
            back.special = TriggerZone.Specials.flyTo;
            // The return zone starts inactive, or it would fire in the same frames as toFly.
            back.gameObject.SetActive(false);
        });
        EngineHost.Run(0.2f);
        Assert.Equal(Player.State.Fly, Niki.state);
        Assert.NotNull(NikiLegy.instance);
        Assert.True(Inventory.instance.HaveItem("legyKabalaOff"));
        Assert.False(TheGame.canSave);

        // With nemKellCollide set, just activating the zone on top of her runs flyTo. She returns
        // to Natural, gets legyKabala back and can save again.
        back.nemKellCollide = true;
        back.gameObject.SetActive(true);
        EngineHost.Run(0.2f);
        Assert.Equal(Player.State.Natural, Niki.state);
        Assert.True(Inventory.instance.HaveItem("legyKabala"));
        Assert.True(TheGame.canSave);
        Assert.Empty(Errors);
    }

    [Fact]
    public void CutsceneAnimationEventsTakeControlSayTheirLinesSaveAndGiveControlBack()
    {
        NewGame();
        AnimationHelper scene = null;
        EngineHost.Build(() =>
        {
            scene = Obj<AnimationHelper>("kocsiJelenet", null, typeof(Animator));
            scene.textingCanvas = Niki.textingCanvas;
            scene.says = new[] { "Mi volt ez?", "Egy autó..." };
            Animator anim = scene.GetComponent<Animator>();
            // Each pair binds an AnimationHelper method to a time in seconds after the "trigger"
            // animator trigger fires. Control and saving are taken at 0, lines are said at 0.5 and
            // 4, saving returns at 7, a save is made at 7.5, and control returns and the scene
            // switches off at 8.
            foreach ((string method, float at) in new[] { ("RemovePlayerControll", 0f), ("CantSave", 0f), ("Say", 0.5f), ("Say", 4f), ("CanSave", 7f), ("MakeSave", 7.5f), ("AddPlayerControll", 8f), ("DisableThis", 8f) })
                anim.OnTrigger("trigger", method, at);
            // The trigger zone on the heroine starts the scene's animation, which drives the
            // timeline above.
            TriggerZoneHere("jelenetZona").triggeredAnimation = scene.gameObject;
        });
        // The checks land between events: 0.3 s is after the start events, 0.8 s after the first
        // line, 4.3 s after the second, and 8.3 s after the end.
        EngineHost.Run(0.3f);
        Assert.False(TheGame.playerControll);
        Assert.False(TheGame.canSave);
        EngineHost.Run(0.5f);
        Assert.Equal("Mi volt ez?", Says(Niki));
        EngineHost.Run(3.5f);
        Assert.Equal("Egy autó...", Says(Niki));
        EngineHost.Run(4);

        Assert.True(TheGame.playerControll);
        Assert.True(TheGame.canSave);
        Assert.Single(Saves("auto_*.sav"));
        Assert.False(scene.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void CutsceneEventSendsTheMotherWalkingToTheXItGives()
    {
        NewGame();
        NPC mom = null;
        AnimationHelper scene = null;
        EngineHost.Build(() =>
        {
            mom = Mom();
            scene = Obj<AnimationHelper>("anyaJelenet", null, typeof(Animator));
            scene.messageTarget = mom.gameObject;
        });
        EngineHost.Run(0.1f);
        // SetMessageValue stores 9 and SendMessage passes "WalkTo" to the mother, who starts at
        // the heroine's x + 3. Within 2 s she is idle with x between 8 and 9.
        scene.gameObject.SendMessage("SetMessageValue", "9");
        scene.gameObject.SendMessage("SendMessage", "WalkTo");
        EngineHost.Run(2);

        Assert.Equal(NPC.State.IDLE, mom.state);
        Assert.InRange(mom.transform.position.x, 8, 9);

        // The numbers are read with a dot whatever the machine's decimal separator.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as the decimal separator. Unity's SendMessage runs the
        // receiver at once, so "12.5", "0.5" and the four numbers of CameraZoomTo are all parsed
        // while this culture is set.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        scene.gameObject.SendMessage("SetMessageValue", "12.5");
        scene.gameObject.SendMessage("SendMessage", "WalkTo");
        scene.gameObject.SendMessage("SetCameraBlinkScale", "0.5");
        scene.gameObject.SendMessage("CameraZoomTo", "1.5,2.5,6.5,0.5");
        // The culture is restored before running frames, so the rest of the test and later tests
        // use the machine's own.
        CultureInfo.CurrentCulture = culture;
        EngineHost.Run(2);
        Assert.InRange(mom.transform.position.x, 11.5, 12.5);
        Assert.Equal(0.5f, CamControll.instance.cameraBlinks.GetFloat("blinkScale"));
        // The third number of CameraZoomTo, 6.5, ends up as the camera's orthographic size within
        // 2 s.
        Assert.Equal(6.5f, Camera.main.orthographicSize, 1);
        Assert.Empty(Errors);
    }

    [Fact]
    public void MemoryPieceShowsTheFlashbackWhereTheCarHitsTheHeroinesGhostAndMotherFades()
    {
        NewGame();
        Emlekdarabka piece = null;
        KocsiEmlek car = null;
        GhostMom mom = null;
        GameObject memory = null;
        EngineHost.Build(() =>
        {
            memory = Obj("emlek", null);
            car = Obj<KocsiEmlek>("kocsi", memory.transform, typeof(EdgeCollider2D), typeof(AudioSource));
            car.transform.position = Niki.transform.position;
            car.GetComponent<EdgeCollider2D>().isTrigger = true;
            car.body = Obj<Animator>("kocsiTest", car.transform);
            car.sound = car.GetComponent<AudioSource>();
            car.crashSound = new AudioClip("csatt", 1);
            // A Resources entry that is not a GameObject makes the pattern fail, leaving the ghost
            // prefab null.
            car.playerGhostPrefab = Resources.Load("LevelPrefabs") is GameObject prefabs ? prefabs.transform.Find("ragDoll").gameObject : null;
            mom = Obj<GhostMom>("szellemAnya", memory.transform, typeof(Animator));
            mom.duration = 2;
            mom.GetComponent<Animator>().OnTrigger("trigger", "Disable", 2);
            // The flashback starts inactive; the piece switches it on when the heroine stands in
            // the piece's zone.
            memory.SetActive(false);
            piece = Zone<Emlekdarabka>("emlekdarabka", typeof(ParticleSystem));
            piece.particles = piece.GetComponent<ParticleSystem>();
            piece.particles.Play();
            piece.myCollider = piece.GetComponent<BoxCollider2D>();
            piece.obj = memory;
            // The piece's delay is 8 s; the checks at 0.2 s, 5.2 s and 9.7 s fall before and after
            // it.
            piece.delay = 8;
            TriggerZone fade = TriggerZoneHere("elhalvanyulZona");
            fade.transform.position += new Vector3(0, 10, 0);
            fade.messageTarget = mom.gameObject;
            fade.messageText = "FadeAway";
        });
        // On entry the memory turns on, the particles stop, the collider turns off, the mother's
        // duration 2 reaches her animator, and the car sits more than 40 units to the left.
        EngineHost.Run(0.2f);
        Assert.True(memory.activeSelf);
        Assert.False(piece.particles.isPlaying || piece.myCollider.enabled);
        Assert.Equal(2, mom.GetComponent<Animator>().GetFloat("duration"));
        Assert.True(car.transform.position.x < Niki.transform.position.x - 40);

        // Five seconds later the car has reached her: crush is set, the crash sound plays, a
        // ragdoll clone is thrown to the right, and the heroine herself stays active.
        EngineHost.Run(5);
        RagDoll ghost = GameObject.Find("ragDoll(Clone)").GetComponent<RagDoll>();
        Assert.True(car.body.GetBool("crush"));
        Assert.True(car.sound.isPlaying);
        Assert.True(ghost.mainBody.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.True(Niki.gameObject.activeSelf);
        EngineHost.Run(4.5f);
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // checks that the ghost has been removed.
        Assert.True(ghost == null);
        Assert.False(piece.gameObject.activeSelf);

        // Ten units up puts her in the fade zone. FadeAway plays, and the animator's Disable event
        // at 2 s has switched the mother off by 2.2 s.
        Niki.transform.position += new Vector3(0, 10, 0);
        EngineHost.Run(2.2f);
        Assert.False(mom.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    static WorldEvent Event(string name, bool trigged)
    {
        // The nonPublic flag lets Activator call a constructor that is not public.
        WorldEvent e = (WorldEvent)Activator.CreateInstance(typeof(WorldEvent), true);
        e.name = name;
        e.trigged = trigged;
        return e;
    }

    [Theory]
    [InlineData("haz:1", "HAZ:1", true)]
    [InlineData("haz:0", "haz:1", false)]
    [InlineData("haz:0 pince:1", "haz:0", true)]
    public void WorldEventManipulatorTogglesObjectsForTheEventsThatHappened(string happened, string required, bool toggled)
    {
        NewGame();
        TheGame.worldEvents.Clear();
        // A name:1 entry means the event happened (trigged true); any other ending means false.
        foreach (string e in happened.Split(' ', StringSplitOptions.RemoveEmptyEntries)) TheGame.SetEvent(Event(e.Split(':')[0], e.EndsWith("1")));
        GameObject on = null, off = null;
        EngineHost.Build(() =>
        {
            on = Obj("ujAjto", null);
            on.SetActive(false);
            off = Obj("regiAjto", null);
            WorldEventManipulator m = Obj<WorldEventManipulator>("esemenyek", null);
            // Row "haz:1" against "HAZ:1" toggles, so names match regardless of case. "haz:0"
            // against a required "haz:1" does not, and the extra pince event in the last row is
            // ignored.
            m.requiredEvents = required.Split(' ').Select(e => Event(e.Split(':')[0], e.EndsWith("1"))).ToList();
            m.enableObjs = new List<GameObject> { on };
            m.disableObjs = new List<GameObject> { off };
        });
        // One frame lets the manipulator compare the events. The shared event list is then
        // emptied, so it does not carry into later tests.
        EngineHost.Step();
        TheGame.worldEvents.Clear();

        Assert.Equal(toggled, on.activeSelf);
        Assert.Equal(!toggled, off.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void LoadingScreenShowsOnlyTipsWhoseSpecialSaveHolds()
    {
        NewGame();
        CamControll cam = CamControll.instance;
        // Both an empty tip list and a list whose only tip has an unmet feltetel leave the tip
        // text disabled.
        foreach (Tipp[] none in new[] { new Tipp[0], new[] { new Tipp { text = "A pince után.", feltetel = "pinceLatva" } } })
        {
            cam.tips = none;
            cam.LoadingScreen(true);
            Assert.False(cam.tipText.enabled);
        }
        cam.tips = new[] { new Tipp { text = "Mindig." }, new Tipp { text = "A pince után.", feltetel = "pinceLatva" } };
        // The fixed seed makes the 20 random tip picks repeat the same way on every run.
        UnityEngine.Random.InitState(7);
        HashSet<string> Shown()
        {
            HashSet<string> seen = new HashSet<string>();
            // Twenty loading screens collect every tip that can be drawn, and the screen is closed
            // once at the end.
            for (int i = 0; i < 20; i++) { cam.LoadingScreen(true); seen.Add(cam.tipText.text); }
            cam.LoadingScreen(false);
            return seen;
        }
        Assert.Equal(new[] { "Mindig." }, Shown());
        Assert.True(cam.tipText.enabled);
        TheGame.curSave.AddSpecialSave("pinceLatva", "true");
        // Once pinceLatva is saved, both tips get drawn. They are sorted because the set's order
        // is not fixed.
        Assert.Equal(new[] { "A pince után.", "Mindig." }, Shown().OrderBy(t => t));
        Assert.Empty(Errors);
    }

    // ---- Job 28: the code panel ----

    /// <summary>A viewer by the heroine that opens the view (pausing the game) on Aktival.</summary>
    static void Viewer(GameObject view)
    {
        // The prompt canvas starts hidden; the viewer's activation opens the view and pauses time.
        ObjectViewer viewer = Zone<ObjectViewer>("nezo");
        viewer.viewObject = view;
        viewer.textCanvas = Obj("textCanvas", viewer.transform, typeof(Text));
        viewer.textCanvas.SetActive(false);
    }

    static MenuButton Button(string name, Transform parent, float x, float y, GameObject target, string message, string value = "")
    {
        MenuButton b = Obj<MenuButton>(name, parent, typeof(RectTransform), typeof(Text), typeof(BoxCollider2D));
        b.transform.localPosition = new Vector3(x, y, 0);
        // The 80 by 80 collider makes the button clickable, and it sends its message and value to
        // the target.
        b.GetComponent<BoxCollider2D>().size = new Vector2(80, 80);
        b.messageObj = target;
        b.message = message;
        b.value = value;
        return b;
    }

    [Fact]
    public void CodePanelTypesDeletesOpensOnTheRightCodeAndFlashesOnAWrongOne()
    {
        NewGame();
        KodePanel panel = null;
        GameObject oldDoor = null, newDoor = null;
        EngineHost.Build(() =>
        {
            oldDoor = Obj("zartAjto", null);
            newDoor = Obj("nyitottAjto", null);
            newDoor.SetActive(false);
            panel = Obj<KodePanel>("kodPanel", Screen, typeof(RectTransform), typeof(AudioSource));
            panel.backObj = panel.gameObject;
            panel.textObj = Obj<Text>("kod", panel.transform, typeof(RectTransform));
            panel.redScreen = Obj("piros", panel.transform, typeof(RectTransform), typeof(Image));
            panel.aSource = panel.GetComponent<AudioSource>();
            panel.buttonSound = panel.buttonDel = panel.buttonError = panel.buttonOk = new AudioClip("gomb", 0.2f);
            // The code is "NIK". Letter buttons sit at x -300, -200, -100 and 0, and Del and Ok
            // sit on the row below.
            panel.kode = "NIK";
            panel.oldDoor = oldDoor;
            panel.newDoor = newDoor;
            foreach ((string letter, int i) in new[] { "n", "i", "k", "x" }.Select((l, i) => (l, i)))
                Button("kodGomb_" + letter, panel.transform, -300 + i * 100, 0, panel.gameObject, "LetterClicked", letter);
            Button("kodTorol", panel.transform, -300, -100, panel.gameObject, "Del");
            Button("kodOk", panel.transform, -200, -100, panel.gameObject, "Ok");
            Viewer(panel.gameObject);
        });
        EngineHost.Run(0.2f);
        Tap();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);

        // The letters are typed in upper case: n then x shows "NX".
        foreach (string b in new[] { "n", "x" }) Program.Do("click kodGomb_" + b);
        Assert.Equal("NX", panel.textObj.text);
        // A wrong code turns the red screen on and leaves the old door. The red screen is off
        // again within 1.1 s.
        Program.Do("click kodOk");
        Assert.True(panel.redScreen.activeSelf);
        Assert.True(oldDoor.activeSelf);
        EngineHost.Run(1.1f);
        Assert.False(panel.redScreen.activeSelf);

        foreach (string b in new[] { "kodTorol", "kodGomb_i", "kodGomb_k", "kodOk" }) Program.Do("click " + b);
        Assert.True(newDoor.activeSelf);
        Assert.False(oldDoor.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(TheGame.playerControll);
        Assert.Empty(Errors);
    }

    // ---- Job 29: the piano ----

    static KeyCode[] PianoKeys = { KeyCode.A, KeyCode.S, KeyCode.D };

    /// <summary>A three-key piano on the screen with the tune A (half note), S (quarter), D; hidden until opened.</summary>
    static ZongoraPok Piano()
    {
        // The piano starts hidden so only the viewer opens it. Its three keys sit at x -200, 0 and
        // 200 and each sends "Fog" to it.
        ZongoraPok piano = Obj<ZongoraPok>("zongora", Screen, typeof(RectTransform));
        piano.gameObject.SetActive(false);
        piano.fogKeys = PianoKeys;
        piano.fogak = PianoKeys.Select((k, i) =>
        {
            MenuImageButton key = Obj<MenuImageButton>("fog_" + k, piano.transform, typeof(RectTransform), typeof(Image), typeof(AudioSource), typeof(BoxCollider2D));
            key.transform.localPosition = new Vector3(-200 + i * 200, -300, 0);
            key.GetComponent<BoxCollider2D>().size = new Vector2(150, 300);
            key.GetComponent<AudioSource>().clip = new AudioClip("hang" + k, 1);
            key.useColors = false;
            key.messageObject = piano.gameObject;
            key.message = "Fog";
            return key.gameObject;
        }).ToArray();
        piano.pressedFogPics = PianoKeys.Select(k => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
        // Both markers are built alike: a hidden cover image and the green and red colours it can
        // take.
        KottaLegy Marker(string name)
        {
            KottaLegy m = Obj<KottaLegy>(name, piano.transform, typeof(RectTransform));
            m.cover = Obj(name + "Cover", m.transform, typeof(RectTransform), typeof(Image));
            m.cover.SetActive(false);
            m.greenCoverColor = Color.green;
            m.redCoverColor = Color.red;
            return m;
        }
        piano.kottaLegy = Marker("kottaLegy");
        piano.fogLegy = Marker("fogLegy");
        // The tune is A with value 2, then S and D with value 4, on note positions at x -300, -150
        // and 0. The timed test treats value 2 as 1 s and value 4 as 0.5 s.
        piano.bociBoci = new[] { ('A', 2), ('S', 4), ('D', 4) }.Select((n, i) =>
        {
            RectTransform at = Obj<RectTransform>("hangjegy" + i, piano.transform);
            at.localPosition = new Vector3(-300 + i * 150, 200, 0);
            return new Hangjegy { code = n.Item1, hanyad = n.Item2, position = at };
        }).ToArray();
        piano.enableAtEnd = Obj("zongoraKesz", null);
        piano.enableAtEnd.SetActive(false);
        // Finishing shows the enableAtEnd object and hides the piano itself.
        piano.disableAtEnd = piano.gameObject;
        return piano;
    }

    /// <summary>
    /// After the wait the key is held for one frame and released the next, so each press spends two
    /// steps.
    /// </summary>
    static void Press(KeyCode key, float after = 0)
    {
        EngineHost.Run(after);
        Input.SetKey(key, true);
        EngineHost.Step();
        Input.SetKey(key, false);
        EngineHost.Step();
    }

    [Fact]
    public void PianoTakesThePracticeInOrderThenTheTimedTuneAndFinishes()
    {
        NewGame();
        ZongoraPok piano = null;
        EngineHost.Build(() => { piano = Piano(); Viewer(piano.gameObject); });
        EngineHost.Run(0.2f);
        Tap();
        Assert.Equal(0, Time.timeScale);
        Assert.False(MobilControll.instance.active);

        // Practice expects the notes in order: D after A is not accepted and leaves the state at
        // GYAKORLO. Clicking key 0 restarts with A, and then S and D complete the practice,
        // switching to ELES.
        Press(KeyCode.A);
        Press(KeyCode.D, 0.3f);
        Assert.Equal(ZongoraPok.State.GYAKORLO, piano.state);
        Click(piano.fogak[0].transform.position);
        foreach (KeyCode k in new[] { KeyCode.S, KeyCode.D }) Press(k, 0.3f);
        Assert.Equal(ZongoraPok.State.ELES, piano.state);
        Assert.True(piano.kottaLegy.cover.activeSelf);

        Press(KeyCode.A, 0.5f);
        // Two steps are subtracted from each wait to cover the two frames of the previous press,
        // so S lands 1 s after A (a half note) and D 0.5 s after S.
        Press(KeyCode.S, 1 - 2 / 60f);
        Press(KeyCode.D, 0.5f - 2 / 60f);
        Assert.True(piano.enableAtEnd.activeSelf);
        Assert.False(piano.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(KeyCode.S, 1.0f, 0.5f, 2)]
    [InlineData(KeyCode.S, 0.8f, 0.5f, 2)]
    [InlineData(KeyCode.S, 0.6f, 0.6f, 0)]
    [InlineData(KeyCode.S, 1.4f, 0.6f, 0)]
    [InlineData(KeyCode.D, 1.0f, 0.5f, 0)]
    public void TimedNoteCountsOnlyInsideItsWindowAndALateOrEarlyOneWidensIt(KeyCode key, float after, float window, int nextNote)
    {
        NewGame();
        ZongoraPok piano = null;
        EngineHost.Build(() => piano = Piano());
        EngineHost.Run(0.2f);
        // Setting ELES and activating directly skips the viewer and the practice.
        piano.state = ZongoraPok.State.ELES;
        piano.gameObject.SetActive(true);
        Press(KeyCode.A, 0.2f);
        // Example rows: S after 1.0 s or 0.8 s counts and moves the marker to note 2, with the
        // window still 0.5. S after 0.6 s or 1.4 s misses, widens errorTime to 0.6 and sends the
        // marker back to note 0. The wrong key D also sends it back, with the window unchanged.
        Press(key, after - 2 / 60f);
        EngineHost.Run(0.5f);

        Assert.Equal(window, piano.errorTime, 3);
        Assert.Equal(piano.bociBoci[nextNote].position.localPosition, piano.kottaLegy.transform.localPosition);
        Assert.Empty(Errors);
    }

    // ---- Job 30: the drawing board ----

    /// <summary>The board on the screen, in its letter card stage, with the card, slot and letter prefabs it builds from.</summary>
    static Rajztabla Board(string solution)
    {
        // The card prefab's 50 by 80 collider is what the drag helpers hit; each card shows its
        // letter in a child text.
        GameObject card = EngineHost.Prefab("betuKartya", g =>
        {
            g.AddComponent<RectTransform>();
            g.AddComponent<Image>();
            g.AddComponent<BoxCollider2D>().size = new Vector2(50, 80);
            g.AddComponent<BetuKartya>().letterText = Obj<Text>("betu", g.transform, typeof(RectTransform));
        });
        GameObject slot = EngineHost.Prefab("kartyaSlot", g =>
        {
            g.AddComponent<RectTransform>();
            g.AddComponent<KartyaSlot>().myText = Obj<Text>("betu", g.transform, typeof(RectTransform));
        });
        GameObject letter = EngineHost.Prefab("mftp", g => { g.AddComponent<RectTransform>(); g.AddComponent<Text>(); });

        Rajztabla board = Obj<Rajztabla>("rajztabla", Screen, typeof(RectTransform), typeof(Canvas), typeof(AudioSource), typeof(ParticleSystem));
        board.gameObject.SetActive(false);
        board.rajzok = new[] { new Rajz { id = "haz", answers = "HAZ,OTTHON" } };
        board.rajzosPart = Obj("rajzos", board.transform, typeof(RectTransform));
        board.rajzKep = Obj<Image>("kep", board.rajzosPart.transform, typeof(RectTransform));
        board.rajzInput = Obj<Text>("input", board.rajzosPart.transform, typeof(RectTransform));
        board.kotosPart = Obj("kotos", board.transform, typeof(RectTransform));
        board.mftpParent = Obj<RectTransform>("megfejtes", board.kotosPart.transform);
        board.kartyaParent = Obj<RectTransform>("kartyak", board.kotosPart.transform);
        board.slotParent = Obj<RectTransform>("slotok", board.kotosPart.transform);
        board.megfejtes = solution;
        board.mftpPref = letter;
        board.betuKardPref = card;
        board.kardSlotPrefab = slot;
        // Separate font objects let Decoded tell a placed letter (handwriting font) from an
        // unplaced one.
        board.alienFont = new Font();
        board.handwriteFont = new Font();
        board.kretaCursor = new Texture2D(4, 4);
        board.irasAudio = board.GetComponent<AudioSource>();
        board.blackCloud = board.GetComponent<ParticleSystem>();
        board.helpButton = Obj<MenuButton>("segitseg", board.kotosPart.transform, typeof(RectTransform), typeof(Image), typeof(AudioSource));
        Obj("betu", board.helpButton.transform, typeof(Text));
        board.helpButton.enabled = false;
        return board;
    }

    static Vector3 World(Rajztabla board, string path) => board.kotosPart.transform.Find(path).position;
    /// <summary>
    /// Each solution letter reads as itself when it is drawn in the handwriting font, and as "_"
    /// otherwise.
    /// </summary>
    static string Decoded(Rajztabla board) => string.Concat(board.mftpParent.GetComponentsInChildren<Text>().Select(t => t.font == board.handwriteFont ? t.text : "_"));

    static BetuKartya Card(Rajztabla board, char letter) => board.kartyaParent.GetComponentsInChildren<BetuKartya>().First(c => c.letter == letter);

    /// <summary>
    /// The button is pressed on the card, moved to the target, and released. The 0.05 s wait lets
    /// the drop settle.
    /// </summary>
    static void DragCard(Rajztabla board, char card, Vector3 to)
    {
        MouseAt(Card(board, card).transform.position);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        MouseAt(to);
        EngineHost.Step();
        Input.SetMouseButton(0, false);
        EngineHost.Run(0.05f);
    }

    /// <summary>
    /// Slots are named kardSlot_ plus their letter, one per distinct solution letter.
    /// </summary>
    static void DragCard(Rajztabla board, char card, char slot) => DragCard(board, card, board.slotParent.Find("kardSlot_" + slot).position);

    [Fact]
    public void DrawingBoardDecodesThePlacedCardsAndGetsThemBackAfterALoad()
    {
        NewGame();
        Rajztabla board = null;
        EngineHost.Build(() => { board = Board("NIKI"); Viewer(board.gameObject); });
        EngineHost.Run(0.2f);
        Tap();
        Assert.Equal(Rajztabla.RajztablaState.PASSWORD, board.state);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("____", Decoded(board));

        DragCard(board, 'K', 'N');
        Assert.Equal("K___", Decoded(board));
        DragCard(board, 'I', 'I');
        DragCard(board, 'X', 'K');
        Assert.Equal("KIXI", Decoded(board));
        // Dropping a card on the solution area takes it off its slot, and the K positions turn
        // back to "_".
        DragCard(board, 'K', board.mftpParent.position);
        Assert.Equal("_IXI", Decoded(board));
        DragCard(board, 'N', 'N');
        Assert.Equal("NIXI", Decoded(board));
        // Each placement is stored as RajzLetter_ plus the slot letter, here K holding card X.
        Assert.Equal("X", TheGame.curSave.GetSpecialSave("RajzLetter_K"));

        // After a quick save and reload the board is built again from scratch, so the letters,
        // card positions and busy slots must all come back from the save.
        board.Exit();
        TheGame.instance.QuickSave();
        new GameLoader().LoadLatest();
        EngineHost.Run(0.2f);
        EngineHost.Build(() => { board = Board("NIKI"); Viewer(board.gameObject); });
        EngineHost.Run(0.2f);
        Tap();

        Assert.Equal("NIXI", Decoded(board));
        foreach ((char slot, char card) in new[] { ('N', 'N'), ('I', 'I'), ('K', 'X') })
        {
            Assert.Equal(board.slotParent.Find("kardSlot_" + slot).localPosition.x, Card(board, card).transform.localPosition.x, 3);
            Assert.True(board.slotParent.Find("kardSlot_" + slot).GetComponent<KartyaSlot>().busy);
        }
        DragCard(board, 'X', board.mftpParent.position);
        Assert.Equal("NI_I", Decoded(board));
        Assert.Empty(Errors);
    }

    [Fact]
    public void DrawingBoardWithDigitsInItsSolutionSetsUpWithoutTheirCards()
    {
        NewGame();
        Rajztabla board = null;
        EngineHost.Build(() => { board = Board("12345"); Viewer(board.gameObject); });
        EngineHost.Run(0.2f);
        Tap();

        // Each of the five digits shows as an underscore, and the board sets up with no errors.
        Assert.Equal("_____", Decoded(board));
        Assert.Empty(Errors);
    }

    [Fact]
    public void DrawingBoardKeyboardOpensEmpty()
    {
        NewGame();
        Rajztabla board = null;
        EngineHost.Build(() => board = Board("NIKI"));
        EngineHost.Run(0.2f);
        board.ShowKeyboard();

        Assert.Equal("", TouchScreenKeyboard.last.text);
    }

    // ---- Job 31: the painting door ----

    [Fact]
    public void PaintingDoorWithAllItsItemsInHandOpensOnAktivalAndMarksItActiveInTheSave()
    {
        NewGame();
        Give("kulcs");
        Give("madzag");
        FestmenyAjto painting = null;
        EngineHost.Build(() =>
        {
            painting = Zone<FestmenyAjto>("festmenyAjto");
            // The painting sits 3 units away, so at first the heroine is outside it and the prompt
            // stays hidden.
            painting.transform.position += new Vector3(3, 0, 0);
            painting.keys = new[] { "kulcs", "madzag" };
            painting.textCanvas = Obj("textCanvas", painting.transform, typeof(Text));
            painting.textCanvas.GetComponent<Text>().text = "Felakaszt";
            painting.textCanvas.SetActive(false);
            painting.kellMegSayZone = Obj("kellMeg", null);
            painting.kellMegSayZone.SetActive(false);
            painting.keszObj = Obj("kesz", null);
            painting.keszObj.SetActive(false);
        });
        EngineHost.Run(0.2f);
        Assert.False(painting.textCanvas.activeSelf);
        Niki.transform.position = painting.transform.position;
        EngineHost.Run(0.2f);
        Assert.True(painting.textCanvas.activeSelf);
        // Standing in front of it shows the prompt, with "E - " put before its text.
        Assert.StartsWith("E - ", painting.textCanvas.GetComponent<Text>().text);

        // Activating takes both keys from the inventory, marks PicturePuzzleActive and takes
        // control. Within 3.1 s the finished object shows, the painting hides and control returns.
        Tap();
        Assert.Equal("true", TheGame.curSave.GetSpecialSave("PicturePuzzleActive"));
        Assert.Equal(0, Count("kulcs") + Count("madzag"));
        Assert.False(TheGame.playerControll);
        EngineHost.Run(3.1f);
        Assert.True(painting.keszObj.activeSelf);
        Assert.False(painting.gameObject.activeSelf);
        Assert.True(TheGame.playerControll);
        Assert.Empty(Errors);
    }

    // ---- Job 32: the Mario box ----

    [Fact]
    public void MarioBoxHitFromBelowGivesItsItemOnce()
    {
        NewGame();
        MarioBox box = null;
        EngineHost.Build(() =>
        {
            box = Obj<MarioBox>("marioBox", null, typeof(Animator), typeof(BoxCollider2D));
            // The box is 4 units above the heroine; its animator starts with active set.
            box.transform.position = Niki.transform.position + new Vector3(0, 4, 0);
            box.boxAnim = box.GetComponent<Animator>();
            box.boxAnim.SetBool("active", true);
            box.kerdojel = Obj("kerdojel", box.transform, typeof(SpriteRenderer));
            box.boxObj = Obj("doboz", box.transform, typeof(SpriteRenderer));
            box.gifParent = Obj("gif", box.transform);
            box.gifParent.transform.localPosition = new Vector3(0, 1, 0);
            box.tartalom = MarioBox.MBoxItem.Mandarin;
            box.pickableManadarin = EngineHost.Prefab("mandarinPickable", g =>
            {
                g.tag = "item";
                g.AddComponent<BoxCollider2D>().isTrigger = true;
                g.AddComponent<Pickable>().thisItem = new ShortItem("mandarin", 1);
                g.GetComponent<Pickable>().textCanvas = Obj("textCanvas", g.transform, typeof(RectTransform), typeof(Canvas));
                Obj("text", g.GetComponent<Pickable>().textCanvas.transform, typeof(RectTransform), typeof(Text));
                Obj("csillogas", g.transform, typeof(ParticleSystem));
            });
            // The hit zone's centre is 0.7 units under the box (3.3 above her start) and is 1 by
            // 0.4. oneUseOnly is off, so it can send "Hit" on every entry.
            TriggerZone head = TriggerZoneHere("marioBoxAlja");
            head.transform.position = box.transform.position + new Vector3(0, -0.7f, 0);
            head.GetComponent<BoxCollider2D>().size = new Vector2(1, 0.4f);
            head.oneUseOnly = false;
            head.messageTarget = box.gameObject;
            head.messageText = "Hit";
        });
        EngineHost.Run(0.2f);
        // The jump as the physics would move her: up under the box and back down, twice.
        for (int jump = 0; jump < 2; jump++)
        {
            // Forty steps of 0.05 take her up 2 units and then back down. The loop runs twice, so
            // the zone can be entered twice.
            for (int i = 0; i < 40; i++) { Niki.transform.position += new Vector3(0, 0.05f, 0); EngineHost.Step(); }
            for (int i = 0; i < 40; i++) { Niki.transform.position -= new Vector3(0, 0.05f, 0); EngineHost.Step(); }
        }

        // Both jumps spawn only one pickable, placed at the gif parent. The box ends with no hits
        // left, active off and the question mark hidden.
        Pickable item = Assert.Single(box.gifParent.GetComponentsInChildren<Pickable>());
        Assert.Equal(box.gifParent.transform.position, item.transform.position);
        Assert.Equal(0, box.numberOfHits);
        Assert.False(box.boxAnim.GetBool("active"));
        Assert.False(box.kerdojel.activeSelf);
        Assert.Empty(Errors);
    }
}
