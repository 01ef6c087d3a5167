/*
 * Assembles the main menu in code: a camera, a Main root with an intro Animator, and one canvas
 * holding the MainMenu buttons, the options panel, a loading screen and the load-game panel with
 * its Csuszka handle. MainMenu gets references to its panels and buttons, and each MenuButton
 * stores the object and message its click targets. Ui makes every rect at a given local position,
 * and Button adds text, a 400 by 60 collider and a MenuButton on top.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the main menu scene (mainMenu_a): the objects the menu scripts look up and nothing else.
/// The UI sits on a canvas whose origin is the top of the screen, 1080 units high, as Csuszka
/// expects of anchoredPosition.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// The camera comes first because the canvas's position and scale are read from its
    /// orthographicSize.
    /// </summary>
    public static void Build()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        Camera camera = cam.AddComponent<Camera>();
        // At z -10 the camera is in front of the canvas at z 0.
        cam.transform.position = new Vector3(0, 0, -10);

        GameObject main = new GameObject("Main");
        Animator intro = new GameObject("Intro").AddComponent<Animator>();
        intro.transform.SetParent(main.transform, false);

        // The canvas sits at y = orthographicSize, the top edge of the view for a camera at y 0,
        // and the scale maps 1080 units onto the view height of 2 * orthographicSize, so y -1080
        // is the bottom edge and VersionText at -1040 sits 40 above it.
        GameObject canvas = Ui("Canvas", main.transform, 0, camera.orthographicSize);
        canvas.transform.localScale = Vector3.one * (2 * camera.orthographicSize / 1080f);

        GameObject menuObj = Ui("MainMenu", canvas.transform, 0, 0);
        MainMenu menu = menuObj.AddComponent<MainMenu>();
        // In the game an animation event of the "trigger" animation calls StartIntro.
        menuObj.AddComponent<Animator>().OnTrigger("trigger", "StartIntro");
        menu.introAnimator = intro;

        menu.buttons = Ui("Buttons", menuObj.transform, 0, 0);
        // The main buttons run from -300 to -700 in steps of 80; the 60-high colliders leave 20
        // between them.
        Button("NewGameButton", menu.buttons, -300, "Új játék", menuObj, "NewGameClicked");
        menu.resumeButton = Button("ResumeButton", menu.buttons, -380, "Folytatás", menuObj, "ResumeClicked");
        menu.loadButton = Button("LoadButton", menu.buttons, -460, "Betöltés", menuObj, "LoadGameClicked");
        Button("SettingsButton", menu.buttons, -540, "Beállítások", menuObj, "SettingsClicked");
        // Made with no target, then pointed at its own object, which gets the AchievementsButton
        // next.
        MenuButton achievements = Button("AchievementsButton", menu.buttons, -620, "Eredmények", null, "ShowAchievements");
        achievements.messageObj = achievements.gameObject;
        AchievementsButton achButton = achievements.gameObject.AddComponent<AchievementsButton>();
        achButton.myButtonText = achievements.GetComponent<Text>();
        achButton.hunText = "Eredmények";
        achButton.engText = "Achievements";
        Button("ExitButton", menu.buttons, -700, "Kilépés", menuObj, "ExitClicked");
        GameObject version = Ui("VersionText", menuObj.transform, 0, -1040);
        version.AddComponent<Text>();
        version.AddComponent<VersionText>();

        // Both start shown, as they are kept in the scene file; MainMenu.Start hides them.
        menu.optionsCanvas = Ui("OptionsCanvas", canvas.transform, 0, 0);
        var langs = Languange.GetLanguanges();
        // One button per language, from y -300 down in steps of 80; each button's value is the
        // language string.
        for (int i = 0; i < langs.Count; i++)
            Button(langs[i] + "Button", menu.optionsCanvas, -300 - 80 * i, langs[i], menuObj, "LanguangeClicked").value = langs[i];
        // Eleven buttons for 0 to 10 in one row at y -540: x = -500 + 100 * i runs from -500 to
        // 500, and the 80-wide colliders leave 20 between them.
        for (int i = 0; i <= 10; i++)
        {
            MenuButton volume = Button("Volume" + i + "Button", menu.optionsCanvas, -540, i.ToString(), menuObj, "MusicVolumeClicked");
            volume.value = i.ToString();
            volume.transform.localPosition = new Vector3(-500 + 100 * i, -540, 0);
            volume.GetComponent<BoxCollider2D>().size = new Vector2(80, 60);
        }
        // Both ambient buttons share one message; the value strings true and false tell them
        // apart.
        Button("AmbientOnButton", menu.optionsCanvas, -700, "Háttérzene be", menuObj, "AmbientMusicClicked").value = "true";
        Button("AmbientOffButton", menu.optionsCanvas, -780, "Háttérzene ki", menuObj, "AmbientMusicClicked").value = "false";
        Button("OptionsBackButton", menu.optionsCanvas, -900, "Vissza", menuObj, "OptionsBackButton");
        menu.loadingScreen = Ui("LoadingScreen", canvas.transform, 0, 0);

        // Hidden until Load is clicked: LoadGameLvl.Start reads the Saves folder.
        menu.loadGameCanvas = Ui("LoadGameCanvas", canvas.transform, 0, 0);
        menu.loadGameCanvas.SetActive(false);
        // LoadGameLvl sits on the panel itself, which the row's messageObj points to.
        LoadGameLvl loadLvl = menu.loadGameCanvas.AddComponent<LoadGameLvl>();

        GameObject row = Ui("SaveButton", menu.loadGameCanvas.transform, 0, -200);
        loadLvl.basicButton = row.AddComponent<Text>();
        loadLvl.basicButton.fontSize = 30;
        row.AddComponent<BoxCollider2D>().size = new Vector2(600, 40);
        LoadGameButton rowButton = row.AddComponent<LoadGameButton>();
        rowButton.myText = loadLvl.basicButton;
        rowButton.messageObj = menu.loadGameCanvas;
        rowButton.aSource = row.AddComponent<AudioSource>();

        GameObject line = Ui("CsuszkaLine", menu.loadGameCanvas.transform, 400, -180);
        ((RectTransform)line.transform).sizeDelta = new Vector2(20, 600);
        GameObject handleObj = Ui("Csuszka", line.transform, 0, 0);
        ((RectTransform)handleObj.transform).sizeDelta = new Vector2(20, 600);
        BoxCollider2D handleBox = handleObj.AddComponent<BoxCollider2D>();
        handleBox.size = new Vector2(20, 600);
        // Offset -300 with height 600 puts the collider from the handle's origin down to -600.
        handleBox.offset = new Vector2(0, -300);
        Csuszka csuszka = handleObj.AddComponent<Csuszka>();
        csuszka.handle = handleObj.AddComponent<Image>();
        csuszka.handleTransform = (RectTransform)handleObj.transform;
        csuszka.lineTransform = (RectTransform)line.transform;
        loadLvl.csuszka = csuszka;

        Button("LoadBackButton", menu.loadGameCanvas, -900, "Vissza", menuObj, "GameLoadBackButton");
    }

    public static GameObject Ui(string name, Transform parent, float x, float y)
    {
        GameObject g = new GameObject(name);
        // Adding RectTransform before parenting replaces the plain Transform, so the local
        // position set below is the rect's position.
        g.AddComponent<RectTransform>();
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static MenuButton Button(string name, GameObject parent, float y, string text, GameObject messageObj, string message)
    {
        GameObject g = Ui(name, parent.transform, 0, y);
        Text t = g.AddComponent<Text>();
        t.text = text;
        t.fontSize = 45;
        g.AddComponent<BoxCollider2D>().size = new Vector2(400, 60);
        MenuButton b = g.AddComponent<MenuButton>();
        b.messageObj = messageObj;
        b.message = message;
        return b;
    }
}
