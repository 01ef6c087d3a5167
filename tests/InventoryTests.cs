/*
 * Tests the inventory: stacking, removing, paging, combining items by dragging, using items on the
 * heroine and on scene objects, and examining things. Input goes through the mouse, touches and
 * Program.Do clicks, one EngineHost step per input change. Results are read from slot texts, the
 * heroine's speech bubble, item counts and special saves. Tests that use plain NewGame see the
 * Hungarian texts, and NewGameIn selects another language first. The last two tests check the
 * inventory and recipe rules directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 22-25: the inventory, combining items, using items and examining things.</summary>
public class InventoryTests : EngineTest
{
    /// <summary>
    /// The options file is written before NewGame, so the chosen language is already on disk when
    /// the program starts.
    /// </summary>
    void NewGameIn(string language)
    {
        File.WriteAllText(Path.Combine(dataDir, "options.xml"), "<Options><languange>" + language + "</languange></Options>");
        NewGame();
    }

    /// <summary>Mouse down on the object, move onto the target, mouse up there.</summary>
    static void Drag(GameObject from, GameObject to)
    {
        // Each mouse change gets its own step: press over the source, move while held, release
        // over the target.
        MouseTo(from);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        MouseTo(to);
        Input.SetMouseButton(0, false);
        EngineHost.Step();
    }

    static void DragItem(string id, GameObject to) => Drag(SlotOf(id).gameObject, to);
    /// <summary>
    /// Matches ids exactly and takes the first slot; throws if no slot holds the item.
    /// </summary>
    static Slot SlotOf(string id) => Inventory.instance.slots.First(s => s.myItem != null && s.myItem.id == id);
    /// <summary>
    /// Newlines become spaces, so wrapped speech compares as one sentence.
    /// </summary>
    static string Said => Player.instance.textingCanvas.myText.text.Replace('\n', ' ');
    static string SlotText(Slot s, string child) => s.transform.Find(child).GetComponent<Text>().text;
    /// <summary>
    /// An item that is not in the inventory counts as 0.
    /// </summary>
    static int Count(string id) => Inventory.instance.GetItem(id)?.count ?? 0;

    static void Give(string id, int count = 1)
    {
        // Takes the item from the game's catalogue and sets its count before adding it.
        Item item = TheGame.instance.GetItem(id);
        item.count = count;
        Inventory.instance.AddItem(item);
    }

    /// <summary>A spot within the heroine's reach where the level has nothing else.</summary>
    static readonly Vector3 Free = new Vector3(-2, 5, 0);

    static GameObject Thing(string name, Vector3 at, params System.Type[] parts)
    {
        GameObject g = new GameObject(name);
        // Every thing gets a BoxCollider2D first, sized 1.5 by 1.5 so mouse drops and clicks can
        // hit it. Unlike Obj in the form tests, the object is active from the start.
        foreach (System.Type t in parts.Prepend(typeof(BoxCollider2D))) g.AddComponent(t);
        g.transform.position = at;
        g.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        return g;
    }

    // ---- Job 22: the inventory ----

    [Fact]
    public void InventoryStacksRemovesAndShowsNamesAndDescriptionsInChosenLanguage()
    {
        NewGameIn("English");
        Assert.Equal("Oil lamp", SlotText(SlotOf("oilLampOn"), "itemName"));
        // The game starts with one oil lamp and two mandarins.
        Assert.Equal("2x", SlotText(SlotOf("mandarin"), "counts"));

        // The extra mandarin joins the existing entry: 2 + 1 gives one entry with "3x".
        Give("mandarin");
        Assert.Single(Inventory.instance.inInventory, i => i.id == "mandarin");
        Assert.Equal("3x", SlotText(SlotOf("mandarin"), "counts"));

        // A right click (button 1) on a slot makes her say its description.
        MouseTo(SlotOf("mandarin").gameObject);
        Input.SetMouseButton(1, true);
        EngineHost.Step();
        Input.SetMouseButton(1, false);
        EngineHost.Step();
        Assert.Equal("A sweet, juicy tangerine.", Said);

        // Removing all 3 mandarins drops the entry and empties its slot.
        Inventory.instance.RemoveItem(new ShortItem("mandarin", 3));
        Assert.Equal(new[] { "oilLampOn" }, Inventory.instance.inInventory.Select(i => i.id));
        Assert.DoesNotContain(Inventory.instance.slots, s => s.myItem != null && s.myItem.id == "mandarin");
        Assert.Empty(Errors);
    }

    [Fact]
    public void InventoryOpensClosesAndPagesWithItsButtons()
    {
        NewGame();
        Inventory inv = Inventory.instance;
        // The inventory starts open, so the first click closes it and the second opens it again.
        Program.Do("click inventoryArrow");
        Assert.False(inv.inventoryAnim.GetBool("in"));
        Assert.Same(inv.inventoryArrowOff, inv.inventoryArrow.texture);
        Program.Do("click inventoryArrow");
        Assert.True(inv.inventoryAnim.GetBool("in"));
        Assert.Same(inv.inventoryArrowOn, inv.inventoryArrow.texture);

        // With nine extra items there are eleven entries, enough to show the right arrow.
        for (int i = 0; i < 9; i++) TheGame.instance.items.Add(new Item("extra" + i, 1, null, null, "Kulcs", "Egy rozsdás kulcs."));
        for (int i = 0; i < 9; i++) Give("extra" + i);
        Assert.True(inv.toRightButton.activeSelf);
        Assert.False(inv.toLeftButton.activeSelf);

        Program.Do("click toRightButton");
        // One page step shifts the view by one item: slot 0 goes from oilLampOn to mandarin.
        Assert.Equal("mandarin", inv.slots[0].myItem.id);
        Assert.True(inv.toLeftButton.activeSelf);
        Program.Do("click toLeftButton");
        Assert.Equal("oilLampOn", inv.slots[0].myItem.id);
        Assert.Empty(Errors);
    }

    [Fact]
    public void DoubleTapOnSlotMakesHeroineSayItsDescription()
    {
        NewGame();
        // The tap lands 20 px right of and 20 px below the slot's centre in screen coordinates.
        Vector2 at = (Vector2)Camera.main.WorldToScreenPoint(SlotOf("mandarin").transform.position) + new Vector2(20, -20);

        // Two press-and-lift cycles, each followed by a step, make the double tap.
        for (int i = 0; i < 2; i++)
        {
            Input.SetTouch(0, at);
            EngineHost.Step();
            Input.SetTouch(0, null);
            EngineHost.Step();
        }

        Assert.Equal("Finom, lédús mandarin.", Said);
        Assert.Empty(Errors);
    }

    // ---- Job 23: combining items ----

    [Fact]
    public void DraggingKeyOntoStringSwapsThemForKeyOnAString()
    {
        NewGameIn("English");
        Give("kulcs");
        Give("madzag");

        DragItem("kulcs", SlotOf("madzag").gameObject);

        // The product is appended after the remaining items, and both ingredients are gone.
        Assert.Equal(new[] { "oilLampOn", "mandarin", "kulcsMadzagon" }, Inventory.instance.inInventory.Select(i => i.id));
        Assert.Equal("Key on a string", SlotText(SlotOf("kulcsMadzagon"), "itemName"));
        // No item is left held once the drop is done.
        Assert.Null(TheGame.instance.pickedObj);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("oilLampOn", "mandarin", "I don't want to roast the tangerine.")]
    [InlineData("kulcs", "mandarin", "That won't work.|These don't go together.")]
    [InlineData("kulcs", "Niki", "That won't work.|These don't go together.")]
    public void DraggingItemsWithoutRecipeMakesHeroineSayTheLine(string dragged, string onto, string lines)
    {
        NewGameIn("English");
        Give("kulcs");

        DragItem(dragged, onto == "Niki" ? Player.instance.gameObject : SlotOf(onto).gameObject);

        // The expected lines are alternatives separated by '|'; any one of them passes.
        Assert.Contains(Said, lines.Split('|'));
        // Ids joined with counts, such as "mandarin2", show the inventory is unchanged.
        Assert.Equal(new[] { "oilLampOn1", "mandarin2", "kulcs1" }, Inventory.instance.inInventory.Select(i => i.id + i.count));
        // After a failed drop, the dragged slot shows its picture again.
        Assert.True(SlotOf(dragged).transform.Find("itemPic").gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    // ---- Job 24: using items ----

    [Fact]
    public void LampAndMacheteOnHeroineSwitchLightAndWeapon()
    {
        NewGame();
        Player p = Player.instance;
        Assert.True(p.lightOn);
        DragItem("oilLampOn", p.gameObject);
        Assert.False(p.lightOn);
        DragItem("oilLampOn", p.gameObject);
        Assert.True(p.lightOn);

        Give("matchete");
        DragItem("matchete", p.gameObject);
        // The machete becomes the weapon held in fegyverTartoKez; the second drag unequips it and
        // keeps its count at 1.
        Assert.Equal("matchete", p.myWeapon.GetComponent<Weapon>().wname);
        Assert.Same(p.fegyverTartoKez, p.myWeapon.transform.parent);
        DragItem("matchete", p.gameObject);
        Assert.True(p.myWeapon == null);
        Assert.Equal(1, Count("matchete"));
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(4, "Nem vagyok éhes.", 4, 2)]
    [InlineData(2, "Éhes vagyok.", 3, 1)]
    public void MandarinOnHeroineIsEatenOnlyWhenHungry(int health, string line, int healthAfter, int left)
    {
        NewGame();
        Player.instance.health = health;

        DragItem("mandarin", Player.instance.gameObject);

        Assert.Equal(line, Said);
        Assert.Equal(healthAfter, Player.instance.health);
        Assert.Equal(left, Count("mandarin"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void SpiderArmorOnHeroineUsesUpOneOfTwo()
    {
        NewGame();
        // Added straight to the inventory with a count of 2, so the game's catalogue is not
        // involved.
        Inventory.instance.AddItem(new Item("spiderArmorOn", 2, null, null, "Pókpáncél", "Pókpáncél"));

        DragItem("spiderArmorOn", Player.instance.gameObject);
        EngineHost.Run(2.5f);

        Assert.True(Player.instance.spiderArmors[0].activeSelf);
        Assert.Equal(1, Count("spiderArmorOn"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void KeyOnLockedDoorUnlocksItAndIsUsedUp()
    {
        NewGame();
        Give("kulcs");
        // At x 4 she is close enough to door ajto01.
        Player.instance.transform.position = new Vector3(4, 2, 0);
        Ajto door = GameObject.Find("ajto01").GetComponent<Ajto>();

        DragItem("kulcs", door.gameObject);

        Assert.Equal(Ajto.AjtoState.OPEN, door.ajtoState);
        Assert.Equal(0, Count("kulcs"));
        Assert.Equal("Kinyílt!", Said);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("mandarin", 4, "Ezzel nem fogom kinyitni.")]
    [InlineData("oilLampOn", 4, "Nincs kulcsom hozzá!")]
    [InlineData("kulcs", 0, "Nem érem el.")]
    public void WrongItemOrFarHeroineLeavesDoorLocked(string id, float playerX, string line)
    {
        NewGame();
        Give("kulcs");
        Player.instance.transform.position = new Vector3(playerX, 2, 0);
        Ajto door = GameObject.Find("ajto01").GetComponent<Ajto>();

        DragItem(id, door.gameObject);

        Assert.Equal(line, Said);
        Assert.Equal(Ajto.AjtoState.CLOSE, door.ajtoState);
        Assert.Equal(1, Count("kulcs"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void PaintingDoorTakesItsItemsOneByOneThenOpens()
    {
        NewGame();
        Give("kulcs");
        Give("madzag");
        FestmenyAjto painting = Thing("festmenyAjto", Free, typeof(FestmenyAjto)).GetComponent<FestmenyAjto>();
        // The painting needs kulcs and madzag, each taken with its own drag.
        painting.keys = new[] { "kulcs", "madzag" };
        painting.textCanvas = new GameObject("textCanvas");
        painting.textCanvas.AddComponent<Text>();
        painting.kellMegSayZone = new GameObject("kellMeg");
        painting.kellMegSayZone.SetActive(false);
        painting.keszObj = new GameObject("kesz");
        painting.keszObj.SetActive(false);
        EngineHost.Step();
        // The text canvas is hidden after one step, so the test starts with it hidden.
        painting.textCanvas.SetActive(false);

        DragItem("kulcs", painting.gameObject);
        Assert.True(painting.kellMegSayZone.activeSelf);
        // Each accepted item is stored as a special save named after it.
        Assert.Equal("True", TheGame.curSave.GetSpecialSave("PicturePuzzle_kulcs"));
        Assert.Equal(0, Count("kulcs"));

        DragItem("madzag", painting.gameObject);
        // After the last item and 3.1 s, the finished object appears, the painting hides and
        // control returns.
        EngineHost.Run(3.1f);
        Assert.True(painting.keszObj.activeSelf);
        Assert.False(painting.gameObject.activeSelf);
        Assert.True(TheGame.playerControll);
        Assert.Empty(Errors);
    }

    [Fact]
    public void KeyOnBigFatFlyTurnsItIntoItsPickup()
    {
        NewGame();
        Give("kulcs");
        BigFatFly fly = Thing("bigFatFly", Free, typeof(Animator), typeof(BigFatFly)).GetComponent<BigFatFly>();
        fly.animator = fly.GetComponent<Animator>();
        fly.key = "kulcs";
        fly.pickableObj = new GameObject("flyPickup");
        fly.pickableObj.SetActive(false);
        EngineHost.Step();

        DragItem("kulcs", fly.gameObject);

        Assert.False(fly.gameObject.activeSelf);
        Assert.True(fly.pickableObj.activeSelf);
        // The pickup appears exactly where the fly was.
        Assert.Equal(fly.transform.position, fly.pickableObj.transform.position);
        Assert.Empty(Errors);
    }

    [Fact]
    public void GlassShardOnWormTurnsItBackIntoTheHeroine()
    {
        NewGame();
        TheGame.instance.items.Add(new Item("uvegszilank", 1, null, null, "Üvegszilánk", "Éles."));
        Give("uvegszilank");
        GameObject niki = Player.instance.gameObject;
        // The heroine is inactive while the worm stands in for her, and saving is off at this
        // point.
        niki.SetActive(false);
        NikiWorm worm = Thing("nikiWorm", Free, typeof(Animator), typeof(AudioSource), typeof(NikiWorm)).GetComponent<NikiWorm>();
        worm.myAnimator = worm.GetComponent<Animator>();
        worm.kuszikHang = worm.GetComponent<AudioSource>();
        worm.niki = niki;
        worm.wormTorzo = new GameObject("wormTorzo");
        worm.wormTorzo.transform.SetParent(worm.transform);
        worm.autoSZ = new GameObject("autoSZ");
        worm.autoSZ.SetActive(false);
        EngineHost.Step();
        Assert.False(TheGame.canSave);

        DragItem("uvegszilank", worm.gameObject);
        // After 4.5 s the shard is used up, she is back, the worm is hidden and autoSZ is enabled.
        EngineHost.Run(4.5f);

        Assert.Equal(0, Count("uvegszilank"));
        Assert.True(niki.activeSelf);
        Assert.False(worm.gameObject.activeSelf);
        Assert.True(worm.autoSZ.activeSelf);
        Assert.True(TheGame.canSave && TheGame.playerControll);
        Assert.Empty(Errors);
    }

    [Fact]
    public void RokkaGivesExactlyOneRope()
    {
        NewGame();
        // hajKotel is registered with a count of 5, yet the assertion below expects 2 after two
        // messages.
        TheGame.instance.items.Add(new Item("hajKotel", 5, null, null, "Hajkötél", "Hosszú hajkötél."));
        GameObject rokka = new GameObject("Rokka");
        rokka.AddComponent<Rokka>();

        rokka.SendMessage("AddKotel");
        rokka.SendMessage("AddKotel");

        Assert.Equal(2, Count("hajKotel"));
        Assert.Empty(Errors);
    }

    // ---- Job 25: examining things ----

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ClickingAPictureMakesHeroineDescribeItAndCountsIt(bool noHeroine)
    {
        NewGame();
        // With the heroine removed the click must still record the picture and log no exception;
        // only the speech check is skipped.
        if (noHeroine) { Player.instance.gameObject.SetActive(false); Player.instance = null; }
        GameObject picture = Thing("festmeny", Free, typeof(ItemInfo), typeof(AchivementHandler));
        picture.GetComponent<ItemInfo>().itemInfo = "Egy régi családi kép.";
        picture.GetComponent<AchivementHandler>().thisAchivement = Steam.Achivement.ach_housePictures;
        picture.GetComponent<AchivementHandler>().housePicId = "kep1";
        EngineHost.Step();

        Program.Do("click festmeny");

        if (!noHeroine) Assert.Equal("Egy régi családi kép.", Said);
        // The picture's id is recorded in the achievement save's housePictures.
        Assert.Contains("kep1", TheGame.curSave.achSave.housePictures);
        Assert.Empty(Errors);
    }

    [Fact]
    public void InfoZoneShowsItsTextWhileHeroineIsInside()
    {
        NewGame();
        // The trigger is placed on the heroine, so a single step puts her inside it.
        GameObject zone = Thing("infoZone", Player.instance.transform.position, typeof(InfoZone));
        zone.GetComponent<BoxCollider2D>().isTrigger = true;
        zone.GetComponent<InfoZone>().info = "Ugrani a #Jump# gombbal lehet.";
        Text info = CamControll.instance.infoText;

        EngineHost.Step();
        Assert.True(info.gameObject.activeSelf);
        Assert.StartsWith("Ugrani a ", info.text);
        // The #Jump# placeholder is replaced, so the shown text has no '#' left.
        Assert.DoesNotContain("#", info.text);

        // Moving the zone away, to x -20, hides the info text on the next step.
        zone.transform.position = new Vector3(-20, 2, 0);
        EngineHost.Step();
        Assert.False(info.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    // ---- The rules ----

    [Fact]
    public void IdsMatchRegardlessOfCaseAndRemovingPastTheCountDropsTheItem()
    {
        NewGame();
        Inventory inv = Inventory.instance;

        // The uppercase id merges into the existing entry (2 + 1 = 3) under its lower-case id.
        inv.AddItem(new Item("MANDARIN", 1, null, null, "Mandarin", "Finom, lédús mandarin."));
        Assert.Equal(new[] { "oilLampOn1", "mandarin3" }, inv.inInventory.Select(i => i.id + i.count));
        Assert.True(inv.HaveItem("Mandarin", 3));
        Assert.False(inv.HaveItem("mandarin", 4));

        // Removing an absent item changes nothing; removing 5 of 3 mandarins drops the entry.
        inv.RemoveItem(new ShortItem("madzag", 1));
        inv.RemoveItem(new ShortItem("Mandarin", 5));
        Assert.Equal(new[] { "oilLampOn" }, inv.inInventory.Select(i => i.id));
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("kulcs:2", false)]
    [InlineData("kulcs:2,madzag:1,mandarin:1", false)]
    [InlineData("kulcs:1,madzag:1", false)]
    [InlineData("MADZAG:1,Kulcs:1,kulcs:1", true)]
    public void RecipeCooksOnlyFromAllItsIngredientsAndNothingElse(string offered, bool cooks)
    {
        // The recipe needs 2 kulcs and 1 madzag. It fails when madzag is missing, when an extra
        // item is offered and when kulcs is short. It cooks from MADZAG:1, Kulcs:1, kulcs:1, where
        // case is ignored and the two kulcs entries add up to 2. On success Cook returns the
        // recipe itself.
        Recipe recipe = new Recipe { ingredients = { new ShortItem("kulcs", 2), new ShortItem("madzag", 1) }, productum = { new ShortItem("kulcsMadzagon", 1) } };
        List<ShortItem> inputs = offered.Split(',').Select(s => s.Split(':')).Select(p => new ShortItem(p[0], int.Parse(p[1]))).ToList();

        Assert.Same(cooks ? recipe : null, recipe.Cook(inputs));
    }
}
