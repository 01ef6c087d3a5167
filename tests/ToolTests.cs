/*
 * Runs a started game frame by frame through EngineHost and checks its tools through their visible
 * effects: console replies, files written under dataDir, achievement flags, camera positions and
 * component state. Keys are simulated by setting Input state and stepping the host, so each script
 * sees a key go down in one frame and up in the next. Obj builds test objects under the scene's
 * Main object, with an optional trigger box, and MoveNiki places the heroine and runs the host so
 * triggers react before the checks. Every test ends by asserting that Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 37-41: the developer console, screenshots, achievements, the camera and the ambience
/// scripts, on the first level as NewGame() starts it. The console reads single key presses
/// (letters, digits, Space) and runs the line on Return.
/// </summary>
public class ToolTests : EngineTest
{
    /// <summary>
    /// The key is held for exactly one step and released in the next, so a script polling it sees
    /// one down and one up change per call.
    /// </summary>
    static void Press(KeyCode k) { Input.SetKey(k, true); EngineHost.Step(); Input.SetKey(k, false); EngineHost.Step(); }

    static void OpenConsole()
    {
        // Both keys go down in the same step and come up together in the next, so the pair is held
        // at once; two Press calls would hold them one at a time.
        Input.SetKey(KeyCode.Insert, true); Input.SetKey(KeyCode.End, true); EngineHost.Step();
        Input.SetKey(KeyCode.Insert, false); Input.SetKey(KeyCode.End, false); EngineHost.Step();
    }

    /// <summary>Types a line into the open console, presses Return and gives back the lines it answered.</summary>
    static string Cmd(string line)
    {
        // respondText is cleared first, so the returned text holds only this command's reply
        // lines.
        Console.respondText.Clear();
        foreach (char c in line)
        {
            // Space has its own key code and a digit maps to Alpha0 plus its value ('2' gives
            // Alpha0 + 2, Alpha2); any other character is cast straight to KeyCode, whose letter
            // codes equal the lowercase character codes, so commands must be typed in lowercase.
            if (c == ' ') Press(KeyCode.Space);
            else if (char.IsDigit(c)) Press(KeyCode.Alpha0 + (c - '0'));
            else Press((KeyCode)c);
        }
        // Return runs the typed line; the reply lines are joined with newlines, so the EndsWith
        // checks below look at the last reply line.
        Press(KeyCode.Return);
        return string.Join("\n", Console.respondText);
    }

    /// <summary>An object under Main with the script, and a trigger box of the given size if any.</summary>
    static T Obj<T>(string name, Vector3 at, float size = 0) where T : Component
    {
        GameObject g = new GameObject(name);
        // With worldPositionStays false the object is parented first, and the world position set
        // next makes `at` the final position whatever Main's transform is.
        g.transform.SetParent(GameObject.Find("Main").transform, false);
        g.transform.position = at;
        // A size of zero or less adds no collider; a positive size adds a square trigger, size 2
        // giving a 2 by 2 box centred on the object.
        if (size > 0)
        {
            BoxCollider2D box = g.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = Vector2.one * size;
        }
        // The script is added after the collider, so the collider already exists when the script's
        // Awake runs.
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Positions are compared within 0.01 world units because camera and physics positions carry
    /// float error.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");

    /// <summary>
    /// Teleports the heroine to (x, y, 0), with y defaulting to 2, then runs the host for the given
    /// seconds.
    /// </summary>
    static void MoveNiki(float x, float y = 2, float seconds = 0.2f) { Player.instance.transform.position = new Vector3(x, y, 0); EngineHost.Run(seconds); }

    // ---- Job 37: the developer console ----

    [Fact]
    public void ConsoleOpensOnInsertAndEndAndItsItemCommandsChangeTheInventory()
    {
        NewGame();
        OpenConsole();
        Assert.True(Console.instance.canvas.activeSelf);
        // Opening the console takes control away from the heroine; the off command at the end
        // gives it back.
        Assert.False(TheGame.playerControll);
        Assert.Contains("Consol_bekapcsolva.", Console.instance.respondField.text);

        // Adding two kulcs and removing one leaves a count of 1, which listinventoryitems shows as
        // "kulcs - 1".
        Assert.Contains("Item <color=green>succesully added!", Cmd("add kulcs 2"));
        Assert.Equal(2, Inventory.instance.GetItem("kulcs").count);
        Assert.Contains("removed 1 x kulcs", Cmd("remove kulcs 1"));
        Assert.Equal(1, Inventory.instance.GetItem("kulcs").count);
        Assert.Contains("kulcs - 1", Cmd("listinventoryitems"));
        Assert.Contains("kulcsMadzagon", Cmd("listitems"));
        // A command with a missing or unknown argument answers with an error as its last reply
        // line.
        Assert.EndsWith("Missing itemID.", Cmd("add"));
        Assert.EndsWith("There is no xx -item.", Cmd("add xx"));
        Assert.EndsWith("...remove what?", Cmd("remove"));
        // An unknown command is echoed whole, whether it has two words or six.
        Assert.EndsWith("Ismeretlen Parancs:</color>frobnicate now", Cmd("frobnicate now"));
        Assert.EndsWith("Ismeretlen Parancs:</color>frobnicate a b c d e", Cmd("frobnicate a b c d e"));
        // The input field is emptied after each Return.
        Assert.Equal(string.Empty, Console.instance.inputField.text);

        Cmd("off");
        Assert.False(Console.instance.canvas.activeSelf);
        Assert.True(TheGame.playerControll);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ConsoleSaveCommandsWriteTheSaveTheXmlAndTheLog()
    {
        NewGame();
        OpenConsole();
        // With an id and a value, specialsave stores the pair in the current save; with only an id
        // it answers with a failure line.
        Assert.Contains("id: door value:open", Cmd("specialsave door open"));
        Assert.Equal("open", TheGame.curSave.GetSpecialSave("door"));
        Assert.Contains("SpecialSave FAIL", Cmd("specialsave door"));
        Assert.Contains("door / open", Cmd("listspecialsaves"));
        Cmd("savegame");
        // Four seconds are run so that the quick save started by savegame exists before the files
        // are counted.
        EngineHost.Run(4);
        Assert.Single(Saves("quick_*.sav"));
        Cmd("savexml");
        // save.xml and console.log are both read straight from dataDir.
        Assert.Contains("<specialSaves>", File.ReadAllText(Path.Combine(dataDir, "save.xml")));
        Cmd("saveconsole");
        Assert.Contains("Console saved.", File.ReadAllText(Path.Combine(dataDir, "console.log")));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ConsoleLanguageCommandsSwitchTheLanguage()
    {
        NewGame();
        OpenConsole();
        // Magyar is the starting language, and the language list shows Magyar first, then English.
        Assert.Contains("<color=green>Magyar</color>", Cmd("getcurlang"));
        Assert.EndsWith("Magyar\nEnglish", Cmd("listlanguanges"));
        Assert.EndsWith("To what languange?", Cmd("changelanguange"));
        // An unknown language name leaves Options.instance.languange as it was.
        Assert.EndsWith("Languange not found!</color>", Cmd("changelanguange klingon"));
        Assert.Equal("Magyar", Options.instance.languange);

        // Lowercase "english" selects English, after which listinventoryitems shows item names in
        // English.
        Assert.EndsWith("English", Cmd("changelanguange english"));
        Assert.Equal("English", Options.instance.languange);
        Assert.Contains("Oil lamp - oilLampOn", Cmd("listinventoryitems"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ConsoleLevelCommandsListAndReachPointsAndLevels()
    {
        NewGame();
        // Empty .unity files give readlevels its level list, one of them in a subfolder;
        // listlevels then shows bare names without folder or extension, in this order.
        Directory.CreateDirectory(Path.Combine(dataDir, "Scenes", "house"));
        File.WriteAllText(Path.Combine(dataDir, "Scenes", "mainMenu_a.unity"), "");
        File.WriteAllText(Path.Combine(dataDir, "Scenes", "house", "lvlNiki01.unity"), "");
        OpenConsole();

        // listpoints reports point 1 at (10, 2, 0), and goto 1 puts the heroine exactly there.
        Assert.Contains("1, at: <color=green>(10.0, 2.0, 0.0)</color> with name: <color=green>startingPos1", Cmd("listpoints"));
        Assert.Contains("Player send to", Cmd("goto 1"));
        Assert.Equal(new Vector3(10, 2, 0), Player.instance.transform.position);
        // An unknown point number and an unknown level name each answer with a not-found line.
        Assert.Contains("Nem található <color=red>7", Cmd("goto 7"));
        Assert.EndsWith("goto <level name>/<point number>", Cmd("goto"));
        Assert.Contains("levels readed", Cmd("readlevels"));
        Assert.EndsWith("mainMenu_a\nlvlNiki01", Cmd("listlevels"));
        Assert.Contains("no <color=red>lvlnowhere", Cmd("goto lvlnowhere"));

        // A level loaded through goto brings a new Console instance, so the old reference must
        // differ; the console is opened again before reload.
        Console first = Console.instance;
        Cmd("goto lvlniki01");
        EngineHost.Run(0.5f);
        Assert.NotSame(first, Console.instance);
        Assert.Equal("lvlNiki01", SceneManager.GetActiveScene().name);

        OpenConsole();
        Cmd("reload 1");
        EngineHost.Run(0.5f);
        // reload 1 stores door number 1 in the save and brings the heroine to point 1, checked
        // within tolerance.
        Assert.Equal(1, TheGame.curSave.playerSave.doorNo);
        Near(new Vector3(10, 2, 0), Player.instance.transform.position);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ConsoleHeroineCommandsToggleHerPartsAndEndTheGame()
    {
        NewGame();
        Player niki = Player.instance;
        OpenConsole();
        // flypotroh activates spiderTorObj, and spiderarmor activates every object in
        // spiderArmors.
        Cmd("flypotroh");
        Assert.True(niki.spiderTorObj.activeSelf);
        Cmd("spiderarmor");
        Assert.All(niki.spiderArmors, a => Assert.True(a.activeSelf));
        // addhars creates an object named hars at the heroine's position.
        Cmd("addhars");
        Assert.Equal(niki.transform.position, GameObject.Find("hars").transform.position);
        Cmd("removehars");
        // Destroy takes effect only at the end of a frame, so one step is needed before Find stops
        // seeing hars.
        EngineHost.Step();
        Assert.Null(GameObject.Find("hars"));
        Assert.EndsWith("PlayerControll: True", Cmd("playercontroll"));
        Cmd("oztetem");
        EngineHost.Run(2);
        Assert.True(niki.ozTetem);

        Cmd("kill");
        // 1.1 seconds are run after kill, and by then the active scene must be gameOver.
        EngineHost.Run(1.1f);
        Assert.Equal("gameOver", SceneManager.GetActiveScene().name);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ConsoleDisplayCommandsChangeScreenCameraAndPanels()
    {
        NewGame();
        // The disabled object tagged editorlight under Main is what the editorlight on and off
        // commands switch.
        GameObject editorLight = new GameObject("editorLight01") { tag = "editorlight" };
        editorLight.transform.SetParent(GameObject.Find("Main").transform);
        editorLight.SetActive(false);
        OpenConsole();

        // The screen starts at 1280 x 720; setresolution fails with only a width and succeeds with
        // a width and a height.
        Assert.Contains("Resolution: 1280 x 720", Cmd("getresolution"));
        Assert.Contains("not succes", Cmd("setresolution 800"));
        Assert.Contains("width height succes", Cmd("setresolution 800 600"));
        Assert.Equal((800, 600), (Screen.width, Screen.height));

        // togglefps switches the FPS flag and display on; one step later the text is a whole
        // number, and a second togglefps switches both off.
        Cmd("togglefps");
        Assert.True(FPS.on && Console.instance.fpsObj.gameObject.activeSelf);
        EngineHost.Step();
        Assert.Matches(@"^\d+$", Console.instance.fpsObj.textObj.text);
        Cmd("togglefps");
        Assert.False(FPS.on || Console.instance.fpsObj.gameObject.activeSelf);

        Cmd("showtime");
        // After one second of showtime the text is digits, optionally split by colons; a second
        // showtime hides it.
        EngineHost.Run(1);
        Assert.True(TimeSinceStart.show);
        Assert.Matches(@"^\d+(:\d+)*$", TimeSinceStart.instance.thisText.text);
        Cmd("showtime");
        Assert.False(TimeSinceStart.show);

        // freecam with no argument asks for on or off.
        Assert.EndsWith("freecam on/off?", Cmd("freecam"));
        Cmd("freecam on");
        Assert.True(CamControll.instance.freeCamMode);
        Cmd("freecam off");
        Assert.False(CamControll.instance.freeCamMode);

        Cmd("gui off");
        // gui off deactivates Main/GUI; after gui on, GameObject.Find, which sees only active
        // objects, finds the message text again.
        Assert.False(GameObject.Find("Main").transform.Find("GUI").gameObject.activeSelf);
        Cmd("gui on");
        Assert.NotNull(GameObject.Find("GUI/Canvas/gameMessageText"));

        Cmd("editorlight on");
        Assert.True(editorLight.activeSelf);
        Cmd("editorlight off");
        Assert.False(editorLight.activeSelf);

        // The reply ends with only the first word, hello, coloured orange.
        Assert.EndsWith("<color=orange>hello</color>", Cmd("say hello world"));
        Cmd("turnmusic");
        // turnmusic disables the level's background audio source.
        Assert.False(DefaultLvlSetuper.instance.backgroundAudioSource.enabled);

        // The console command closes the console, and exit sets the host's quit request.
        Cmd("console");
        Assert.False(Console.instance.canvas.activeSelf);
        OpenConsole();
        Cmd("exit");
        Assert.True(EngineHost.quitRequested);
        Assert.Empty(Errors);
    }

    // ---- Job 38: screenshots ----

    static void AssertImage(string file, string kind)
    {
        // For png the first eight bytes are matched and the width and height are read as
        // big-endian 32-bit integers at offsets 16 and 20: 1280 is stored as 0, 0, 5, 0, which
        // gives 5 << 8 = 1280. IEND must be the type of the last chunk, which sits before a 4-byte
        // trailer. Any other kind is checked only by its first two and last two bytes.
        byte[] b = File.ReadAllBytes(file);
        if (kind == "png")
        {
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, b.Take(8));
            Assert.Equal(Screen.width, (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19]);
            Assert.Equal(Screen.height, (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            Assert.Equal("IEND", System.Text.Encoding.ASCII.GetString(b, b.Length - 8, 4));
        }
        else
        {
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, b.Take(2));
            Assert.Equal(new byte[] { 0xFF, 0xD9 }, b.Skip(b.Length - 2));
        }
    }

    // The ScreenSave key is read through HInput, which answers only the touch controls, and
    // no touch control carries it: the key's action (TheGame.ScreenSave, CamControll.SaveScreen)
    // is called as the key would call it.
    [Theory]
    [InlineData("key", "Screenshots/TheOverdreamer_*.png")]
    [InlineData("camera", "screenshot_*.jpg")]
    [InlineData("console", "Screenshots/TheOverdreamer_*.png")]
    [InlineData("C", "capture.png")]
    public void ScreenshotsAreWrittenAsImageFiles(string how, string pattern)
    {
        NewGame();
        // The image files are looked for under dataDir, so the working directory is switched there
        // and restored in finally, even when an assertion fails.
        string cwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(dataDir);
        try
        {
            if (how == "key") TheGame.ScreenSave();
            if (how == "camera") CamControll.instance.SaveScreen();
            if (how == "console") { OpenConsole(); Assert.EndsWith("Screen Saved...", Cmd("transparentscreensave")); }
            // The capture object is stepped once before C is pressed, so it is already running
            // when the key comes.
            if (how == "C") { Obj<TransparencyCaptureToFile>("capture", Vector3.zero); EngineHost.Step(); Press(KeyCode.C); }
            // A tenth of a second is run so each writer finishes before the files are listed.
            EngineHost.Run(0.1f);
        }
        finally { Directory.SetCurrentDirectory(cwd); }

        // The pattern is split into a folder and a file mask; for capture.png the folder is empty,
        // so Path.Combine yields dataDir itself.
        string[] files = Directory.GetFiles(Path.Combine(dataDir, Path.GetDirectoryName(pattern)), Path.GetFileName(pattern));
        Assert.Single(files);
        // The pattern's last three characters, png or jpg, choose the check.
        AssertImage(files[0], pattern.Substring(pattern.Length - 3));
        if (how == "key") Assert.Equal("Screenshot saved.", GameObject.Find("gameMessageText").GetComponent<UnityEngine.UI.Text>().text);
        // After transparentscreensave, Main/GUI must be active.
        if (how == "console") Assert.True(GameObject.Find("Main").transform.Find("GUI").gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ScreenshotTestPutsTheScaledScreenOnItsMesh()
    {
        NewGame();
        ScreenshotTest shot = Obj<ScreenshotTest>("screenshotTest", Vector3.zero);
        shot.meshRenderer = shot.gameObject.AddComponent<MeshRenderer>();
        // Z makes the shot. The 1280 x 720 screen scaled to width 300 gives 300 x 168.75, and the
        // texture must be 300 x 168.
        Press(KeyCode.Z);

        Texture t = shot.meshRenderer.material.mainTexture;
        Assert.Equal((300, 168), (t.width, t.height));
        Texture2D small = new Texture2D(10, 5);
        small.SetPixels(Enumerable.Repeat(Color.red, 50).ToArray());
        // A 10 x 5 texture fitted into a 300 x 300 box keeps its 2:1 ratio, so it becomes 300 x
        // 150, and the far corner pixel stays red.
        Texture2D big = GameSaver.Texture2DFitTo(300, 300, small);
        Assert.Equal((300, 150, Color.red), (big.width, big.height, big.GetPixel(299, 149)));
        Assert.Contains("Make screenshot!", log);
        Assert.Empty(Errors);
    }

    // ---- Job 39: achievements ----

    /// <summary>A spider egg under Main that breaks at one hit, counted for ach_spiderEggs.</summary>
    static Torheto Egg(string name, Vector3 at)
    {
        // The egg gets a size 1 trigger box, and its emitter and enable arrays are set empty, so
        // breaking it starts nothing else.
        Torheto t = Obj<Torheto>(name, at, 1);
        t.gameObject.AddComponent<AchivementHandler>().thisAchivement = Steam.Achivement.ach_spiderEggs;
        t.emitters = new ParticleSystem[0];
        t.enableObjects = new GameObject[0];
        return t;
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(0, false)]
    public void BreakingTheLastSpiderEggUnlocksItsAchievement(int brokenBefore, bool unlocked)
    {
        GooglePlay.instance = null;
        NewGame();
        // The level gets two egg ids. With brokenBefore 1, pete01 is already counted, so breaking
        // pete02 completes the list and unlocks the achievement; with 0, one egg remains and
        // nothing unlocks.
        TheGame.instance.allPokPete.AddRange(new[] { "lvlNiki01Main/pete01", "lvlNiki01Main/pete02" });
        TheGame.curSave.achSave.pokPetek.AddRange(TheGame.instance.allPokPete.Take(brokenBefore));
        Player.instance.AddWeapon("matchete");
        EngineHost.Step();
        // The weapon is stepped in before the swing starts, and the egg is then placed on the
        // weapon's position so the swing reaches it.
        Player.instance.CsapasOn();
        Torheto egg = Egg("pete02", Player.instance.myWeapon.transform.position);
        EngineHost.Run(0.1f);

        Assert.False(egg.gameObject.activeSelf);
        Assert.Contains("lvlNiki01Main/pete02", TheGame.curSave.achSave.pokPetek);
        Assert.Equal(unlocked, PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_SPIDER_EGGS").IsUnlocked);
        Assert.Equal(unlocked, Steam.isAchivementActivated(Steam.Achivement.ach_spiderEggs));

        Program.Do("click QuickSaveButton");
        EngineHost.Run(4);
        // The quick save written after the break holds brokenBefore + 1 ids: 2 or 1.
        Assert.Equal(brokenBefore + 1, new GameLoader().GetSaves().Single().achSave.pokPetek.Count);
        Assert.Empty(Errors);
    }

    [Fact]
    public void PickingTheHiddenLevelsItemUnlocksItsAchievement()
    {
        GooglePlay.instance = null;
        Program.Start(dataDir);
        // The scene builder is registered before New Game, so the kulcs object in the built level
        // carries the hidden-level achievement handler.
        EngineHost.RegisterScene("lvlNiki01", () =>
        {
            LevelScene.Build();
            GameObject.Find("kulcs").AddComponent<AchivementHandler>().thisAchivement = Steam.Achivement.ach_hiddenLvl;
        });
        Program.Do("click NewGameButton");
        Program.Do("wait 31");
        // The heroine stands at x 3, then finger 0 touches screen point (150, 150) and lifts to
        // pick the item.
        MoveNiki(3);
        Program.Do("touch 0 150 150");
        Program.Do("lift 0");
        EngineHost.Step();

        Assert.True(Inventory.instance.HaveItem("kulcs"));
        Assert.True(Steam.isAchivementActivated(Steam.Achivement.ach_hiddenLvl));
        // Only the picked item's achievement unlocks; the spider egg one stays off.
        Assert.False(Steam.isAchivementActivated(Steam.Achivement.ach_spiderEggs));
        Assert.Empty(Errors);
    }

    [Fact]
    public void AchievementsButtonShowsTheListWhenSignedIn()
    {
        GooglePlay.instance = null;
        Program.Start(dataDir);
        // Right after start the button's collider is enabled, and clicking it must log
        // ShowAchievementsUI.
        Assert.True(GameObject.Find("AchievementsButton").GetComponent<BoxCollider2D>().enabled);
        Program.Do("click AchievementsButton");
        Assert.Contains("ShowAchievementsUI", log);
        Assert.Empty(Errors);
    }

    // ---- Job 40: the camera ----

    [Fact]
    public void CameraFollowsTheHeroineAndAnOffsetZoneShiftsIt()
    {
        NewGame();
        Transform cam = Camera.main.transform;
        // The camera keeps z at -100 in every check of this test.
        Near(new Vector3(0, 6, -100), cam.position);

        Obj<CameraOffsetZone>("offsetZone", new Vector3(13, 2, 0), 2).offset = new Vector2(2, -1);
        MoveNiki(13, 2, 1);
        // Inside the zone the offset (2, -1) moves the camera from (13, 6) to (15, 5); at x 16,
        // outside the 2-unit box around 13, it returns to (16, 6).
        Near(new Vector3(15, 5, -100), cam.position);
        MoveNiki(16, 2, 1);
        Near(new Vector3(16, 6, -100), cam.position);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(60)]
    [InlineData(29)]
    [InlineData(28)]
    public void ShowZoneToursItsTargetsAndGivesTheCameraBack(int fps)
    {
        NewGame();
        // The frame length comes from the case, 60, 29 or 28 frames per second, so the tour is
        // timed at slower frame rates; it is set back to 1/60 before the final checks.
        EngineHost.frameLength = 1f / fps;
        Transform cam = Camera.main.transform;
        CameraShowZone show = Obj<CameraShowZone>("showZone", new Vector3(13, 2, 0), 2);
        show.targets = new[] { new Vector3(13, 12, 0), new Vector3(3, 12, 0) }.Select(p => new GameObject("target") { transform = { position = p } }).ToArray();
        show.time = 1;
        // Starting at x 16, outside the zone, and then moving to 13 makes a fresh entry.
        MoveNiki(16);
        MoveNiki(13, 2, 1.2f);

        // During the tour the heroine has no control and the camera has no follow target, sitting
        // on the first target.
        Assert.False(TheGame.playerControll);
        Assert.Null(CamControll.instance.target);
        Near(new Vector3(13, 12, -100), cam.position);
        EngineHost.Run(1.6f);
        Near(new Vector3(3, 12, -100), cam.position);
        // Three more seconds end the tour: control and the follow target return, the camera sits
        // at (13, 6), and the zone is inactive.
        EngineHost.Run(3);
        EngineHost.frameLength = 1f / 60;

        Assert.True(TheGame.playerControll);
        Assert.Equal(Player.instance.gameObject, CamControll.instance.target);
        Near(new Vector3(13, 6, -100), cam.position);
        Assert.False(show.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ShowZoneEnteredAgainDuringItsTourStillGivesTheCameraBack()
    {
        NewGame();
        CameraShowZone show = Obj<CameraShowZone>("showZone", new Vector3(13, 2, 0), 2);
        show.targets = new[] { new GameObject("target") { transform = { position = new Vector3(13, 12, 0) } } };
        // With useOnce and removePlayerControll off, the zone is left and entered again half a
        // second into its tour, and the camera must still end up following the heroine.
        show.useOnce = show.removePlayerControll = false;
        MoveNiki(16);
        MoveNiki(13, 2, 0.5f);
        MoveNiki(16);
        MoveNiki(13, 2, 6);

        Assert.Equal(Player.instance.gameObject, CamControll.instance.target);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AmbientZoneShakeBlinkAndLoadingScreenWork()
    {
        NewGame();
        CamControll cc = CamControll.instance;
        Color basic = RenderSettings.ambientLight;
        Obj<AmbientZone>("ambientZone", new Vector3(13, 2, 0), 2).color = Color.red;
        MoveNiki(13, 2, 1.2f);
        // Colors are compared through ToString, which rounds each component, so small float
        // differences do not fail the check.
        Assert.Equal(Color.red.ToString(), RenderSettings.ambientLight.ToString());
        MoveNiki(16, 2, 1.2f);
        Assert.Equal(basic.ToString(), RenderSettings.ambientLight.ToString());
        // With dontNeedCollider set and no trigger box, the zone at x 40 applies blue without the
        // heroine entering it.
        AmbientZone everywhere = Obj<AmbientZone>("ambientEverywhere", new Vector3(40, 2, 0));
        everywhere.dontNeedCollider = true;
        everywhere.color = Color.blue;
        EngineHost.Run(1.2f);
        Assert.Equal(Color.blue.ToString(), RenderSettings.ambientLight.ToString());

        Vector3 still = cc.transform.position;
        cc.CameraShake(0.5f, 1);
        bool shaken = false;
        // The camera position is sampled over 20 single steps, since any one step may leave it in
        // place; two seconds later it must be back at the still position.
        for (int i = 0; i < 20; i++) { EngineHost.Step(); shaken |= cc.transform.position != still; }
        // The shake must also start the camera's audio source, at volume 1.
        Assert.True(shaken && cc.source.isPlaying && cc.source.volume == 1);
        EngineHost.Run(2);
        Near(still, cc.transform.position);

        // Blinks(true, 0.5) sets the animator's blink flag within 0.6 s, and InstantBlinks(false)
        // drops the blink image alpha to 0 at once.
        cc.Blinks(true, 0.5f);
        EngineHost.Run(0.6f);
        Assert.True(cc.cameraBlinks.GetBool("blink"));
        cc.InstantBlinks(false);
        Assert.Equal(0, cc.blinkObject.color.a);

        Obj<LoadLevelZone>("toNextLevel", new Vector3(-11, 2, 0), 2).lvlName = "lvlNiki01";
        // Entering the LoadLevelZone shows the black canvas, removes control and fills the tip
        // text, which must not contain #.
        MoveNiki(-11, 2, 0.1f);
        Assert.True(cc.blackCanvas.activeSelf);
        Assert.False(TheGame.playerControll);
        Assert.StartsWith("Az <b>", cc.tipText.text);
        Assert.DoesNotContain("#", cc.tipText.text);
        Assert.Empty(Errors);
    }

    // ---- Job 41: ambience ----

    [Fact]
    public void AmbienceScriptsChangeSoundAnimatorsAndPositions()
    {
        NewGame();
        Transform main = GameObject.Find("Main").transform;
        // Go makes a child of Main at (x, 2), adds the listed components and gives any AudioSource
        // a clip made with length 60, which bounds the playback time checked below.
        GameObject Go(string name, float x, params Type[] parts)
        {
            GameObject g = new GameObject(name);
            foreach (Type t in parts) g.AddComponent(t);
            g.transform.SetParent(main, false);
            g.transform.position = new Vector3(x, 2, 0);
            if (g.GetComponent<AudioSource>() is AudioSource a) a.clip = new AudioClip(name, 60);
            return g;
        }
        GameObject sound = null, drops = null, random = null, cough = null, washer = null, hum = null, swing = null, grass = null, cloud = null,
            follower = null, eye = null, editorOnly = null, hiddenOnly = null, label = null, bell = null, quake = null, dust = null, mirror = null;
        // Everything is created inside EngineHost.Build, and the locals declared above hold the
        // objects for the checks that follow.
        EngineHost.Build(() =>
        {
            sound = Go("soundZone", 40, typeof(SoundZone), typeof(AudioSource));
            sound.GetComponent<SoundZone>().aSource = sound.GetComponent<AudioSource>();
            sound.GetComponent<AudioSource>().loop = true;
            sound.GetComponent<AudioSource>().volume = 0.8f;
            // A trigger at x 13 forwards collider events to the sound zone at x 40, with its
            // special messages set to empty strings.
            SendColliderData sender = Obj<SendColliderData>("soundZoneTrigger", new Vector3(13, 2, 0), 2);
            sender.targetObj = sound;
            sender.specialStayMessage = sender.specialTriggerEnterMessage = sender.specialCollisionEnterMessage = string.Empty;
            drops = Go("drops", 40, typeof(ParticleSystem), typeof(AudioSource), typeof(WaterDropEmitting));
            random = Go("randomAudio", 40, typeof(AudioSource), typeof(RandomAudioPlayer));
            random.GetComponent<RandomAudioPlayer>().myAudio = random.GetComponent<AudioSource>();
            // The chances of 1000 here and below are set so that each random player, the shaker
            // and the quake have acted by the time the checks run.
            random.GetComponent<RandomAudioPlayer>().chanceToPlay = 1000;
            cough = Go("kohog", 40, typeof(AudioSource), typeof(RandomKohog));
            cough.GetComponent<RandomKohog>().chanceToKohog = 1000;
            washer = Go("mosogep", 40, typeof(Animator), typeof(AudioSource), typeof(Mosogep));
            washer.GetComponent<AudioSource>().loop = true;
            hum = Go("zumm", 40, typeof(AudioSource), typeof(AudioOffseter));
            swing = Go("lanc", 40, typeof(Animator), typeof(AnimationOffsetter));
            swing.GetComponent<AnimationOffsetter>().offset = 0.3f;
            grass = Go("fu", 23, typeof(Animator), typeof(GrassAnimOffseter));
            grass.GetComponent<GrassAnimOffseter>().clipName = "sway";
            grass.GetComponent<GrassAnimOffseter>().randomSize = 0.5f;
            cloud = Go("felho", 40, typeof(RectTransform), typeof(Animator), typeof(Felho));
            // The follower starts at x 1 and must end one unit to the right of the heroine.
            follower = Go("kovet", 1, typeof(ObjFollower));
            follower.GetComponent<ObjFollower>().objToFollow = Player.instance.gameObject;
            GameObject target = Go("cel", 40, typeof(RectTransform));
            ((RectTransform)target.transform).anchoredPosition = new Vector2(100, 0);
            // The eye starts at 0 and watches a target at anchored x 100; with distance 10 it must
            // end at local (10, 0, 0).
            eye = Go("szem", 40, typeof(RectTransform), typeof(WatchObject));
            ((RectTransform)eye.transform).anchoredPosition = Vector2.zero;
            eye.GetComponent<WatchObject>().objToFollow = target;
            eye.GetComponent<WatchObject>().distance = 10;
            // With the default action the object must compare equal to null afterwards, while
            // SETINACTIVE only deactivates it.
            editorOnly = Go("csakEditor", 40, typeof(OnlyInEditor));
            hiddenOnly = Go("csakEditorRejtett", 40, typeof(OnlyInEditor));
            hiddenOnly.GetComponent<OnlyInEditor>().action = OnlyInEditor.Make.SETINACTIVE;
            label = Go("felirat", 40, typeof(MeshRenderer), typeof(Text3DSorting));
            label.GetComponent<Text3DSorting>().sortingLayer = "Front";
            label.GetComponent<Text3DSorting>().sortingOrder = 5;
            bell = Go("csengo", -11, typeof(BoxCollider2D), typeof(AudioSource), typeof(PlaySoundAtCollide));
            bell.GetComponent<PlaySoundAtCollide>().collideWithTag = "Player";
            // Dust starts inactive and kinematic; the shaker must enable it within 1.5 units of
            // (40, 2).
            dust = Go("por", 40, typeof(Rigidbody2D));
            dust.SetActive(false);
            dust.GetComponent<Rigidbody2D>().isKinematic = true;
            RandomRemegAndEnableDust remeg = Go("remeg", 40, typeof(RandomRemegAndEnableDust)).GetComponent<RandomRemegAndEnableDust>();
            remeg.enables = new[] { dust };
            remeg.randomPos = new Vector2(2, 2);
            remeg.chanceToShake = 1000;
            quake = Go("renges", 40, typeof(RengesGen));
            GameObject source = Go("porForras", 40);
            // The two particle systems are children of the source, and the quake's emission is
            // summed over both.
            Go("dustParticle_parts", 40, typeof(ParticleSystem)).transform.SetParent(source.transform);
            Go("dustParticle_smoke", 40, typeof(ParticleSystem)).transform.SetParent(source.transform);
            quake.GetComponent<RengesGen>().particles = new[] { source };
            quake.GetComponent<RengesGen>().rengPerSec = 1000;
            mirror = Go("tukor", 3, typeof(SpriteRenderer), typeof(FakeSpriteMirror));
            mirror.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);
            mirror.GetComponent<FakeSpriteMirror>().spriteRenderer = mirror.GetComponent<SpriteRenderer>();
        });
        // The first sprite is kept so that a different sprite object can be detected after the
        // run.
        Sprite firstMirror = mirror.GetComponent<SpriteRenderer>().sprite;
        EngineHost.Step();
        // The drops' particle system is started by hand before the heroine enters the trigger.
        drops.GetComponent<ParticleSystem>().Play();
        // The heroine stays four seconds at x 13, inside the trigger that feeds the sound zone.
        MoveNiki(13, 2, 4);

        Assert.True(sound.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0.8f, sound.GetComponent<AudioSource>().volume);
        Assert.True(new[] { drops, random, cough, washer }.All(g => g.GetComponent<AudioSource>().isPlaying));
        Assert.InRange(washer.GetComponent<Animator>().GetFloat("offset"), 0, 1);
        Assert.True(hum.GetComponent<AudioSource>().time is > 0 and <= 60);
        Assert.Equal(0.3f, swing.GetComponent<Animator>().GetFloat("offset"));
        Assert.Equal("sway", grass.GetComponent<Animator>().state);
        Assert.InRange(grass.transform.localScale.x, 0.75f, 1.25f);
        Assert.InRange(cloud.transform.localScale.x, 0.5f, 1.5f);
        Near(Player.instance.transform.position + new Vector3(1, 0, 0), follower.transform.position);
        Near(new Vector3(10, 0, 0), eye.transform.localPosition);
        Assert.True(editorOnly == null && !hiddenOnly.activeSelf);
        Assert.Equal(("Front", 5), (label.GetComponent<MeshRenderer>().sortingLayerName, label.GetComponent<MeshRenderer>().sortingOrder));
        Assert.True(dust.activeSelf && Vector3.Distance(dust.transform.position, new Vector3(40, 2, 0)) <= 1.5f);
        Assert.True(quake.GetComponent<RengesGen>().particles[0].GetComponentsInChildren<ParticleSystem>().Sum(p => p.emitted) > 0);
        Assert.NotSame(firstMirror, mirror.GetComponent<SpriteRenderer>().sprite);

        // Moving to x -11 leaves the trigger, which stops the looping sound, and puts the heroine
        // on the bell, which makes the bell play.
        MoveNiki(-11, 2, 4);
        Assert.False(sound.GetComponent<AudioSource>().isPlaying);
        Assert.True(bell.GetComponent<AudioSource>().isPlaying);
        Assert.Empty(Errors);
    }
}
