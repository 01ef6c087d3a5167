/*
 * Drives the menus end to end through Program.Do lines against the files in dataDir: the main
 * menu, the pause menu, the game over scene, the options and the developer console. Each test
 * starts the program, clicks named objects and waits in game seconds, then checks the active
 * scene, player state and inventory. Restart resets the host and starts again on the same folder,
 * so saves and options written before it must be read back from disk after it. Every test ends by
 * asserting that Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

public class MenuTests : EngineTest
{
    /// <summary>
    /// Looked up by name on each use, so after Restart it returns the menu of the new run and not a
    /// destroyed one.
    /// </summary>
    MainMenu Menu => GameObject.Find("MainMenu").GetComponent<MainMenu>();

    /// <summary>
    /// Runs the lines strictly in order, so each click or wait sees the state the previous line
    /// left.
    /// </summary>
    void Do(params string[] lines) { foreach (string l in lines) Program.Do(l); }

    /// <summary>Quits and starts the program again on the same data folder.</summary>
    void Restart() { EngineHost.Reset(); Program.Start(dataDir); }

    [Fact]
    public void MenuStartGreysLoadAndResumeOnlyWithoutSaves()
    {
        // A fresh data folder has no saves, so Load and Resume start with their colliders off and
        // Resume drawn at 0.4 alpha.
        Program.Start(dataDir);
        Assert.False(Menu.loadButton.GetComponent<BoxCollider2D>().enabled);
        Assert.False(Menu.resumeButton.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0.4f, Menu.resumeButton.GetComponent<Text>().color.a, 3);
        Assert.False(Menu.loadingScreen.activeSelf);
        Assert.False(Menu.optionsCanvas.activeSelf);

        // One quick save is enough: after the restart both buttons take clicks again and Resume is
        // back to full alpha.
        Do("click NewGameButton", "wait 31", "click QuickSaveButton", "wait 4");
        Restart();
        Assert.True(Menu.loadButton.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Menu.resumeButton.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1f, Menu.resumeButton.GetComponent<Text>().color.a, 3);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("nincsIlyen")] // a default item that does not exist is skipped
    public void MenuNewGameReachesTheFirstLevelAfterTheIntro(string unknownItem)
    {
        Program.Start(dataDir);
        // Replaces the level's scene builder so its default inventory gets one unknown id at index
        // 0; the inventory check below shows it is left out and the two known items still load.
        if (unknownItem != null) EngineHost.RegisterScene("lvlNiki01", () => { LevelScene.Build(); GameObject.Find("DefaultLvlSetuper").GetComponent<DefaultLvlSetuper>().defInventoryList.Insert(0, new ShortItem(unknownItem, 1)); });
        // After 29 seconds the main menu scene is still active and the intro animation is running;
        // two more seconds bring in the level.
        Do("click NewGameButton", "wait 29");
        Assert.Equal("mainMenu_a", SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("Intro").GetComponent<Animator>().GetBool("intro"));
        Do("wait 2");

        Assert.Equal("lvlNiki01", SceneManager.GetActiveScene().name);
        Assert.NotNull(TheGame.instance);
        Assert.Equal(new Vector3(0, 2, 0), Player.instance.transform.position);
        Assert.Equal(new[] { ("oilLampOn", 1), ("mandarin", 2) }, Inventory.instance.inInventory.Select(i => (i.id, i.count)));
        Assert.True(Player.instance.lightOn);
        Assert.Empty(Errors);
    }

    [Fact]
    public void MenuResumeLoadsTheNewestSave()
    {
        NewGame();
        // Writes a custom save from the pause menu first, so the quick save made after the changes
        // below is the newer of the two saves.
        Do("key Escape", "click mentes", "click mentesGomb", "click folytatas");
        Player.instance.transform.position = new Vector3(4, 2, 0);
        Player.instance.health = 2;
        Inventory.instance.RemoveItem(new ShortItem("mandarin", 1));
        Do("click QuickSaveButton", "wait 4");
        // One custom save plus one quick save; Resume must pick the quick save, which holds x = 4,
        // health 2 and one mandarin.
        Assert.Equal(2, Saves().Length);

        Restart();
        Do("click ResumeButton", "wait 1");
        Assert.Equal("lvlNiki01", SceneManager.GetActiveScene().name);
        Assert.Equal(4, Player.instance.transform.position.x, 3);
        Assert.Equal(2, Player.instance.health);
        Assert.True(Player.instance.lightOn);
        Assert.Equal(new[] { ("oilLampOn", 1), ("mandarin", 1) }, Inventory.instance.inInventory.Select(i => (i.id, i.count)));
        Assert.Empty(Errors);
    }

    /// <summary>A new game with a quick save and then the given number of older saves, save i at x = i.</summary>
    void MakeSaves(int older)
    {
        NewGame();
        Do("click QuickSaveButton", "wait 4");
        for (int i = 0; i < older; i++)
        {
            // Save i is dated i + 1 days back, so s0 is the newest of the older saves and the
            // quick save, dated now, is newer than all of them; with older = 13 there are 14 saves
            // in all.
            TheGame.instance.gameSaver.SaveGame(new SavedGame { saveName = "s" + i, date = DateTime.Now.AddDays(-1 - i), sceneName = "lvlNiki01", playerPosX = i });
        }
    }

    /// <summary>Drags the scroll handle with the mouse to the given screen height.</summary>
    void Drag(Csuszka handle, float toScreenY)
    {
        // Each Input change gets its own Step, so the handle sees hover, press, move and release
        // in separate frames.
        Vector3 at = Camera.main.WorldToScreenPoint(handle.GetComponent<Collider2D>().bounds.center);
        Input.SetMousePosition(at);
        EngineHost.Step();
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMousePosition(new Vector3(at.x, toScreenY, 0));
        EngineHost.Step();
        Input.SetMouseButton(0, false);
        EngineHost.Step();
    }

    /// <summary>
    /// Only the rows that exist are read, in index order; a missing name gives null and is dropped.
    /// </summary>
    static string[] Rows() => Enumerable.Range(0, 20).Select(i => GameObject.Find("saveButton " + i)).Where(g => g != null).Select(g => g.GetComponent<Text>().text).ToArray();

    [Fact]
    public void MenuLoadListShowsSavesNewestFirstScrollsAndLoadsTheClickedOne()
    {
        MakeSaves(13);
        Restart();
        Do("click LoadButton", "wait 0.1");
        string[] rows = Rows();
        // Fourteen saves but only twelve rows: the quick save first, then s0 to s10, newest first.
        Assert.Equal(12, rows.Length);
        Assert.StartsWith("QUICK", rows[0]);
        Assert.Equal(Enumerable.Range(0, 11).Select(i => "s" + i), rows.Skip(1));

        // Dragging the handle to screen height 0 scrolls to the end, so the rows show s1 to s12.
        Drag(Menu.loadGameCanvas.GetComponent<LoadGameLvl>().csuszka, 0);
        Assert.Equal(Enumerable.Range(1, 12).Select(i => "s" + i), Rows());

        // The loaded x of 11 shows that saveButton 12 holds s11, the thirteenth save newest first,
        // so row names follow the position in the whole list and not the position on screen.
        Do("click saveButton 12", "wait 1");
        Assert.Equal("lvlNiki01", SceneManager.GetActiveScene().name);
        Assert.Equal(11, Player.instance.transform.position.x, 3);
        Assert.Empty(Errors);
    }

    [Fact]
    public void MenuLoadListHandleOverTwelveOrFewerSavesStaysAtTheFirst()
    {
        // Quick save plus ten saves gives eleven, under the twelve rows the list holds.
        MakeSaves(10);
        Restart();
        Do("click LoadButton", "wait 0.1");
        Csuszka handle = Menu.loadGameCanvas.GetComponent<LoadGameLvl>().csuszka;
        // The handle is forced on and sized for eleven saves, so the drag can run even though
        // eleven saves fit on screen.
        handle.gameObject.SetActive(true);
        handle.SetSizes(11);
        Drag(handle, 0);

        // With no more saves than rows, the drag must leave the index at the first save.
        Assert.Equal(0, handle.curIndex);
        Assert.Equal(11, Rows().Length);
        Assert.Empty(Errors);
    }

    [Fact]
    public void MenuScreensSwitchAndExitQuits()
    {
        // Zero older saves still leaves the quick save, so the Load button takes clicks.
        MakeSaves(0);
        Restart();
        Do("click LoadButton", "wait 0.1");
        Assert.True(Menu.loadGameCanvas.activeSelf);
        Assert.False(Menu.buttons.activeSelf);
        Do("click LoadBackButton");
        Assert.False(Menu.loadGameCanvas.activeSelf);
        Assert.True(Menu.buttons.activeSelf);
        Do("click SettingsButton");
        Assert.True(Menu.optionsCanvas.activeSelf);
        Assert.False(Menu.buttons.activeSelf);

        // Restart brings back the main menu buttons that SettingsButton hid.
        Restart();
        Do("click ExitButton");
        Assert.True(EngineHost.quitRequested);
        Assert.Empty(Errors);
    }

    [Fact]
    public void MenuPauseStopsTimeAndResumeGivesItBack()
    {
        NewGame();
        GameObject canvas = PauseMenu.instance.pauseMenuCanvas;
        Do("key Escape");
        // Pausing stops time and takes control away from the player until folytatas gives both
        // back.
        Assert.Equal(0, Time.timeScale);
        Assert.False(TheGame.playerControll);
        Assert.True(canvas.activeSelf);

        Do("click mentes", "click mentesGomb");
        // The pause menu save writes a save*.sav file and no quick save.
        Assert.Single(Saves("save*.sav"));
        Do("click betoltes", "wait 0.1");
        // The load list opened from the pause menu shows that one save alone.
        Assert.StartsWith("SAVE", Assert.Single(Rows()));
        Do("click vissza", "click folytatas");
        Assert.Equal(1, Time.timeScale);
        Assert.True(TheGame.playerControll);
        Assert.False(canvas.activeSelf);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("kilepesMenube", "mainMenu_a", false, 1)]
    [InlineData("kilepes", "lvlNiki01", true, 0)]
    public void MenuPauseExitQuickSavesFirst(string button, string scene, bool quits, float timeScale)
    {
        NewGame();
        // Both exit buttons write exactly one quick save first; kilepesMenube goes to the main
        // menu with time running again, while kilepes only asks to quit, stays in the level and
        // leaves time at the 0 the pause set.
        Do("key Escape", "click " + button, "wait 0.1");
        Assert.Single(Saves("quick_*.sav"));
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(quits, EngineHost.quitRequested);
        Assert.Equal(timeScale, Time.timeScale);
        Assert.Empty(Errors);
    }

    /// <summary>
    /// Each button is a Text with a 400 by 60 collider whose MenuButton sends message to messageObj
    /// when clicked.
    /// </summary>
    static void Button(string name, GameObject parent, float y, GameObject messageObj, string message)
    {
        GameObject g = Ui(name, parent.transform, 0, y);
        g.AddComponent<Text>().text = name;
        g.AddComponent<BoxCollider2D>().size = new Vector2(400, 60);
        MenuButton b = g.AddComponent<MenuButton>();
        b.messageObj = messageObj;
        b.message = message;
    }

    /// <summary>
    /// The game over scene, which the start does not build: what GameOver and its load panel look up,
    /// laid out like the main menu.
    /// </summary>
    static void BuildGameOver()
    {
        // The camera sits at z = -10 so the scene objects at z = 0 are in front of it.
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        // The canvas is placed at the top of the view and scaled so 1080 canvas units span the
        // view height: with an orthographic size of 5 the scale is 10 / 1080.
        Transform canvas = Ui("Canvas", new GameObject("Main").transform, 0, cam.orthographicSize).transform;
        canvas.localScale = Vector3.one * (2 * cam.orthographicSize / 1080f);
        GameOver over = Ui("GameOver", canvas, 0, 0).AddComponent<GameOver>();
        over.gameOverTextObj = Ui("gameOverText", over.transform, 0, -200).AddComponent<Text>();
        over.buttonObj = Ui("Buttons", over.transform, 0, 0);
        Button("ContinueButton", over.buttonObj, -400, over.gameObject, "ContinueButton");
        Button("LoadButton", over.buttonObj, -480, over.gameObject, "LoadGameButton");
        Button("ExitToMenuButton", over.buttonObj, -560, over.gameObject, "ExitToMenuButton");
        Button("QuitButton", over.buttonObj, -640, over.gameObject, "ExitToDesktopButton");
        over.saveLoaderObj = Ui("LoadGameCanvas", canvas, 0, 0);
        // The load panel starts hidden, as on the main menu, until the load button opens it.
        over.saveLoaderObj.SetActive(false);
        LoadGameLvl list = over.saveLoaderObj.AddComponent<LoadGameLvl>();
        GameObject row = Ui("SaveButton", over.saveLoaderObj.transform, 0, -200);
        LoadGameButton rowButton = row.AddComponent<LoadGameButton>();
        // The one row is the template LoadGameLvl copies, and it shares its Text with the row
        // button so copies show their own save.
        rowButton.myText = list.basicButton = row.AddComponent<Text>();
        row.AddComponent<BoxCollider2D>().size = new Vector2(600, 40);
        rowButton.messageObj = over.saveLoaderObj;
        rowButton.aSource = row.AddComponent<AudioSource>();
        // The handle is a child of the line, and Csuszka gets both transforms so it can move the
        // handle along the line.
        GameObject handle = Ui("Csuszka", Ui("CsuszkaLine", over.saveLoaderObj.transform, 400, -180).transform, 0, 0);
        list.csuszka = handle.AddComponent<Csuszka>();
        list.csuszka.lineTransform = (RectTransform)handle.transform.parent;
        list.csuszka.handleTransform = (RectTransform)handle.transform;
        list.csuszka.handle = handle.AddComponent<Image>();
        handle.AddComponent<BoxCollider2D>();
        Button("LoadBackButton", over.saveLoaderObj, -900, over.gameObject, "LoadBackButton");
    }

    /// <summary>A new game, a quick save at x = 4, then the heroine dies and the game over scene comes.</summary>
    void DieAfterASave()
    {
        NewGame();
        // Registered before the death, so loading the gameOver scene builds it with the panel
        // above.
        EngineHost.RegisterScene("gameOver", BuildGameOver);
        Player.instance.transform.position = new Vector3(4, 2, 0);
        Do("click QuickSaveButton", "wait 4");
        // Damage equal to the current health kills her; the rag doll then stands in for her until
        // the game over scene loads five seconds later.
        Player.instance.AddDamage(Player.instance.health);
        Assert.NotNull(RagDoll.instance);
        Do("wait 5");
        Assert.NotNull(GameObject.Find("GameOver"));
    }

    [Fact]
    public void MenuDeathLeadsToGameOverWhoseContinueLoadsTheNewestSave()
    {
        DieAfterASave();
        Do("click LoadButton", "wait 0.1");
        // The quick save is the only save, so the game over load list has one row.
        Assert.StartsWith("QUICK", Assert.Single(Rows()));
        // Back closes the panel before Continue, which loads the newest save, brings back x = 4
        // and gives control back.
        Do("click LoadBackButton", "click ContinueButton", "wait 1");
        Assert.Equal("lvlNiki01", SceneManager.GetActiveScene().name);
        Assert.Equal(4, Player.instance.transform.position.x, 3);
        Assert.True(TheGame.playerControll);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("ExitToMenuButton", "MainMenu", false)]
    [InlineData("QuitButton", "GameOver", true)]
    public void MenuGameOverExits(string button, string screen, bool quits)
    {
        DieAfterASave();
        Do("click " + button, "wait 0.1");
        Assert.NotNull(GameObject.Find(screen));
        // Exiting to the menu leaves no TheGame behind, while quitting stays on the game over
        // screen with the game still alive and only asks the host to quit.
        Assert.Equal(quits, TheGame.instance != null);
        Assert.Equal(quits, EngineHost.quitRequested);
        Assert.Empty(Errors);
    }

    /// <summary>
    /// Reads the name shown in the first inventory slot, which follows the current language.
    /// </summary>
    static string FirstSlotName() => Inventory.instance.transform.Find("Slots/slot0/itemName").GetComponent<Text>().text;

    [Fact]
    public void MenuSettingsSavedComeBackAtTheNextStart()
    {
        Program.Start(dataDir);
        // English takes effect at once: the options back button is relabelled before anything is
        // saved.
        Do("click SettingsButton", "click EnglishButton");
        Assert.Equal("Back", GameObject.Find("OptionsBackButton").GetComponent<Text>().text);
        Do("click Volume3Button", "click AmbientOffButton", "click OptionsBackButton");
        Assert.False(Menu.optionsCanvas.activeSelf);
        Assert.True(Menu.buttons.activeSelf);

        // Cleared so the next start has to read the options from the file and cannot reuse the
        // object kept from this run.
        Options.instance = null;
        Restart();
        Assert.Equal("New game", GameObject.Find("NewGameButton").GetComponent<Text>().text);
        Do("click NewGameButton", "wait 31");
        Assert.Equal("English", Options.instance.languange);
        // Volume button 3 gives a listener volume of 0.3, and ambient off keeps the level's
        // background audio from playing.
        Assert.Equal(0.3f, AudioListener.volume, 3);
        Assert.False(DefaultLvlSetuper.instance.backgroundAudioSource.isPlaying);
        Assert.Equal("Oil lamp", FirstSlotName());
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("not xml", "Magyar", "Olajlámpa")]
    [InlineData("<Options><languange>English</languange></Options>", "English", "Oil lamp")]
    public void MenuSettingsFileUnreadableOrPartialKeepsTheDefaults(string file, string language, string lampName)
    {
        // The options file is written before the game starts, so the first read finds this text.
        File.WriteAllText(Path.Combine(dataDir, "options.xml"), file);
        NewGame();
        // Text that is not XML keeps every default; a file with only a language takes that
        // language and keeps the default volume of 1 and the P key for Pause.
        Assert.Equal(language, Options.instance.languange);
        Assert.Equal(1f, AudioListener.volume, 3);
        Assert.Equal(KeyCode.P, HInput.GetKeys().Single(k => k.name == "Pause").keyCode);
        Assert.Equal(lampName, FirstSlotName());
        Assert.Empty(Errors);
    }

    /// <summary>Opens the developer console, types a command into it key by key and gives back its answer.</summary>
    string Command(string line)
    {
        // Insert and End held together open the console; it is only done when the console is
        // closed.
        if (!Console.instance.canvas.activeSelf) Do("hold Insert", "hold End", "release Insert", "release End");
        // Cleared first so the answer holds only the reply to this command.
        Console.respondText.Clear();
        // A space is sent as the Space key and every other character as its own key name.
        foreach (char c in line) Do("key " + (c == ' ' ? "Space" : c.ToString()));
        Do("key Return");
        return string.Join("\n", Console.respondText);
    }

    [Fact]
    public void MenuConsoleSwitchesTheLanguageOnScreenAndRefusesAnUnknownOne()
    {
        NewGame();
        Assert.Equal("Olajlámpa", FirstSlotName());
        Command("changelanguange english");
        Assert.Equal("English", Options.instance.languange);
        Assert.Equal("Oil lamp", FirstSlotName());
        // Switching the language relabels the items already carried but keeps their ids and
        // counts.
        Assert.Equal(new[] { ("oilLampOn", 1), ("mandarin", 2) }, Inventory.instance.inInventory.Select(i => (i.id, i.count)));

        // Adds one fresh copy of every item template, so each text the language provides is shown.
        foreach (Item template in TheGame.instance.items) Inventory.instance.AddItem(TheGame.instance.GetItem(template.id));
        Assert.Equal(new[] { "Oil lamp", "Tangerine", "Oil lamp", "Key", "String", "Key on a string", "Machete", "Fly charm", "Fly charm", "Twig" },
            Inventory.instance.inInventory.Select(i => i.itemName));
        Assert.Contains("A dry twig.", Inventory.instance.inInventory.Select(i => i.description));
        // Hovering over each slot shows its item text, so the labels are drawn in the new
        // language.
        foreach (Slot slot in Inventory.instance.slots) MouseTo(slot.gameObject);
        PauseMenu pause = GameObject.Find("PauseMenu").GetComponent<PauseMenu>();
        Assert.Equal(new[] { "Resume", "Load", "Save", "Exit to menu", "Exit", "Save", "Cancel" },
            new[] { pause.folytatasButton, pause.loadButton, pause.saveButton, pause.exitToMenuButton, pause.exitToDesktopButton, pause.gameSaveButton, pause.megseButton }
                .Select(b => b.GetComponent<Text>().text));
        // The loading screen picks its tip text in the current language, and it is closed again
        // before the test goes on.
        CamControll.instance.LoadingScreen(true);
        Assert.StartsWith("With <b>Tap on joystick</b>", CamControll.instance.tipText.text);
        CamControll.instance.LoadingScreen(false);

        // An unknown language is refused with a reply and leaves the current language in place.
        Assert.Contains("Languange not found!", Command("changelanguange klingon"));
        Assert.Equal("English", Options.instance.languange);
        Assert.Empty(Errors);
    }

    [Fact]
    public void MenuConsoleReportsLanguagesAndTurnsTheMusic()
    {
        NewGame();
        Assert.Contains("The current languange is: <color=green>Magyar", Command("getcurlang"));
        Assert.Contains("Magyar\nEnglish", Command("listlanguanges"));
        // Ambient music starts on, so one turnmusic switches it off in the options and disables
        // the background audio source.
        Assert.Contains("OFF", Command("turnmusic"));
        Assert.False(Options.instance.ambientMusic);
        Assert.False(DefaultLvlSetuper.instance.backgroundAudioSource.enabled);
        Assert.Empty(Errors);
    }
}
