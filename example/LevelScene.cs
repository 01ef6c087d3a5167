/*
 * Assembles one level's scene hierarchy in code. Build creates a Main root and hangs on it the
 * ground, the player and its body parts, the saved door and key, the props, the camera with its
 * screen canvases, the pause menu, the console and the setup objects, and wires each script's
 * fields to the objects it makes. Reusable pieces come from a holder asset that BuildPrefabs fills
 * and Prefab looks up by child name. BuildTheGame fills a separate root with item templates,
 * recipes, cursors and weapons. Every object is made through Obj, which adds components in order
 * and parents without moving; Bubble and PromptCanvas build the repeated text canvases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the first level (lvlNiki01) and the TheGame prefab: the objects the level's scripts look
/// up (names, paths, tags, components and the fields they read) and nothing else.
/// The screen canvases (touch controls, inventory, pause menu) hang on the camera, as a
/// screen-space canvas follows it in the engine; one canvas unit is one pixel of a 1920x1080 screen.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// Steps rely on order: the holder must exist before Prefab runs, p before the camera refers to
    /// it, and pause before its Button helper is called. Objects sit on their parent's origin
    /// unless a line sets position or localPosition.
    /// </summary>
    public static void Build()
    {
        // The player's prefabs (rag doll, fly forms, drops...) are assets, built once and kept.
        Transform prefabs = (Resources.Load("LevelPrefabs") as GameObject ?? EngineHost.Prefab("LevelPrefabs", BuildPrefabs)).transform;
        // Transform.Find returns null for an unknown name, and the .gameObject access then throws
        // NullReferenceException, so every name used here must match a child that BuildPrefabs
        // creates.
        GameObject Prefab(string name) => prefabs.Find(name).gameObject;

        // Root of everything Build creates; every level object below is its child or a deeper
        // descendant.
        Transform main = new GameObject("Main").transform;

        // GUI: the logos, the blood pulse and the game message line.
        Transform gui = Obj("Canvas", Obj("GUI", main).transform, typeof(RectTransform), typeof(Canvas)).transform;
        // Both save logos start inactive.
        Obj("saveLogo", gui, typeof(RectTransform), typeof(Image)).SetActive(false);
        Obj("cantSaveLogo", gui, typeof(RectTransform), typeof(Image)).SetActive(false);
        // Kept in a local because CamControll later takes this object's Animator and AudioSource.
        GameObject bloodEye = Obj("bloodEye", gui, typeof(RectTransform), typeof(RawImage), typeof(Animator), typeof(AudioSource));
        Obj("gameMessageText", gui, typeof(RectTransform), typeof(Text));

        // Ground on the "Rayer" layer, where the player's rays look.
        BoxCollider2D talaj = Obj<BoxCollider2D>("talaj", main, typeof(Surface));
        // Tag and layer are set separately: the tag serves tag lookups, the layer decides which
        // raycasts and layer masks include it.
        talaj.tag = "talaj";
        talaj.gameObject.layer = LayerMask.NameToLayer("Rayer");
        // With the object at the origin, the 60 by 0.6 box spans x from -30 to 30 and y from -0.3
        // to 0.3, so its top edge is at 0.3.
        talaj.size = new Vector2(60, 0.6f);
        talaj.GetComponent<Surface>().type = Surface.SurfaceType.Wood;

        // Two starting points at (0, 2) and (10, 2); each one's no equals the digit in its name.
        for (int i = 0; i < 2; i++)
        {
            StartingPos sp = Obj<StartingPos>("startingPos" + i, main);
            sp.tag = "startingPos";
            sp.no = i;
            sp.transform.position = new Vector3(i * 10, 2, 0);
        }

        // The player, standing at starting point 0.
        Player p = Obj<Player>("Niki", main, typeof(Animator), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AudioSource));
        p.tag = "Player";
        // With the collider set below, the feet land at 2 - 1.7 = 0.3, exactly on the ground's top
        // edge, so the player starts touching the ground without overlapping it.
        p.transform.position = new Vector3(0, 2, 0);
        // The box is 1 wide and 3.2 tall; with the offset below it spans y from -1.7 to 1.5 around
        // the pivot.
        p.GetComponent<BoxCollider2D>().size = new Vector2(1, 3.2f);
        // Its bottom at the feet, 1.7 below the pivot, where the scripts' ground box and rays are.
        p.GetComponent<BoxCollider2D>().offset = new Vector2(0, -0.1f);
        // Kinematic: gravity and forces do not move this body; only code that sets its position or
        // velocity does.
        p.GetComponent<Rigidbody2D>().isKinematic = true;
        // The OnTrigger calls below register on this same Animator that the player stores.
        p.animator = p.GetComponent<Animator>();
        // In the game animation events of the swing call CsapasOn, and CsapasOff at its end.
        p.animator.OnTrigger("csap", "CsapasOn");
        p.animator.OnTrigger("csap", "CsapasOff", 0.5f);
        p.stepAudioSource = p.GetComponent<AudioSource>();
        // Five step clips named lepes0 to lepes4, at array indexes 0 to 4.
        p.stepSounds = Enumerable.Range(0, 5).Select(i => new AudioClip("lepes" + i, 0.3f)).ToArray();
        p.hungry = "Éhes vagyok.";
        p.notHungry = "Nem vagyok éhes.";
        // Uses the id oilLampOn, the same as the lamp object built below and the first default
        // inventory item.
        p.lampItem = new ShortItem("oilLampOn");
        // The speech bubble takes the holder's dialogeButton as its button template.
        p.textingCanvas = Bubble(p.transform, Prefab("dialogeButton"));
        Transform torzo = Obj("Niki_Torzo", p.transform, typeof(SpriteRenderer)).transform;
        p.myTorzo = torzo.gameObject;
        // hand walks down the arm: each pass makes the next part a child of the previous one,
        // giving Niki_Torzo/Niki_leftArmUpper/Niki_leftArmMiddle/Niki_holdingHandBack/handBody,
        // and the loop ends on handBody.
        Transform hand = torzo;
        foreach (string part in new[] { "Niki_leftArmUpper", "Niki_leftArmMiddle", "Niki_holdingHandBack", "handBody" })
        {
            hand = Obj(part, hand, typeof(SpriteRenderer)).transform;
        }
        // The lamp and the weapon holder both hang on handBody, so they follow every transform of
        // the arm chain.
        p.lampObj = Obj("oilLampOn", hand, typeof(SpriteRenderer), typeof(Light));
        p.fegyverTartoKez = Obj("fegyverTartoKez", hand).transform;
        // The second light starts off, as do the spider torso, the armours and the slide particles
        // below; the blood sprites and the other particle objects stay active.
        p.secondLight = Obj("secondLight", torzo, typeof(Light));
        p.secondLight.SetActive(false);
        p.spiderTorObj = Obj("spiderTor", torzo, typeof(SpriteRenderer));
        p.spiderTorObj.SetActive(false);
        // Two armour pieces, spiderArmor0 and spiderArmor1, in the same order as the two drop
        // prefabs in spiderArmorsDropPrefabs.
        p.spiderArmors = Enumerable.Range(0, 2).Select(i => Obj("spiderArmor" + i, torzo, typeof(SpriteRenderer))).ToArray();
        foreach (GameObject armor in p.spiderArmors) armor.SetActive(false);
        // Three sprites per blood level, ver1_0 to ver1_2 and ver2_0 to ver2_2, all on the torso.
        p.bloodLvl1 = Enumerable.Range(0, 3).Select(i => Obj("ver1_" + i, torzo, typeof(SpriteRenderer))).ToArray();
        p.bloodLvl2 = Enumerable.Range(0, 3).Select(i => Obj("ver2_" + i, torzo, typeof(SpriteRenderer))).ToArray();
        p.vertKohog = Obj<ParticleSystem>("vertKohog", torzo);
        p.vertHany = Obj<ParticleSystem>("vertHany", torzo);
        // A List, unlike the arrays of the other groups, holding the four particle objects tuz0 to
        // tuz3.
        p.tuzek = Enumerable.Range(0, 4).Select(i => Obj("tuz" + i, torzo, typeof(ParticleSystem))).ToList();
        // These objects hang on the player root rather than the torso.
        p.blackCloud = Obj<ParticleSystem>("blackCloud", p.transform);
        p.csuszasAudio = Obj<AudioSource>("csuszasAudio", p.transform);
        p.csuszasParticles = Obj("csuszasParticles", p.transform, typeof(ParticleSystem));
        p.csuszasParticles.SetActive(false);
        p.fustAudio = Obj<AudioSource>("fustAudio", p.transform);
        // These fields reference the holder's children directly; nothing is copied here.
        p.dropLight = Prefab("dropLight");
        p.ragDollPrefab = Prefab("ragDoll");
        p.halfFlyPrefab = Prefab("halfFly");
        p.flyHeadNikiPrefab = Prefab("flyHead");
        p.flyNikiPrefab = Prefab("flyNiki");
        p.ozTetemPrefab = Prefab("ozTetem");
        p.ozTetemRagDollPref = Prefab("ozTetemRagDoll");
        p.spiderTorDropPrefab = Prefab("spiderTorDrop");
        p.spiderArmorsDropPrefab = new[] { Prefab("spiderArmorDrop0"), Prefab("spiderArmorDrop1") };

        // The saved objects: a locked door that leads back into this level at door 1.
        Transform saveMe = Obj("SaveMe", main).transform;
        Ajto door = Obj<Ajto>("ajto01", saveMe, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(SaveMe));
        door.tag = "ajto";
        door.transform.position = new Vector3(6, 2, 0);
        // As a trigger, the collider reports overlaps instead of blocking; 2 wide at x 6, it spans
        // x 5 to 7.
        door.GetComponent<BoxCollider2D>().isTrigger = true;
        door.GetComponent<BoxCollider2D>().size = new Vector2(2, 3.2f);
        door.id = "ajto01";
        // Starts closed; key holds the id kulcs, which the pickable below gives, and mandarin is
        // listed as a fake key with its own reply.
        door.ajtoState = Ajto.AjtoState.CLOSE;
        door.key = "kulcs";
        door.fakeKeys = new[] { new FakeKey { id = "mandarin", description = "Ezzel nem fogom kinyitni." } };
        door.nextLvl = "lvlNiki01";
        door.targetDoor = 1;
        // One AudioSource plays all three door clips.
        door.audioSource = door.GetComponent<AudioSource>();
        door.openClip = new AudioClip("ajtoNyit", 1);
        door.closedClip = new AudioClip("ajtoZarva", 0.5f);
        door.openWithKeyClip = new AudioClip("ajtoKulcs", 1);
        door.textCanvas = PromptCanvas(door.transform);
        SaveMe saved = door.GetComponent<SaveMe>();
        // The chained assignment sets all six flags to true.
        saved.position = saved.rotation = saved.localScale = saved.visibility = saved.animationState = saved.ajto = true;

        // The key to pick up, saved as the door is, so that once picked up it stays gone.
        Pickable pick = Obj<Pickable>("kulcs", saveMe, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(SaveMe));
        // Same chained form as the door, with only position and visibility.
        pick.GetComponent<SaveMe>().position = pick.GetComponent<SaveMe>().visibility = true;
        pick.tag = "item";
        // At x 3, between the start at 0 and the door at 6; no collider size is set here.
        pick.transform.position = new Vector3(3, 1, 0);
        pick.GetComponent<BoxCollider2D>().isTrigger = true;
        // Picking this up gives one kulcs, the id stored in the door's key field.
        pick.thisItem = new ShortItem("kulcs", 1);
        pick.textCanvas = PromptCanvas(pick.transform);
        // A particle child; nothing here stores a reference to it.
        Obj("csillogas", pick.transform, typeof(ParticleSystem));

        // Left of the start: a hiding place, a switch with the lamp it turns, a box to push and a
        // one-way platform.
        EnterinZoneForHideingZone hide = Obj<EnterinZoneForHideingZone>("rejtekhely01", main, typeof(BoxCollider2D));
        hide.tag = "hideingZone";
        hide.transform.position = new Vector3(-4, 2, 0);
        hide.GetComponent<BoxCollider2D>().isTrigger = true;
        hide.GetComponent<BoxCollider2D>().size = new Vector2(2, 3.2f);
        // The hiding zone takes the Canvas component, where the other props take the prompt's
        // GameObject.
        hide.canvas = PromptCanvas(hide.transform).GetComponent<Canvas>();
        // includeInactive true is required: PromptCanvas has already deactivated the canvas, and
        // without it the search skips inactive objects and returns null.
        hide.textObj = hide.canvas.GetComponentInChildren<Text>(true);

        // A plain Light object at (-8, 5), above the switch, and the only entry in the switch's
        // list.
        GameObject wallLamp = Obj("faliLampa01", main, typeof(Light));
        wallLamp.transform.position = new Vector3(-8, 5, 0);
        Kapcsolo sw = Obj<Kapcsolo>("kapcsolo01", main, typeof(BoxCollider2D));
        sw.tag = "switch";
        sw.transform.position = new Vector3(-8, 2, 0);
        sw.GetComponent<BoxCollider2D>().isTrigger = true;
        sw.textCanvas = PromptCanvas(sw.transform);
        sw.kapcsoltObjs = new[] { wallLamp };
        sw.setActive = true;

        Tolhato box = Obj<Tolhato>("doboz01", main, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource));
        box.tag = "tolhato";
        box.transform.position = new Vector3(-14, 0.8f, 0);
        box.audioSource = box.GetComponent<AudioSource>();
        // The box's own AudioSource gets the huzas clip directly.
        box.audioSource.clip = new AudioClip("huzas", 1);
        box.textCanvas = PromptCanvas(box.transform);

        // Built like the ground, a BoxCollider2D tagged talaj on the Rayer layer, plus a Platform
        // component whose ecollider points back at this collider.
        BoxCollider2D platform = Obj<BoxCollider2D>("platform01", main, typeof(Platform));
        platform.tag = "talaj";
        platform.gameObject.layer = LayerMask.NameToLayer("Rayer");
        platform.transform.position = new Vector3(-20, 4.7f, 0);
        // Scale 4 on the 1 by 0.6 size gives a 4 by 0.6 platform from x -22 to -18, with its top
        // at 4.7 + 0.3 = 5.0.
        platform.transform.localScale = new Vector3(4, 1, 1);
        platform.size = new Vector2(1, 0.6f);
        platform.GetComponent<Platform>().ecollider = platform;

        // The camera, with its loading screen, blinks, listener and the screen canvases.
        Camera cam = Obj<Camera>("Main Camera", main, typeof(AudioSource), typeof(CamControll));
        cam.tag = "MainCamera";
        // Orthographic size 7 makes the view 14 world units tall, which the canvas unit below
        // relies on.
        cam.orthographicSize = 7;
        // At z -100 every object at z 0 lies 100 units in front of the camera; the view's centre
        // is 4 above the player's start.
        cam.transform.position = new Vector3(0, 6, -100);
        CamControll cc = cam.GetComponent<CamControll>();
        // CamControll targets the player object created above.
        cc.target = p.gameObject;
        cc.source = cam.GetComponent<AudioSource>();
        cc.source.clip = new AudioClip("renges", 2);
        cc.audioListener = Obj("AudioListener", cam.transform, typeof(AudioListener));
        cc.cameraBlinks = Obj<Animator>("blinks", cam.transform, typeof(RawImage));
        cc.blinkObject = cc.cameraBlinks.GetComponent<RawImage>();
        // The blood pulse's Animator and AudioSource come from the GUI object made at the top.
        cc.bloodEyeAnim = bloodEye.GetComponent<Animator>();
        cc.bloodEyeAudio = bloodEye.GetComponent<AudioSource>();
        // Hung on the camera, the black canvas moves with it.
        cc.blackCanvas = Obj("BlackCanvas", cam.transform, typeof(RectTransform), typeof(Canvas));
        Obj("loadingText", cc.blackCanvas.transform, typeof(RectTransform), typeof(Text));
        cc.tipImage = Obj<Image>("tipImage", cc.blackCanvas.transform, typeof(RectTransform));
        cc.tipText = Obj<Text>("tipText", cc.blackCanvas.transform, typeof(RectTransform));
        cc.infoText = Obj<Text>("infoText", cam.transform, typeof(RectTransform));
        cc.infoText.gameObject.SetActive(false);
        // One tip; the #Aktival# marker stays in the raw text here.
        cc.tips = new[] { new Tipp { text = "Az #Aktival# gombbal nyithatsz ajtót és vehetsz fel tárgyakat." } };

        // World units per canvas pixel: 2 * 7 / 1080 = 14 / 1080, about 0.013, so 1080 canvas
        // units fill the 14-unit view height and 1920 fill about 24.9 units of width.
        float unit = 2 * cam.orthographicSize / 1080f;
        Transform screen = Obj("ScreenCanvas", cam.transform, typeof(RectTransform), typeof(Canvas)).transform;
        // 10 units along the camera's view, with x and y centred on it, so canvas coordinate (0,
        // 0) is the screen's centre.
        screen.localPosition = new Vector3(0, 0, 10);
        screen.localScale = Vector3.one * unit;

        // Touch controls: the joystick display sits at the screen's bottom-left corner, A and B bottom right.
        MobilControll mc = Obj<MobilControll>("MobilControll", screen, typeof(RectTransform));
        Joy2D joy = Obj<Joy2D>("Joy2D", mc.transform, typeof(RectTransform));
        // -960, -540 is half of 1920 by 1080 in each direction from the centred origin: the
        // bottom-left corner.
        joy.transform.localPosition = new Vector3(-960, -540, 0);
        joy.backGround = Obj<RectTransform>("backGround", joy.transform, typeof(Image));
        joy.button = Obj<RectTransform>("button", joy.transform, typeof(Image));
        foreach (string name in new[] { "buttonA", "buttonB" })
        {
            MobilButton b = Obj<MobilButton>(name, mc.transform, typeof(RectTransform), typeof(Image));
            // A sits at x 760 and B at 540, both at y -340; with 200 by 200 rects A spans 660 to
            // 860 and B 440 to 640, leaving a gap of 20, and A's right edge and both bottom edges
            // sit 100 in from the screen edges at 960 and -540.
            b.transform.localPosition = new Vector3(name == "buttonA" ? 760 : 540, -340, 0);
            ((RectTransform)b.transform).sizeDelta = new Vector2(200, 200);
            b.buttonName = name;
            // Only buttonB gets isIAB set.
            b.isIAB = name == "buttonB";
            b.imageObj = b.GetComponent<Image>();
            b.imageObj.sprite = Pic();
            b.pressedImage = Pic();
            // buttonA fills mc.buttonA and buttonB fills mc.buttonB.
            if (name == "buttonA") mc.buttonA = (RectTransform)b.transform; else mc.buttonB = (RectTransform)b.transform;
        }

        QuickSaveButton qs = Obj<QuickSaveButton>("QuickSaveButton", screen, typeof(RectTransform), typeof(RawImage), typeof(BoxCollider2D), typeof(GUIButton));
        // With a 100 by 100 collider the button spans x 810 to 910 and y 390 to 490, 50 in from
        // the right and top edges.
        qs.transform.localPosition = new Vector3(860, 440, 0);
        qs.thisImage = qs.GetComponent<RawImage>();
        qs.thisCollider = qs.GetComponent<BoxCollider2D>();
        qs.thisCollider.size = new Vector2(100, 100);
        // The GUIButton targets the button's own object, with the QuickSaveButtonTapped message.
        qs.GetComponent<GUIButton>().targetObj = qs.gameObject;
        qs.GetComponent<GUIButton>().message = "QuickSaveButtonTapped";

        // The inventory: its Canvas and ten slots under Slots, tagged "slot".
        Inventory inv = Obj<Inventory>("Inventory", screen, typeof(AudioSource));
        // y 440 is 100 below the top edge at 540.
        inv.transform.localPosition = new Vector3(0, 440, 0);
        inv.aSource = inv.GetComponent<AudioSource>();
        inv.aSource.clip = new AudioClip("inventory", 0.5f);
        Transform invCanvas = Obj("Canvas", inv.transform, typeof(RectTransform), typeof(Canvas)).transform;
        inv.refPoint = Obj("refPoint", invCanvas, typeof(RectTransform));
        inv.inventoryArrow = Obj<RawImage>("inventoryArrow", invCanvas, typeof(RectTransform), typeof(BoxCollider2D), typeof(GUIButton));
        inv.inventoryArrow.transform.localPosition = new Vector3(-800, 0, 0);
        // Two 8 by 8 textures for the arrow's off and on states.
        inv.inventoryArrowOff = new Texture2D(8, 8);
        inv.inventoryArrowOn = new Texture2D(8, 8);
        inv.toLeftButton = Obj("toLeftButton", invCanvas, typeof(RectTransform), typeof(Image), typeof(BoxCollider2D), typeof(GUIButton));
        inv.toLeftButton.transform.localPosition = new Vector3(-700, 0, 0);
        inv.toRightButton = Obj("toRightButton", invCanvas, typeof(RectTransform), typeof(Image), typeof(BoxCollider2D), typeof(GUIButton));
        inv.toRightButton.transform.localPosition = new Vector3(700, 0, 0);
        // The arrow field is a RawImage, so its GameObject is taken; each tuple pairs a button
        // with the message stored in its GUIButton, whose target is the Inventory object.
        foreach ((GameObject button, string message) in new[] { (inv.inventoryArrow.gameObject, "InventoryButtonTapped"), (inv.toLeftButton, "ToLeftPressed"), (inv.toRightButton, "ToRightPressed") })
        {
            // 80 by 80 for all three, smaller than the 100 by 100 of the slots and the quick save
            // button.
            button.GetComponent<BoxCollider2D>().size = new Vector2(80, 80);
            GUIButton g = button.GetComponent<GUIButton>();
            g.targetObj = inv.gameObject;
            g.message = message;
            // value is set to an empty string.
            g.value = string.Empty;
        }
        Obj("itemInfoText", invCanvas, typeof(RectTransform), typeof(Text), typeof(ItemInfoText)).transform.localPosition = new Vector3(0, -100, 0);
        // The slots' parent carries the Animator that Inventory stores as inventoryAnim; the slots
        // sit under it, not under the inventory Canvas.
        inv.inventoryAnim = Obj<Animator>("Slots", inv.transform, typeof(RectTransform));
        for (int i = 0; i < 10; i++)
        {
            Slot slot = Obj<Slot>("slot" + i, inv.inventoryAnim.transform, typeof(RectTransform), typeof(BoxCollider2D));
            slot.tag = "slot";
            // Only slot0 is marked first.
            slot.firstSlot = i == 0;
            // x = -540 + 120 * i runs from -540 for slot0 to 540 for slot9, centred on the
            // inventory; the 100-wide colliders leave 20 between slots.
            slot.transform.localPosition = new Vector3(-540 + i * 120, 0, 0);
            slot.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
            // Each slot gets three named children, itemName, counts and itemPic, and no script
            // field here points at them.
            Obj("itemName", slot.transform, typeof(RectTransform), typeof(Text));
            Obj("counts", slot.transform, typeof(RectTransform), typeof(Text));
            Obj("itemPic", slot.transform, typeof(RectTransform), typeof(Image));
        }

        // The pause menu: two menus, the save name entry and the load list (as in the main menu).
        PauseMenu pause = Obj<PauseMenu>("PauseMenu", main, typeof(GameSaver));
        pause.pauseMenuCanvas = Obj("PauseMenuCanvas", screen, typeof(RectTransform), typeof(Canvas));
        pause.pauseMenuCanvas.SetActive(false);
        pause.background = Obj<RawImage>("background", pause.pauseMenuCanvas.transform, typeof(RectTransform));
        pause.messageText = Obj<Text>("messageText", pause.pauseMenuCanvas.transform, typeof(RectTransform));
        // A local function that captures pause, so it is called only after pause is assigned; each
        // button is a Text with a 400 by 60 collider whose MenuButton targets the pause menu
        // object.
        MenuButton Button(string name, GameObject parent, float y, string text, string message)
        {
            Text t = Obj<Text>(name, parent.transform, typeof(RectTransform));
            t.transform.localPosition = new Vector3(0, y, 0);
            t.text = text;
            t.fontSize = 45;
            t.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(400, 60);
            MenuButton b = t.gameObject.AddComponent<MenuButton>();
            b.messageObj = pause.gameObject;
            b.message = message;
            return b;
        }
        pause.menu1 = Obj("menu1", pause.pauseMenuCanvas.transform, typeof(RectTransform));
        // menu1's five buttons sit 100 apart, from y 200 to -200; the 60-high colliders leave 40
        // between them.
        pause.folytatasButton = Button("folytatas", pause.menu1, 200, "Folytatás", "Pause");
        pause.loadButton = Button("betoltes", pause.menu1, 100, "Betöltés", "LoadButton");
        pause.saveButton = Button("mentes", pause.menu1, 0, "Mentés", "SaveButton");
        pause.exitToMenuButton = Button("kilepesMenube", pause.menu1, -100, "Kilépés a menübe", "MenuExit");
        pause.exitToDesktopButton = Button("kilepes", pause.menu1, -200, "Kilépés", "AppExit");
        pause.menu2 = Obj("menu2", pause.pauseMenuCanvas.transform, typeof(RectTransform));
        pause.inputText = Obj<Text>("inputText", pause.menu2.transform, typeof(RectTransform));
        // A tap on the save name opens the on-screen keyboard.
        pause.inputText.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(400, 60);
        GUIButton nameButton = pause.inputText.gameObject.AddComponent<GUIButton>();
        nameButton.targetObj = pause.gameObject;
        nameButton.message = "SaveNameTextTapped";
        nameButton.value = string.Empty;
        pause.saveDateText = Obj<Text>("saveDateText", pause.menu2.transform, typeof(RectTransform));
        pause.saveDateText.transform.localPosition = new Vector3(0, 100, 0);
        pause.gameSaveButton = Button("mentesGomb", pause.menu2, -100, "Mentés", "SaveGameButton");
        pause.megseButton = Button("megse", pause.menu2, -200, "Mégse", "MegseButton");
        pause.loadGameCanvas = Obj("LoadGameCanvas", pause.pauseMenuCanvas.transform, typeof(RectTransform));
        // Raised by 540 to the top edge of the centred screen canvas, so its children use the menu
        // scene's top-origin coordinates: the row at -200, the line at -180 and the back button at
        // -900 match MenuScene.
        pause.loadGameCanvas.transform.localPosition = new Vector3(0, 540, 0);
        pause.loadGameCanvas.SetActive(false);
        pause.loadGameLvl = pause.loadGameCanvas.AddComponent<LoadGameLvl>();
        pause.loadGameLvl.saveTitle = Obj<Text>("saveTitle", pause.loadGameCanvas.transform, typeof(RectTransform));
        pause.loadGameLvl.saveDate = Obj<Text>("saveDate", pause.loadGameCanvas.transform, typeof(RectTransform));
        LoadGameButton row = Obj<LoadGameButton>("SaveButton", pause.loadGameCanvas.transform, typeof(RectTransform), typeof(Text), typeof(BoxCollider2D), typeof(AudioSource));
        row.transform.localPosition = new Vector3(0, -200, 0);
        row.GetComponent<BoxCollider2D>().size = new Vector2(600, 40);
        // One Text serves as the row's myText and as LoadGameLvl's basicButton.
        row.myText = pause.loadGameLvl.basicButton = row.GetComponent<Text>();
        row.myText.fontSize = 30;
        // The row targets the load canvas, which carries LoadGameLvl.
        row.messageObj = pause.loadGameCanvas;
        row.aSource = row.GetComponent<AudioSource>();
        RectTransform line = Obj<RectTransform>("CsuszkaLine", pause.loadGameCanvas.transform);
        line.localPosition = new Vector3(400, -180, 0);
        // The line and the handle are both 20 by 600.
        line.sizeDelta = new Vector2(20, 600);
        Csuszka csuszka = Obj<Csuszka>("Csuszka", line, typeof(RectTransform), typeof(Image), typeof(BoxCollider2D));
        csuszka.handle = csuszka.GetComponent<Image>();
        csuszka.handleTransform = (RectTransform)csuszka.transform;
        csuszka.handleTransform.sizeDelta = new Vector2(20, 600);
        csuszka.GetComponent<BoxCollider2D>().size = new Vector2(20, 600);
        // Offset -300 with height 600 makes the collider span from the handle's origin down to
        // -600.
        csuszka.GetComponent<BoxCollider2D>().offset = new Vector2(0, -300);
        csuszka.lineTransform = line;
        pause.loadGameLvl.csuszka = csuszka;
        // The returned MenuButton is not kept; its message still targets the pause object.
        Button("vissza", pause.loadGameCanvas, -900, "Vissza", "LoadCancelledButton");

        // The developer console, hidden until Insert+End.
        Console con = Obj<Console>("Console", main);
        con.canvas = Obj("ConsoleCanvas", con.transform, typeof(RectTransform), typeof(Canvas));
        con.canvas.SetActive(false);
        con.inputField = Obj<Text>("inputText", con.canvas.transform, typeof(RectTransform));
        con.respondField = Obj<Text>("respondText", con.canvas.transform, typeof(RectTransform));
        // The console takes the hars prefab from the holder.
        con.harsPrefab = Prefab("hars");
        // The FPS and timer texts are children of the console object, not of its hidden canvas.
        FPS fps = Obj<FPS>("FPS", con.transform, typeof(RectTransform), typeof(Text));
        fps.textObj = fps.GetComponent<Text>();
        TimeSinceStart time = Obj<TimeSinceStart>("TimeSinceStart", con.transform, typeof(RectTransform), typeof(Text));
        time.thisText = time.GetComponent<Text>();

        // Creates TheGame for a new game or sets the level up from the current save.
        DefaultLvlSetuper setup = Obj<DefaultLvlSetuper>("DefaultLvlSetuper", main, typeof(AudioSource));
        // Loaded by name from Resources; the as cast leaves null when no GameObject asset is
        // found.
        setup.theGameObj = Resources.Load("TheGame") as GameObject;
        // A new game starts with one lit lamp and two mandarins; haveLamp is set to true
        // alongside.
        setup.defInventoryList = new List<ShortItem> { new ShortItem("oilLampOn", 1), new ShortItem("mandarin", 2) };
        setup.haveLamp = true;
        // An empty array, not null.
        setup.ignoreCollision = new Collider2D[0];
        setup.backgroundAudioSource = setup.GetComponent<AudioSource>();
        // The hatterZaj clip is set to loop on the setuper's own AudioSource.
        setup.backgroundAudioSource.clip = new AudioClip("hatterZaj", 60);
        setup.backgroundAudioSource.loop = true;

        // A use point with the fly charm, built after the setuper: its Start reads the options the
        // setuper's Start sets up.
        PlayerActivator charm = Obj<PlayerActivator>("legyKabalaHely", main, typeof(BoxCollider2D));
        charm.transform.position = new Vector3(20, 2, 0);
        charm.GetComponent<BoxCollider2D>().isTrigger = true;
        // The spot holds one legyKabala; hideIfPick is set to false.
        charm.thisItem = new ShortItem("legyKabala", 1);
        charm.hideIfPick = false;
        charm.textCanvas = PromptCanvas(charm.transform);

        // A zone that turns the heroine into the half fly, and one higher up that the half fly
        // flies into to turn back.
        foreach ((string name, float y, TriggerZone.Specials special) in new[] { ("halfFlyZone", 2f, TriggerZone.Specials.toHalfFly), ("halfFlyEndZone", 9f, TriggerZone.Specials.halfFlyTo) })
        {
            TriggerZone zone = Obj<TriggerZone>(name, main, typeof(BoxCollider2D));
            // Both zones at x 26, the end zone 7 units above the start zone.
            zone.transform.position = new Vector3(26, y, 0);
            zone.GetComponent<BoxCollider2D>().isTrigger = true;
            // fakePlayer is true only for halfFlyEndZone.
            zone.fakePlayer = special == TriggerZone.Specials.halfFlyTo;
            zone.special = special;
            // Every list gets a new empty list and both inventory names get empty strings, so none
            // of these fields is left null.
            zone.haveItems = new List<ShortItem>();
            zone.dontHaveItems = new List<ShortItem>();
            zone.removeItems = new List<ShortItem>();
            zone.addItems = new List<ShortItem>();
            zone.enableObjects = new List<GameObject>();
            zone.disableObjects = new List<GameObject>();
            zone.saveInventory = zone.loadInventory = string.Empty;
        }
    }

    /// <summary>The TheGame prefab: the game object itself, its saver, the item templates and the cook book.</summary>
    public static void BuildTheGame(GameObject root)
    {
        // GameSaver is added to the same root and also stored on TheGame.
        TheGame game = root.AddComponent<TheGame>();
        game.gameSaver = root.AddComponent<GameSaver>();
        // Ten templates, each with count 1, a fresh sprite from Pic, null as the fourth argument,
        // a display name and a description.
        game.items = new List<Item>
        {
            new Item("oilLampOn", 1, Pic(), null, "Olajlámpa", "Egy régi olajlámpa, még világít."),
            // The unlit lamp that a zone putting the light out gives back for the lit one.
            new Item("oilLamp", 1, Pic(), null, "Olajlámpa", "Egy régi olajlámpa, nem világít."),
            new Item("mandarin", 1, Pic(), null, "Mandarin", "Finom, lédús mandarin."),
            new Item("kulcs", 1, Pic(), null, "Kulcs", "Egy rozsdás kulcs."),
            new Item("madzag", 1, Pic(), null, "Madzag", "Egy darab erős madzag."),
            new Item("kulcsMadzagon", 1, Pic(), null, "Kulcs madzagon", "Így nem fogom elveszíteni."),
            new Item("matchete", 1, Pic(), null, "Bozótvágó", "Éles bozótvágó kés."),
            new Item("legyKabala", 1, Pic(), null, "Légykabala", "Egy légy alakú kabala."),
            new Item("legyKabalaOff", 1, Pic(), null, "Légykabala", "Egy légy alakú kabala."),
            new Item("gally", 1, Pic(), null, "Gally", "Egy száraz gally."),
        };
        // One recipe turns one kulcs and one madzag into one kulcsMadzagon; the ingredients = {
        // ... } form calls Add on lists that Recipe already holds, so Recipe must create them
        // itself. One fake recipe covers oilLampOn with mandarin, and two generic failure lines
        // remain.
        game.cookBook = new CookBook
        {
            receptek = new List<Recipe> { new Recipe { ingredients = { new ShortItem("kulcs", 1), new ShortItem("madzag", 1) }, productum = { new ShortItem("kulcsMadzagon", 1) } } },
            rosszReceptek = new List<FakeRecipe> { new FakeRecipe { shortItemIds = new[] { "oilLampOn", "mandarin" }, name = "sultMandarin", description = "Nem akarom megsütni a mandarint." } },
            defaultFails = new[] { "Ez így nem fog menni.", "Ezek nem illenek össze." },
        };
        // With a null parent, the mouse object and the weapons below are made at the scene root,
        // not under root.
        game.emptyMousePref = Obj("emptyMouse", null, typeof(SpriteRenderer));
        // Four 8 by 8 cursor textures.
        game.defCursor = new Texture2D(8, 8);
        game.handCursor = new Texture2D(8, 8);
        game.seeCursor = new Texture2D(8, 8);
        game.handOrSeeCursor = new Texture2D(8, 8);
        // Select is lazy; ToArray runs it once, so each of the four weapons is built exactly once,
        // in name order.
        game.fegyverek = new[] { "matchete", "pajzs", "handLamp", "riasztokurt" }.Select(name =>
        {
            Weapon w = Obj<Weapon>(name, null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(AudioSource), typeof(Animator));
            // Every weapon gets the fegyver tag, a trigger collider, a clip named after it plus
            // Hang, its Animator and a ver sprite child.
            w.tag = "fegyver";
            w.wname = name;
            w.GetComponent<BoxCollider2D>().isTrigger = true;
            w.sound = w.GetComponent<AudioSource>();
            w.sound.clip = new AudioClip(name + "Hang", 0.5f);
            w.animator = w.GetComponent<Animator>();
            w.bloodRenderer = Obj<SpriteRenderer>("ver", w.transform);
            // Only pajzs gets Pajzs, with its szikrak particles starting inactive.
            if (name == "pajzs")
            {
                Pajzs pajzs = w.gameObject.AddComponent<Pajzs>();
                pajzs.szikrak = Obj("szikrak", w.transform, typeof(ParticleSystem));
                pajzs.szikrak.SetActive(false);
            }
            // Only handLamp gets HandLamp, which shares the weapon's Animator and holds the Weapon
            // and a spotlight child.
            if (name == "handLamp")
            {
                HandLamp lamp = w.gameObject.AddComponent<HandLamp>();
                lamp.myAnimator = w.animator;
                lamp.weapon = w;
                lamp.spotlight = Obj<Light>("spotlight", w.transform);
            }
            return w.gameObject;
        }).ToArray();
    }

    /// <summary>The assets the level's objects instantiate, as children of one holder asset.</summary>
    static void BuildPrefabs(GameObject holder)
    {
        // Every object here is a child of the holder and is found later by name through Prefab or
        // Find, so these names must match the lookups.
        Transform h = holder.transform;
        RagDoll rag = Obj<RagDoll>("ragDoll", h);
        // mainBody is kinematic; the blood, flame and head-shot children hang on it, and the
        // sounds and particles hang on the rag doll root.
        rag.mainBody = Obj("mainBody", rag.transform, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        rag.mainBody.GetComponent<Rigidbody2D>().isKinematic = true;
        rag.bloodParticles = Obj("bloodParticles", rag.transform, typeof(ParticleSystem));
        rag.koppanasHang = Obj<AudioSource>("koppanasHang", rag.transform);
        rag.csonttoresHang = Obj<AudioSource>("csonttoresHang", rag.transform);
        rag.bloodObjs = Enumerable.Range(0, 6).Select(i => Obj("ver" + i, rag.mainBody.transform, typeof(SpriteRenderer))).ToArray();
        rag.flames = Enumerable.Range(0, 2).Select(i => Obj("tuz" + i, rag.mainBody.transform, typeof(ParticleSystem))).ToArray();
        rag.headShotVer = Obj("headShotVer", rag.mainBody.transform, typeof(SpriteRenderer));
        // headShotVer starts inactive.
        rag.headShotVer.SetActive(false);
        // Both ignore lists are empty arrays, not null.
        rag.ignoreListA = new Collider2D[0];
        rag.ignoreListB = new Collider2D[0];
        // The torso and the head that a dog carries off (Kutya).
        Obj("Niki_Torzo", rag.transform, typeof(Rigidbody2D));
        Obj("Niki_head", rag.transform, typeof(Rigidbody2D));

        Obj("dropLight", h, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Light));
        // Obj returns the GameObject, so the tag is set in the same expression and the body is
        // fetched again through Find to make it kinematic.
        Obj("halfFly", h, typeof(Animator), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(PlayerHalfFly)).tag = "fakePlayer";
        h.Find("halfFly").GetComponent<Rigidbody2D>().isKinematic = true;
        GameObject flyHead = Obj("flyHead", h, typeof(Animator), typeof(BoxCollider2D), typeof(NikiFlyHead));
        flyHead.tag = "fakePlayer";
        // The head's own animation turns it back into the heroine when it ends.
        flyHead.GetComponent<Animator>().OnTrigger("", "TurnBack", 3);
        // The burst fly's pieces: each is thrown by its body and faded through its sprite.
        NikiLegyExplode burst = Obj<NikiLegyExplode>("flyExplode", h);
        // Two parts, flyPart0 and flyPart1, each with a body, a collider and a sprite.
        burst.parts = Enumerable.Range(0, 2).Select(i => Obj("flyPart" + i, burst.transform, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer))).ToArray();
        NikiLegy fly = Obj<NikiLegy>("flyNiki", h, typeof(Animator), typeof(BoxCollider2D));
        fly.tag = "fakePlayer";
        fly.myAktiveCollider = fly.GetComponent<BoxCollider2D>();
        // The same object as burst; it is built above, since Find would return null before that.
        fly.explodingPrefab = h.Find("flyExplode").gameObject;
        Obj("ozTetem", h, typeof(SpriteRenderer));
        Obj("ozTetemRagDoll", h, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        foreach (string drop in new[] { "spiderTorDrop", "spiderArmorDrop0", "spiderArmorDrop1" })
        {
            Obj(drop, h, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        }
        // Hars stores the Animator on its own object.
        Obj<Hars>("hars", h, typeof(Animator)).animator = h.Find("hars").GetComponent<Animator>();
        // No collider: the button finds the pointer over its own rect, and a collider would send
        // it a second OnMouseUp for the same click.
        DialogeButton dialogeButton = Obj<DialogeButton>("dialogeButton", h, typeof(RectTransform), typeof(Text));
        dialogeButton.text = dialogeButton.GetComponent<Text>();
        // Built after the button it uses.
        fly.myTextingCanvas = Bubble(fly.transform, dialogeButton.gameObject);
    }

    /// <summary>A speech bubble over a character: its holder keeps it unmirrored.</summary>
    static TextingCanvas Bubble(Transform character, GameObject dialogeButton)
    {
        // The holder sits 2.5 above the character's pivot; the canvas, its bubble image and its
        // text go under it.
        Transform holder = Obj("textHolder", character, typeof(ObjNormalizer)).transform;
        holder.localPosition = new Vector3(0, 2.5f, 0);
        TextingCanvas bubble = Obj<TextingCanvas>("textCanvas", holder, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        bubble.myRawImage = Obj<RawImage>("bubble", bubble.transform, typeof(RectTransform));
        bubble.myText = Obj<Text>("text", bubble.transform, typeof(RectTransform));
        // targetObj is the character's transform and basicDialogeButton the template passed in;
        // the player and the fly both get the holder's dialogeButton.
        bubble.targetObj = character;
        bubble.basicDialogeButton = dialogeButton;
        return bubble;
    }

    /// <summary>The hidden "key - action" prompt of a door or an item.</summary>
    static GameObject PromptCanvas(Transform owner)
    {
        // Named textCanvas like the speech bubble, placed 2 above the owner with one child named
        // text; it is returned inactive, so a search into it must include inactive children.
        GameObject canvas = Obj("textCanvas", owner, typeof(RectTransform), typeof(Canvas));
        canvas.transform.localPosition = new Vector3(0, 2, 0);
        Obj("text", canvas.transform, typeof(RectTransform), typeof(Text));
        canvas.SetActive(false);
        return canvas;
    }

    /// <summary>
    /// Each call makes its own 8 by 8 texture and a sprite over all of it with a centred pivot.
    /// </summary>
    static Sprite Pic() => Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));

    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        // Components are added in the given order before parenting; SetParent with
        // worldPositionStays false keeps the zero local position, so a new object sits on its
        // parent's origin until moved. With a null parent it stays at the scene root.
        GameObject g = new GameObject(name);
        foreach (Type t in components) g.AddComponent(t);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// T is appended after the listed types, so it is added last, once the others exist, and the
    /// cast hands back that T component for callers that need the script rather than the
    /// GameObject.
    /// </summary>
    public static T Obj<T>(string name, Transform parent, params Type[] more) where T : Component =>
        (T)Obj(name, parent, more.Append(typeof(T)).ToArray()).GetComponent(typeof(T));
}
