/*
 * Plays the first level through simulated touches and mouse drags, stepping the engine host and
 * then checking the heroine, the joystick, the buttons, the inventory and the scene. Each test
 * starts with NewGame, then uses helpers that change the input state and run frames: Touch holds a
 * finger for some seconds, Lift clears it, Tap makes a short touch at the stick's centre, and
 * Stand teleports the player. Assertions read shared singletons such as Player.instance,
 * MobilControll, HInput, Inventory.instance and TheGame. The order of steps matters, because most
 * effects appear only after the engine has run at least one frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The heroine's actions on the first level, driven by touches through MobilControll and HInput.
/// Screen points are on the stand-in's 1280x720 screen: the joystick's centre is (150, 150), its
/// walk band starts 19.2 pixels out in x (10.8 in y), its run band 128 (72 in y), and the control
/// area is the circle of radius 146.9 around the centre.
/// </summary>
public class TouchTests : EngineTest
{
    /// <summary>
    /// Tests add pixel offsets to this centre, so each (dx, dy) is measured against the band
    /// thresholds given in the class summary.
    /// </summary>
    static readonly Vector2 joy = new Vector2(150, 150);
    /// <summary>
    /// Finger ids for the stick and the button, although the test for lifting an earlier finger
    /// uses raw ids 0 and 1 with their roles swapped.
    /// </summary>
    const int stick = 0, button = 1;

    /// <summary>
    /// Projects a named object's world position to screen pixels so that a touch lands on it.
    /// </summary>
    static Vector2 ScreenOf(string name) => Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
    static Player Niki => Player.instance;
    static Text Said => Niki.textingCanvas.myText;

    /// <summary>
    /// Sets the finger's touch and runs the engine for the given time, which is 0.1 s by default.
    /// </summary>
    static void Touch(int finger, Vector2 at, float seconds = 0.1f) { Input.SetTouch(finger, at); EngineHost.Run(seconds); }
    // The touch ends the next frame; the scripts built before MobilControll read it one frame later.
    static void Lift(int finger) { Input.SetTouch(finger, null); EngineHost.Step(); EngineHost.Step(); }
    /// <summary>
    /// Hides the inherited Tap: the touch at the centre is held for one step and then lifted, so it
    /// is short and does not move, unlike the touches in LongOrMovedTouchOnTheJoystickIsNoTap.
    /// </summary>
    static new void Tap() { Touch(stick, joy, 0); EngineHost.Step(); Lift(stick); }
    /// <summary>
    /// Runs 0.1 s after the teleport so that triggers and prompts can react to the new position.
    /// </summary>
    static void Stand(float x, float y = 2) { Niki.transform.position = new Vector3(x, y, 0); EngineHost.Run(0.1f); }
    /// <summary>
    /// The owner's textCanvas child is its interaction prompt, and tests read its activeSelf to see
    /// whether the prompt is shown.
    /// </summary>
    static GameObject Prompt(string owner) => GameObject.Find(owner).transform.Find("textCanvas").gameObject;

    /// <summary>Drags an inventory item with the mouse and lets it go over a world point.</summary>
    static void Drag(string itemId, Vector3 onto)
    {
        // myItem?.id lets empty slots pass the test, and First throws if no slot holds the item.
        Slot slot = GameObject.FindGameObjectsWithTag("slot").Select(s => s.GetComponent<Slot>()).First(s => s.myItem?.id == itemId);
        // Every mouse change is followed by at least one frame, so the drag sees the press, the
        // move and the release in separate frames.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(slot.transform.position)); EngineHost.Step();
        Input.SetMouseButton(0, true); EngineHost.Step();
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(onto)); EngineHost.Step();
        Input.SetMouseButton(0, false); EngineHost.Run(0.05f);
    }

    // ---- Job 15: the touch controls ----

    [Theory]
    [InlineData(5, 5, "")]
    [InlineData(-60, 0, "Left")]
    [InlineData(60, 8, "Right")]
    [InlineData(140, 0, "Right,Futas")]
    [InlineData(0, 60, "")]
    [InlineData(0, 100, "Up")]
    [InlineData(-60, -100, "Left,Down,Tart")]
    public void JoystickBandsGiveTheHeldDirections(float dx, float dy, string held)
    {
        NewGame();
        // Example: (60, 8) is past 19.2 in x but under 128, which gives Right without Futas. A dy
        // of 8 or 60 gives no vertical key, while 100 gives Up, so the cases show that a vertical
        // key needs more than 60.
        Touch(stick, joy + new Vector2(dx, dy));

        string[] names = { "Left", "Right", "Futas", "Up", "Down", "Tart" };
        // HInput.Key is used as the filter, and the join keeps the order of names, so the expected
        // strings must list directions in that order.
        Assert.Equal(held, string.Join(",", names.Where(HInput.Key)));
    }

    [Theory]
    [InlineData(640, 360)]
    [InlineData(290, 210)]
    public void TouchOutsideTheControlAreaMovesNothing(float x, float y)
    {
        NewGame();
        // (290, 210) lies 140 and 60 pixels from the centre, a distance of about 152.3, which is
        // outside the 146.9 circle. The same finger then slides to a point that would walk, but it
        // still moves nothing.
        Touch(stick, new Vector2(x, y), 0.5f);
        Touch(stick, joy + new Vector2(-60, 0), 0.5f);

        Assert.Null(MobilControll.joystick);
        Assert.Equal(0, Niki.transform.position.x, 3);
        Assert.Equal(0, Niki.animator.GetInteger("state"));
    }

    [Fact]
    public void KnobFollowsTheFingerWithinItsCircle()
    {
        NewGame();
        Joy2D joy2D = GameObject.Find("Joy2D").GetComponent<Joy2D>();
        float idleAlpha = joy2D.backGround.GetComponent<Image>().color.a;

        Touch(stick, joy + new Vector2(60, 0));
        // The idle knob is at (225, 225), the centre 150 times 1.5 canvas units, so 60 pixels
        // right gives 225 + 90 = 315. The background alpha doubles while the stick is touched.
        Assert.Equal(315, joy2D.button.anchoredPosition.x, 1);
        Assert.Equal(225, joy2D.button.anchoredPosition.y, 1);
        Assert.Equal(2 * idleAlpha, joy2D.backGround.GetComponent<Image>().color.a, 3);
        // Far out the knob stops on the control area's circle (canvas units are 1.5 screen pixels).
        Touch(stick, joy + new Vector2(0, 300));
        // A 300 pixel offset is clamped to 146.86 pixels, which is about 220.3 canvas units above
        // 225.
        Assert.Equal(225 + 146.86f * 1.5f, joy2D.button.anchoredPosition.y, 0);
        Lift(stick);
        // The knob is checked again only one step after Lift, when it is back at the centre and
        // the alpha is back at its idle value.
        EngineHost.Step();
        Assert.Equal(new Vector2(225, 225), joy2D.button.anchoredPosition);
        Assert.Equal(idleAlpha, joy2D.backGround.GetComponent<Image>().color.a, 3);
    }

    [Fact]
    public void ButtonGivesDownPressUpEdgesAndShowsItsPressedSprite()
    {
        NewGame();
        MobilButton a = GameObject.Find("buttonA").GetComponent<MobilButton>();
        Sprite released = a.imageObj.sprite;
        var seen = new System.Collections.Generic.List<string>();
        // Records one entry per frame: the button's state name followed by the edge flags HInput
        // reports for Jump in that frame.
        void Frame() { EngineHost.Step(); seen.Add(MobilControll.instance.ButtonAState + (HInput.KeyDown("Jump") ? "+down" : "") + (HInput.Key("Jump") ? "+held" : "") + (HInput.KeyUp("Jump") ? "+up" : "")); }

        Input.SetTouch(button, ScreenOf("buttonA"));
        Frame(); Frame();
        Assert.Same(a.pressedImage, a.imageObj.sprite);
        Frame();
        Input.SetTouch(button, null);
        Frame(); Frame();

        // Five frames: the press frame gives Down with the down edge, two held frames give Press,
        // the release frame gives Up with the up edge, and after that the state is None.
        Assert.Equal(new[] { "Down+down", "Press+held", "Press+held", "Up+up", "None" }, seen);
        Assert.Same(released, a.imageObj.sprite);
    }

    [Fact]
    public void JoystickKeepsItsFingerWhenAnEarlierFingerLifts()
    {
        NewGame();
        // Finger 0 presses buttonB, then finger 1 walks left. Lifting finger 0 changes finger 1's
        // place among the touches.
        Touch(0, ScreenOf("buttonB"), 0);
        Touch(1, joy + new Vector2(-60, 0), 0.2f);
        Lift(0);
        float x = Niki.transform.position.x;
        EngineHost.Run(0.2f);

        // Walking left for 0.2 s after the lift must cover more than 0.9 units, so the joystick
        // still follows finger 1.
        Assert.True(Niki.transform.position.x < x - 0.9f);
    }

    [Fact]
    public void DeadJoystickTakesANewTouchByItsPlaceAmongTheTouches()
    {
        // A Joystick built outside the scene, with dead set so that it has to pick up a new touch.
        Joystick stickAlone = new Joystick(0, 0.1f, 0.015f, joy) { dead = true };
        Touch(button, joy + new Vector2(-60, 0)); // finger 1 is the only touch, at place 0
        stickAlone.Update();
        // The direction is asserted only after two Update calls.
        stickAlone.Update();
        Assert.True(stickAlone.isLeft());
    }

    [Theory]
    [InlineData(0, 0.3f)]
    [InlineData(30, 0.1f)] // a short step into the walk band
    public void LongOrMovedTouchOnTheJoystickIsNoTap(float dx, float seconds)
    {
        NewGame();
        // At x = 3 the key's prompt is shown (see TapPicksUpTheKey), so a touch counted as a tap
        // would pick up the key.
        Stand(3);
        Touch(stick, joy, 0.05f);
        // Either the touch stays still for 0.3 s more, or it moves 30 pixels, past the 19.2 walk
        // band.
        Touch(stick, joy + new Vector2(dx, 0), seconds);
        Lift(stick);

        Assert.DoesNotContain(Inventory.instance.inInventory, i => i.id == "kulcs");
    }

    // ---- Job 16: move ----

    [Theory]
    [InlineData(-60, -1, 1, 1)]
    [InlineData(60, 1, 1, -1)]
    [InlineData(-140, -1, 4, 1)]
    [InlineData(140, 1, 4, -1)]
    [InlineData(10, 0, 0, 1)]
    public void JoystickWalksAndRuns(float dx, int way, int state, float facing)
    {
        NewGame();
        Touch(stick, joy + new Vector2(dx, 0), 0.5f);

        // Rounding to 3 decimals turns tiny drift into sign 0 for the case under the walk band.
        Assert.Equal(way, System.Math.Sign(System.Math.Round(Niki.transform.position.x, 3)));
        Assert.Equal(state, Niki.animator.GetInteger("state"));
        Assert.Equal(state == 4, Niki.running);
        // Walking left keeps scale 1 and walking right flips it to -1. Running (state 4) must also
        // cover more than 2.5 units in 0.5 s.
        Assert.Equal(facing, Niki.transform.localScale.x);
        if (state == 4) Assert.True(System.Math.Abs(Niki.transform.position.x) > 5 * 0.5f);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ButtonAJumpsOnceAndSidewaysWithTheJoystick()
    {
        NewGame();
        // The stick is set with no run time, so both touches are active when the button's frames
        // run.
        Touch(stick, joy + new Vector2(60, 0), 0);
        Touch(button, ScreenOf("buttonA"), 0.3f);

        float force = Niki.jumpForce * Time.fixedDeltaTime;
        // The expected sideways velocity is a quarter of the vertical jump velocity, jumpForce
        // times fixedDeltaTime, and it is compared exactly.
        Assert.Equal(new Vector2(force / 4, force), Niki.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void DownWithButtonADropsThroughTheOneWayPlatform()
    {
        NewGame();
        BoxCollider2D platform = GameObject.Find("platform01").GetComponent<BoxCollider2D>();
        // Standing at (-20, 6.65) puts her on platform01, which is solid until she drops through
        // it.
        Stand(-20, 6.65f);
        Assert.True(Niki.grounded);
        Assert.False(platform.isTrigger);

        Touch(stick, joy + new Vector2(0, -100), 0);
        Touch(button, ScreenOf("buttonA"));

        Assert.True(platform.isTrigger);
        Assert.False(Niki.grounded);
        // After the drop the platform collider is a trigger, she is no longer grounded and her
        // velocity is zero.
        Assert.Equal(Vector2.zero, Niki.GetComponent<Rigidbody2D>().velocity);
    }

    [Theory]
    [InlineData(-100, -1.25f, 2)]
    [InlineData(0, 0, 1)]
    public void HoldingDownPushesTheBoxAlong(float dy, float boxMoved, int state)
    {
        NewGame();
        Transform box = GameObject.Find("doboz01").transform;
        // At -12.9 she is next to the box, which starts at x = -14, and its prompt is shown.
        Stand(-12.9f);
        Assert.True(Prompt("doboz01").activeSelf);

        Touch(stick, joy + new Vector2(-60, dy), 0.5f);

        // Pushing left with dy = -100 moves the box 1.25 units to -15.25 in state 2. Without the
        // down key the box stays at -14 and she only walks (state 1). In both cases she ends left
        // of -13.9.
        Assert.Equal(-14 + boxMoved, box.position.x, 1);
        Assert.Equal(state, Niki.animator.GetInteger("state"));
        Assert.True(Niki.transform.position.x < -13.9f);
    }

    [Fact]
    public void UntaggedBoxIsFreedWhenABreakableObjectLeavesIt()
    {
        NewGame();
        Tolhato box = GameObject.Find("doboz01").GetComponent<Tolhato>();
        // The tag is cleared so that the box is blocked and freed only by the tagged crate.
        box.tag = "Untagged";
        GameObject crate = new GameObject("lada");
        crate.AddComponent<BoxCollider2D>();
        crate.AddComponent<Rigidbody2D>();
        crate.tag = "torheto";
        // Placing the crate at -13.5, just right of the box, sets rightBlocked. Moving it to -10
        // clears the flag.
        crate.transform.position = new Vector3(-13.5f, 0.8f, 0);
        EngineHost.Run(0.1f);
        Assert.True(box.rightBlocked);

        crate.transform.position = new Vector3(-10, 0.8f, 0);
        EngineHost.Run(0.1f);
        Assert.False(box.rightBlocked);
    }

    // ---- Job 17: interact ----

    [Fact]
    public void TapPicksUpTheKey()
    {
        NewGame();
        Stand(3);
        Assert.True(Prompt("kulcs").activeSelf);

        Tap();

        Assert.Contains(Inventory.instance.inInventory, i => i.id == "kulcs");
        Assert.Null(GameObject.Find("kulcs"));
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(true, Ajto.AjtoState.OPEN, "Kinyílt!")]
    [InlineData(false, Ajto.AjtoState.CLOSE, "Nincs kulcsom hozzá!")]
    public void TapOpensTheDoorOnlyWithItsKey(bool haveKey, Ajto.AjtoState state, string says)
    {
        NewGame();
        // With the key, the tap opens the door and uses up the key. Without it the door stays
        // closed. In both cases the key is not in the inventory afterwards and the message appears
        // in her text.
        if (haveKey) Inventory.instance.AddItem(TheGame.instance.GetItem("kulcs"));
        Ajto door = GameObject.Find("ajto01").GetComponent<Ajto>();
        Stand(6);
        Assert.True(Prompt("ajto01").activeSelf);

        Tap();

        Assert.Equal(state, door.ajtoState);
        Assert.DoesNotContain(Inventory.instance.inInventory, i => i.id == "kulcs");
        Assert.Contains(says, Said.text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TapFlipsTheSwitchThenItRestsItsTime()
    {
        NewGame();
        GameObject lamp = GameObject.Find("faliLampa01");
        Stand(-8);

        Tap();
        Assert.False(lamp.activeSelf);
        // A second tap right after the first leaves the lamp off. Only after 3 s does a tap turn
        // it back on.
        Tap();
        Assert.False(lamp.activeSelf);
        EngineHost.Run(3);
        Tap();
        Assert.True(lamp.activeSelf);
    }

    [Fact]
    public void OnlyTheNearestObjectShowsItsPromptAndTakesTheTap()
    {
        NewGame();
        // Moving the key to (5, 1) and standing at 5.2 makes the key nearer than the door, so only
        // the key's prompt shows and the tap leaves the door closed.
        GameObject.Find("kulcs").transform.position = new Vector3(5, 1, 0);
        Stand(5.2f);

        Assert.True(Prompt("kulcs").activeSelf);
        Assert.False(Prompt("ajto01").activeSelf);
        Tap();
        Assert.Contains(Inventory.instance.inInventory, i => i.id == "kulcs");
        Assert.Equal(Ajto.AjtoState.CLOSE, GameObject.Find("ajto01").GetComponent<Ajto>().ajtoState);
    }

    // ---- Job 18: hide ----

    [Fact]
    public void TapHidesInTheHidingPlaceAndWalkingOutUnhides()
    {
        NewGame();
        // The true argument also finds the Text while the prompt is inactive. Its ending changes
        // between the two labels as she hides and comes out.
        Text prompt = Prompt("rejtekhely01").GetComponentInChildren<Text>(true);
        Stand(-4);
        Assert.EndsWith("Elrejtőz", prompt.text);

        Tap();
        Assert.True(Niki.hideing);
        Assert.Equal(Niki.hideingColorAdd, Niki.myTorzo.GetComponent<SpriteRenderer>().color);
        Assert.EndsWith("Előbújik", prompt.text);

        // Walking right for 1 s ends the hiding and restores her body's white color.
        Touch(stick, joy + new Vector2(60, 0), 1);
        Assert.False(Niki.hideing);
        Assert.Equal(Color.white, Niki.myTorzo.GetComponent<SpriteRenderer>().color);
    }

    // ---- Job 19: fight ----

    [Fact]
    public void HoldingBSwingsTheMacheteUntilTheSwingEnds()
    {
        NewGame();
        Niki.UseThis(TheGame.instance.GetItem("matchete"));
        // One step after UseThis the weapon exists and buttonB's image is enabled.
        EngineHost.Step();
        Weapon machete = Niki.myWeapon.GetComponent<Weapon>();
        Assert.True(GameObject.Find("buttonB").GetComponent<Image>().enabled);

        Touch(button, ScreenOf("buttonB"));
        Assert.True(machete.attack);
        Assert.True(machete.sound.isPlaying);
        // The swing ends within 0.6 s after the lift.
        Lift(button);
        EngineHost.Run(0.6f);
        Assert.False(machete.attack);
        Assert.Empty(Errors);
    }

    [Fact]
    public void BHeldLongerThanOneSwingKeepsTheBladeSharp()
    {
        NewGame();
        Niki.UseThis(TheGame.instance.GetItem("matchete"));
        EngineHost.Step();
        Weapon machete = Niki.myWeapon.GetComponent<Weapon>();

        // Held for 1 s, longer than one swing, the attack flag is still set when the test checks
        // it.
        Touch(button, ScreenOf("buttonB"), 1);
        Assert.True(machete.attack);
        Lift(button);
        EngineHost.Run(0.6f);
        Assert.False(machete.attack);
    }

    [Fact]
    public void HoldingBRaisesTheShield()
    {
        NewGame();
        // A shield item built in place: holding B sets the pajzs animator flag and enables its
        // collider, and Lift clears both.
        Niki.UseThis(new Item("pajzs", 1, null, null, "", ""));
        EngineHost.Step();
        Collider2D shield = Niki.myWeapon.GetComponent<Collider2D>();

        Touch(button, ScreenOf("buttonB"));
        Assert.True(Niki.animator.GetBool("pajzs"));
        Assert.True(shield.enabled);
        Lift(button);
        Assert.False(Niki.animator.GetBool("pajzs"));
        Assert.False(shield.enabled);
    }

    // ---- Job 20: forms ----

    [Theory]
    [InlineData(false, typeof(NikiFlyHead))]
    [InlineData(true, typeof(NikiLegy))]
    public void TapAtTheCharmTurnsHerIntoAFlyThatCannotSave(bool flownBefore, System.Type form)
    {
        NewGame();
        // The firstTimeFly special save decides which form is expected: NikiLegy if it is set,
        // NikiFlyHead if not.
        if (flownBefore) TheGame.curSave.AddSpecialSave("firstTimeFly", "false");
        Stand(20);
        Assert.True(GameObject.Find("Main/textCanvas").activeSelf);

        Tap();

        Assert.Equal(Player.State.Fly, Niki.state);
        Assert.False(Niki.enabled);
        Assert.NotNull(CamControll.instance.target.GetComponent(form));
        Assert.False(TheGame.canSave);
        // The quick save button's collider is disabled one step after saving is turned off.
        EngineHost.Step();
        Assert.False(GameObject.Find("QuickSaveButton").GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void FlyFliesWithTheJoystickAndTurnsBackWithTheCharm()
    {
        NewGame();
        TheGame.curSave.AddSpecialSave("firstTimeFly", "false");
        Stand(20);
        Tap();
        Transform fly = NikiLegy.instance.transform;

        Touch(stick, joy + new Vector2(0, 100), 0.5f);
        Lift(stick);
        Vector3 flown = fly.position;
        // Holding up for 0.5 s lifts the fly to about y = 4. Dragging legyKabalaOff onto it brings
        // her back 0.2 units above the fly and replaces the item with legyKabala.
        Assert.Equal(4, flown.y, 1);
        Assert.Contains(Inventory.instance.inInventory, i => i.id == "legyKabalaOff");
        Drag("legyKabalaOff", flown);

        Assert.Equal(Player.State.Natural, Niki.state);
        Assert.True(Niki.enabled);
        Assert.True(TheGame.canSave);
        Assert.Equal(flown.y + 0.2f, Niki.transform.position.y, 3);
        Assert.Contains(Inventory.instance.inInventory, i => i.id == "legyKabala");
        Assert.Empty(Errors);
    }

    [Fact]
    public void HalfFlyZoneAndBackThroughTheJoystick()
    {
        NewGame();
        // At x = 26 she enters HalfFly and saving is off. Holding up for 2 s brings her above y =
        // 7, back to Natural, and removes the halfFly clone.
        Stand(26);
        Assert.Equal(Player.State.HalfFly, Niki.state);
        Assert.False(TheGame.canSave);

        Touch(stick, joy + new Vector2(0, 100), 2);

        Assert.Equal(Player.State.Natural, Niki.state);
        Assert.True(TheGame.canSave);
        Assert.True(Niki.transform.position.y > 7);
        Assert.Null(GameObject.Find("halfFly(Clone)"));
        Assert.Empty(Errors);
    }

    // ---- Job 21: lamps ----

    [Fact]
    public void LampDraggedOntoHerSwitchesTheLight()
    {
        NewGame();
        Assert.True(Niki.lightOn);

        // Each drag of oilLampOn onto her toggles lightOn and its animator flag.
        Drag("oilLampOn", Niki.transform.position);
        Assert.False(Niki.lightOn);
        Assert.False(Niki.animator.GetBool("lightOn"));
        Drag("oilLampOn", Niki.transform.position);
        Assert.True(Niki.animator.GetBool("lightOn"));
    }

    [Fact]
    public void HandLampPutsOutTheOilLampAndAimsUpWithTheJoystick()
    {
        NewGame();
        Niki.UseThis(new Item("handLamp", 1, null, null, "", ""));
        EngineHost.Run(0.1f);
        Transform beam = Niki.myWeapon.transform.Find("spotlight");
        // The beam starts level. Holding up makes its x angle read above 300, because eulerAngles
        // wraps a negative tilt into the 0 to 360 range.
        Assert.Equal(0, beam.rotation.eulerAngles.x, 1);

        Assert.False(Niki.lightOn);
        Assert.True(Niki.myWeapon.GetComponent<Animator>().GetBool("on"));
        Touch(stick, joy + new Vector2(0, 100));
        Assert.True(beam.rotation.eulerAngles.x > 300);
    }
}
