/*
 * Checks saving and loading against files in dataDir: quick, auto and named saves, pruning of the
 * oldest, the load list, reloading the objects under SaveMe, moves between levels through doors
 * and zones, zones that forbid saving, and the encrypted file format. Tests build extra trigger
 * objects into the running level with EngineHost.Build and drive time with Step and Run.
 * TheGame.curSave is static, so Restart clears it before starting again to keep one run's save out
 * of the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SaveTests : EngineTest
{
    // Save file names and pruning go by the wall clock to the second.
    static void NextSecond() => Thread.Sleep(1020 - DateTime.Now.Millisecond);

    // The program started again on the same data folder.
    void Restart()
    {
        EngineHost.Reset();
        // curSave is static and outlives the host reset, so it is replaced before the new start.
        TheGame.curSave = new SavedGame();
        Program.Start(dataDir);
    }

    static Ajto Door => GameObject.Find("ajto01").GetComponent<Ajto>();

    static void PickUpTheKey()
    {
        // At x = 3 the player stands on the key; the Step lets the trigger register her before the
        // tap picks it up.
        Player.instance.transform.position = new Vector3(3, 2, 0);
        EngineHost.Step();
        Tap();
    }

    [Fact]
    public void QuickSaveButtonWritesQuickSavesAndTheFourthPrunesTheOldest()
    {
        NewGame();
        Program.Do("click QuickSaveButton");
        // The first quick save shows the save logo and the saved message.
        string first = Assert.Single(Saves("quick_*.sav"));
        Assert.True(GameObject.Find("GUI/Canvas/saveLogo").activeSelf);
        Assert.Equal("Játék elmentve.", GameObject.Find("gameMessageText").GetComponent<Text>().text);
        // Each save is a second after the last, so the fourth gets its own name and the three-file
        // limit removes the first.
        for (int i = 0; i < 3; i++) { NextSecond(); Program.Do("click QuickSaveButton"); }

        Assert.Equal(3, Saves("quick_*.sav").Length);
        Assert.DoesNotContain(first, Saves("quick_*.sav"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void AutoSaveZoneWritesAnAutoSaveAndKeepsThree()
    {
        NewGame();
        // Three auto saves a second apart fill the limit; the oldest is found by file creation
        // time.
        for (int i = 0; i < 3; i++) { TheGame.instance.AutoSave(); NextSecond(); }
        string oldest = Saves("auto_*.sav").OrderBy(File.GetCreationTime).First();
        GameObject zone = null;
        EngineHost.Build(() =>
        {
            zone = new GameObject("autoSaveZone");
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            zone.AddComponent<AutoSaveZone>();
            // The zone is placed on the player, so it triggers in the next physics steps.
            zone.transform.position = Player.instance.transform.position;
        });
        EngineHost.Run(0.1f);

        // The zone turns itself off after saving, and the three-file limit removes the oldest auto
        // save.
        Assert.False(zone.activeSelf);
        Assert.Equal(3, Saves("auto_*.sav").Length);
        Assert.DoesNotContain(oldest, Saves("auto_*.sav"));
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)] // typed on a desktop keyboard: Backspace, letters, Return
    public void PauseMenuSavesUnderTheTypedName(bool keys)
    {
        NewGame();
        PickUpTheKey();
        foreach (string line in keys ? new[] { "key Escape", "click mentes" } : new[] { "key Escape", "click mentes", "click inputText", "type padlas", "click mentesGomb" }) Program.Do(line);
        // Each char is cast straight to a KeyCode, which works because backspace, return and
        // lower-case letters share their character codes; four backspaces clear the old text, the
        // letters type the name and Return submits it.
        foreach (char c in keys ? "\b\b\b\bpadlas\r" : "") { Input.SetKey((KeyCode)c, true); Input.Type(c.ToString()); EngineHost.Step(); Input.SetKey((KeyCode)c, false); EngineHost.Step(); }

        string file = Path.GetFileName(Assert.Single(Saves()));
        Assert.StartsWith("padlas", file);
        // A save named by the player is stored with the Custome type.
        Assert.Equal(SavedGame.SaveType.Custome, new GameLoader().GetSaves()[0].saveType);
        Restart();
        Program.Do("click ResumeButton");
        Program.Do("wait 1");
        // The loaded save has the key in the inventory, and the key object stays gone from the
        // level.
        Assert.True(Inventory.instance.HaveItem("kulcs"));
        Assert.Null(GameObject.Find("kulcs"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ResumeLoadsTheLatestSaveAfterARestart()
    {
        NewGame();
        Player.instance.transform.position = new Vector3(4, 2, 0);
        Player.instance.health = 2;
        // The light is turned off so the loaded save must bring back the off state instead of the
        // level default.
        Player.instance.SwitchLight(false);
        Inventory.instance.AddItem(TheGame.instance.GetItem("kulcs"));
        Program.Do("click QuickSaveButton");

        Restart();
        Program.Do("click ResumeButton");
        EngineHost.Run(0.5f);

        Assert.Equal("lvlNiki01", SceneManager.GetActiveScene().name);
        Assert.Equal(4, Player.instance.transform.position.x, 3);
        Assert.Equal(2, Player.instance.health);
        Assert.False(Player.instance.lightOn);
        Assert.True(Inventory.instance.HaveItem("kulcs"));
        Assert.True(TheGame.playerControll);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LoadListShowsTwelveNewestFirstScrollsAndLoadsTheClickedSave(bool fromPauseMenu)
    {
        NewGame();
        // Thirteen named saves, s00 to s12, written in that order, so s12 is the newest.
        for (int i = 0; i < 13; i++) TheGame.instance.CustomeSave("s" + i.ToString("00"));
        if (fromPauseMenu)
        {
            foreach (string line in new[] { "key Escape", "click betoltes" }) Program.Do(line);
        }
        else
        {
            Restart();
            Program.Do("click LoadButton");
        }
        EngineHost.Step();
        // Only the first three characters are compared, and they come back upper case, as S12.
        string[] Rows() => GameObject.Find("LoadGameCanvas").GetComponentsInChildren<LoadGameButton>().Where(b => b.name.StartsWith("saveButton ")).Select(b => b.myText.text.Substring(0, 3)).ToArray();
        // Twelve rows, newest first: S12 down to S01, with S00 left for the scroll.
        Assert.Equal(Enumerable.Range(1, 12).Select(i => "S" + (13 - i).ToString("00")), Rows());

        Csuszka handle = GameObject.Find("Csuszka").GetComponent<Csuszka>();
        Vector3 grab = Camera.main.WorldToScreenPoint(handle.GetComponent<BoxCollider2D>().bounds.center);
        Input.SetMousePosition(grab);
        EngineHost.Step();
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        // Dragging the handle 300 screen pixels down scrolls to the end, so S00 becomes the last
        // row.
        Input.SetMousePosition(grab + new Vector3(0, -300, 0));
        EngineHost.Run(0.05f);
        Input.SetMouseButton(0, false);
        EngineHost.Run(0.05f);
        Assert.Equal("S00", Rows().Last());

        // saveButton 5 is the sixth save newest first, S07, whatever rows are on screen.
        Program.Do("click saveButton 5");
        EngineHost.Run(0.5f);
        Assert.Equal("lvlNiki01", SceneManager.GetActiveScene().name);
        Assert.StartsWith("S07", TheGame.curSave.saveName);
        // Loading from the pause menu, where time was stopped, still leaves time running.
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SaveMeObjectComesBackMovedTurnedHiddenAndOpenFromALoadedSave()
    {
        NewGame();
        Ajto door = Door;
        door.transform.position = new Vector3(8, 2, 0);
        door.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
        door.ajtoState = Ajto.AjtoState.OPEN;
        door.gameObject.SetActive(false);
        TheGame.instance.QuickSave();
        // Loading the latest save reloads the scene, so the door held above is destroyed and a new
        // one is read back from the save.
        new GameLoader().LoadLatest();
        EngineHost.Run(0.2f);

        // FindInactive is needed because the loaded door is hidden and GameObject.Find skips
        // inactive objects.
        GameObject loaded = TheGame.FindInactive("ajto01", GameObject.Find("SaveMe"));
        Assert.True(door == null);
        Assert.False(loaded.activeSelf);
        Assert.Equal(8, loaded.transform.position.x, 3);
        // The w parts of the quaternions are compared to check the 30 degree turn.
        Assert.Equal(Quaternion.Euler(new Vector3(0, 0, 30)).w, loaded.transform.rotation.w, 4);
        Assert.Equal(Ajto.AjtoState.OPEN, loaded.GetComponent<Ajto>().ajtoState);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SceneWithoutAPlayerStillGetsItsSavedObjects()
    {
        NewGame();
        Door.transform.position = new Vector3(8, 2, 0);
        // The save records the door at x = 8; moving it back to 1 afterwards shows that the next
        // setup restores the saved place.
        TheGame.SaveAll();
        Door.transform.position = new Vector3(1, 2, 0);
        Player.instance.tag = "Untagged";
        // With the Player tag gone, the setup logs that it found no player but still moves the
        // door back to x = 8.
        TheGame.SetUpScene();

        Assert.Contains("Player setup failed, there is no found Player tag!!", log);
        Assert.Equal(8, Door.transform.position.x, 3);
    }

    [Fact]
    public void CheckPointStoresTheLevelAndItsStartingPoint()
    {
        NewGame();
        Door.transform.position = new Vector3(7, 2, 0);
        EngineHost.Build(() =>
        {
            GameObject cp = new GameObject("checkPoint");
            cp.AddComponent<BoxCollider2D>().isTrigger = true;
            cp.AddComponent<CheckPoint>();
            cp.transform.position = Player.instance.transform.position;
            GameObject sp = new GameObject("startingPos");
            sp.AddComponent<StartingPos>().no = 5;
            // The StartingPos child gives the checkpoint its number, which becomes the door number
            // stored for the player.
            sp.transform.SetParent(cp.transform, false);
        });
        EngineHost.Run(0.1f);

        Assert.Equal(5, TheGame.curSave.playerSave.doorNo);
        // The door is stored under its full path in the level, with its x kept as text and parsed
        // here.
        ObjectSave door = TheGame.curSave.objectsSave.GetLvlSave("lvlNiki01").GetObjectSave("Main/SaveMe/ajto01");
        Assert.Equal(7, float.Parse(door.xPos), 3);
        Assert.Empty(Errors);
    }

    [Fact]
    public void DoorToTheNextLevelShowsLoadingAndArrivesAtItsTargetDoor()
    {
        NewGame();
        Ajto door = Door;
        PickUpTheKey();
        Player.instance.transform.position = door.transform.position;
        EngineHost.Step();
        // The first tap uses the key on the locked door and the second walks through it.
        Tap(); // unlocks with the key
        Tap(); // goes through
        EngineHost.Run(0.5f);
        // The black canvas is up while the next level loads.
        Assert.True(CamControll.instance.blackCanvas.activeSelf);
        EngineHost.Run(1);

        Assert.True(door == null);
        // She arrives at (10, 2, 0), the key was used up, and the key object stays out of the
        // loaded level.
        Assert.Equal(new Vector3(10, 2, 0), Player.instance.transform.position);
        Assert.True(Player.instance.gameObject.activeSelf);
        Assert.Equal(Ajto.AjtoState.OPEN, Door.ajtoState);
        Assert.False(Inventory.instance.HaveItem("kulcs"));
        Assert.Null(GameObject.Find("kulcs"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void OpenDoorWithANextStageStillLoadsTheNextLevel()
    {
        NewGame();
        Ajto door = Door;
        door.ajtoState = Ajto.AjtoState.OPEN;
        // A next stage on an already open door does not stop the move to the next level.
        door.nextStage = new GameObject("nyitottAjto");
        Player.instance.transform.position = door.transform.position;
        EngineHost.Step();
        Tap();
        EngineHost.Run(1.5f);

        Assert.True(door == null);
        Assert.Equal(new Vector3(10, 2, 0), Player.instance.transform.position);
        Assert.True(Player.instance.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LevelZoneAndCreatureDoorLoadTheLevelAtTheTargetDoor(bool lenyAjto)
    {
        NewGame();
        // Moved before leaving, so the door found at x = 7 after the load shows the level state
        // was saved on the way out.
        Door.transform.position = new Vector3(7, 2, 0);
        EngineHost.Build(() =>
        {
            GameObject g = new GameObject("exit");
            g.AddComponent<BoxCollider2D>().isTrigger = true;
            g.transform.position = Player.instance.transform.position;
            if (lenyAjto)
            {
                LenyAjto l = g.AddComponent<LenyAjto>();
                l.reactTag = "Player";
                l.myAjto = Door;
                l.textCanvas = new GameObject("textCanvas");
                l.textCanvas.transform.SetParent(g.transform, false);
                new GameObject("text").AddComponent<Text>().transform.SetParent(l.textCanvas.transform, false);
            }
            else
            {
                LoadLevelZone z = g.AddComponent<LoadLevelZone>();
                z.lvlName = "lvlNiki01";
                z.targetPos = 1;
            }
        });
        EngineHost.Run(0.1f);
        // The LenyAjto exit needs a tap, while the LoadLevelZone loads as soon as the player
        // enters it.
        if (lenyAjto) Tap();
        EngineHost.Run(0.5f);
        Assert.True(CamControll.instance.blackCanvas.activeSelf);
        EngineHost.Run(1);

        // The exit object was built into the old level, so the reload leaves it out.
        Assert.Null(GameObject.Find("exit"));
        Assert.Equal(new Vector3(10, 2, 0), Player.instance.transform.position);
        Assert.Equal(7, Door.transform.position.x, 3);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SavingOffGreysTheButtonAndShowsTheCantSaveMessage()
    {
        NewGame();
        EngineHost.Build(() =>
        {
            GameObject zone = new GameObject("antiSaveZone");
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            zone.AddComponent<AntiSaveZone>();
            zone.transform.position = Player.instance.transform.position;
        });
        EngineHost.Run(0.1f);
        // Inside the zone the quick save button stops taking clicks.
        Assert.False(GameObject.Find("QuickSaveButton").GetComponent<BoxCollider2D>().enabled);
        Program.Do("click QuickSaveButton");
        // Calling the saver directly is refused as well, so no file is written either way.
        TheGame.instance.gameSaver.SaveGame(TheGame.curSave);

        Assert.Empty(Saves());
        Assert.Equal("Most nem menthetsz.", GameObject.Find("gameMessageText").GetComponent<Text>().text);
        Assert.True(GameObject.Find("GUI/Canvas/cantSaveLogo").activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SpecialSavesReplaceIgnoringCase()
    {
        SavedGame save = new SavedGame();
        save.AddSpecialSave("firstTimeFly", "true");
        // Keys match whatever their case, so the second call replaces the value instead of adding
        // a second entry.
        save.AddSpecialSave("FIRSTTIMEFLY", "false");

        Assert.Single(save.specialSaves);
        Assert.Equal("false", save.GetSpecialSave("firsttimefly"));
        // A key that was never added gives null.
        Assert.Null(save.GetSpecialSave("oztetem"));
    }

    [Fact]
    public void SaveFileIsEncryptedAndDecryptsToTheSameSave()
    {
        NewGame();
        TheGame.curSave.AddSpecialSave("oztetem", "true");
        TheGame.instance.QuickSave();

        byte[] data = File.ReadAllBytes(Assert.Single(Saves()));
        // The scene name does not appear in the raw bytes, so the save is not stored as plain
        // text.
        Assert.DoesNotContain("lvlNiki01", Encoding.UTF8.GetString(data));
#pragma warning disable SYSLIB0011
        // Decrypting and then deserializing gives back the fields of the save, including special
        // saves and the inventory in order.
        SavedGame save = (SavedGame)new BinaryFormatter().Deserialize(new MemoryStream(Security.Decrypt(data)));
#pragma warning restore SYSLIB0011
        Assert.Equal("lvlNiki01", save.sceneName);
        Assert.Equal(Player.instance.transform.position.x, save.playerPosX);
        Assert.Equal("true", save.GetSpecialSave("oztetem"));
        Assert.Equal(new[] { "oilLampOn", "mandarin" }, save.inventorySave.items.Select(i => i.name));
    }
}
