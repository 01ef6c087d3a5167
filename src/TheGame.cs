/*
 * Keeps the game's global state in one persistent singleton: static flags gate player control and
 * saving, a static list of named world events records progress, and the static curSave holds what
 * is saved or loaded. Saving runs SaveAll, then SaveScene and SaveObj, the player and inventory
 * Save calls and SaveEvents into curSave, and then hands off to gameSaver. Loading goes the other
 * way in SetUpScene, which reads curSave into the scene's objects. It also carries an item picked
 * from an inventory slot on the mouse, shows timed messages and save logos, crafts items from cook
 * book recipes and takes screenshots.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using UnityEngine.SceneManagement;

using UnityEngine.UI;

/// <summary>
/// A named story flag; the lookups in TheGame compare names case-insensitively, so "Door" and
/// "door" are the same event, and trigged starts false.
/// </summary>
[System.Serializable]
public class WorldEvent {
    public string name;
    public bool trigged = false;

    private WorldEvent() {

    }

    private WorldEvent(string eventName) {
        name = eventName;
    }

    private WorldEvent(string eventName , bool eventTrigged) {
        name = eventName;
        trigged = eventTrigged; 
    }
}


public class TheGame : MonoBehaviour {


    /// <summary>
    /// Read only in Awake, so changing it later has no effect on the frame rate.
    /// </summary>
    public int targetFPS = 60;


    /// <summary>
    /// These flags are static, so they survive scene loads and are shared by any code without a
    /// TheGame reference; LoadLevelEnum sets playerControll back to true right before loading a
    /// scene.
    /// </summary>
    public static bool playerControll = true;//a játékosirányítás
    public static bool playerCanSpeak = true;//Billy tud e beszélni ?

    public static bool saving = false;//mentés alatt van a játék
    public static bool canSave = true;//lehet e menteni ebben a pillanatban

    public static bool loading = false;//betöltődik éppen egy save

    //koropátok
    private Coroutine gameMessageEnum;

    //mentés és betöltés
    public GameSaver gameSaver;
    /// <summary>
    /// AutoSave, QuickSave and CustomeSave hand off to gameSaver only after SaveAll has filled
    /// curSave.
    /// </summary>
    public GameLoader gameLoader;
    

    //A kezelt globális változók
    public static List<WorldEvent> worldEvents = new List<WorldEvent>();

    /// <summary>
    /// Each value selects a texture and hotspot in SetCursor; GiveBackItem picks HANDORSEE when the
    /// pointer is over a slot that holds an item.
    /// </summary>
    public enum CursorType
    {
        DEFAULT,
        SEE,
        HAND,
        HANDORSEE,
    };


    /// <summary>
    /// MixThese tries its receptek first, then its rosszReceptek, then falls back to a random line
    /// from defaultFails.
    /// </summary>
    [HeaderAttribute("The CookBook")]
    public CookBook cookBook = new CookBook();

    [HeaderAttribute("The Items")]
    public List<Item> items = new List<Item>();


    //allPokpeterek
     public List<string> allPokPete = new List<string>();
    //allBoxes
     public List<string> allBoxes = new List<string>();
    //allHospitalroom
     public List<string> allHospitalRooms = new List<string>();


    //Where the mouse is interact
    [HideInInspector]
    public Item pickedObj;
    /// <summary>
    /// The slot the carried item came from; GiveBackItem shows it again and RemoveItemFromMouse
    /// clears it.
    /// </summary>
    private Slot pickedSlot;  
    [HeaderAttribute("Általános beállítások")]
    //a mouseon megjelenítendő poker
    public GameObject emptyMousePref;
    /// <summary>
    /// Instance of emptyMousePref that follows the pointer while an item is carried; it is created
    /// on demand in AddItemToMouse and destroyed in RemoveItemFromMouse.
    /// </summary>
    GameObject curMouseObj = null;
    //The Message
    [HideInInspector]
    public Text gameMessageText = null;

    [HeaderAttribute("CursorSettings")]
    //Cursors
    public Texture2D handCursor;
    public Texture2D defCursor;
    public Texture2D seeCursor;
    public Texture2D handOrSeeCursor;
    /// <summary>
    /// While true, SetCursor returns at once and the cursor keeps its current look.
    /// </summary>
    public bool lockCursor = false;

    [HeaderAttribute("Fegyverek")]
    public GameObject[] fegyverek;



    //A modul legyen singleton
    public static TheGame instance = null;
    /// <summary>
    /// Each Awake overwrites instance, so the TheGame that woke last is the one static code
    /// reaches.
    /// </summary>
    private void Awake()
    {
        instance = this;

        //60FPS elérése
        Application.targetFrameRate = targetFPS;
        QualitySettings.vSyncCount = 1;
        Screen.sleepTimeout = -1;//Disable sleepTimeout

        //GooglePlay
        if(GooglePlay.instance==null) {new GooglePlay();}
        
    }

    // Use this for initialization
    void Start() {

        pickedObj = null;

        // Keeping this object across scene loads lets coroutines started on it, such as
        // LoadLevelEnum and timed messages, keep running after the scene changes.
        DontDestroyOnLoad(this.gameObject);

        (GameObject.Find("gameMessageText").GetComponent("Text") as Text ).text = string.Empty;

        // Cached here; the message methods look the text up again whenever it compares null, as it
        // does after its scene object is destroyed.
        GameObject gmo = GameObject.Find("gameMessageText");
        gameMessageText = (gmo.GetComponent("Text") as Text);
    }
    void Update()
    {
        //Screenshot készítése
        if(HInput.KeyUp("ScreenSave"))
        {
            ScreenSave();
        }


        //Ha van fogd magad akkor az menjen az egerrel majd legfelül jelenjen meg
        if (curMouseObj != null)
        {
            // ScreenToWorldPoint keeps the camera's depth, so z is forced to 0 to put the follower
            // on the 2D plane.
            Vector3 mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousepos.z = 0;
            curMouseObj.transform.position = mousepos;
        }
    }


    void LateUpdate()
    {
        // Running in LateUpdate means every Update this frame still sees pickedObj set on the
        // frame the left button is released; only then is the item handed back and the mouse
        // cleared.
        if (Input.GetMouseButtonUp(0) && pickedObj != null)
        {
            GiveBackItem();
            RemoveItemFromMouse();
        }
    }


    /// <summary>
    /// Only one timed message runs at a time: the previous coroutine is stopped first, so the
    /// newest timer decides when the text clears. E.g. a 3-second message replaced after 1 second
    /// by a 5-second one stays up until 6 seconds.
    /// </summary>
    public void GameMessage(string message, float time)
    {
         if (gameMessageEnum != null)
         {
             StopCoroutine(gameMessageEnum);
         }
         gameMessageEnum = StartCoroutine(GameMessageEnum(message, time));
    }

    public static TheGame GetPrefabComp()
    {
        // Resources.Load returns the prefab asset, so the component returned is the prefab's, not
        // the live singleton in instance.
        GameObject aPrefabObj = Resources.Load("TheGame") as GameObject;
        if (aPrefabObj == null) { Debug.Log("Obj Not Found"); }
        TheGame theGame = (TheGame)aPrefabObj.GetComponent<TheGame>();
        return theGame;

    }

    /// <summary>
    /// Shows a message with no timeout; a running timed message is stopped so its timer cannot
    /// clear this text, which then stays until GameMessageOff.
    /// </summary>
    public void GameMessageOn(string message)
    {
        if (gameMessageText == null)
        {
            gameMessageText = (Text) GameObject.Find("gameMessageText").gameObject.GetComponent<Text>();
        }

        if (gameMessageEnum != null)
        {
            StopCoroutine(gameMessageEnum);
        }

        // This exact English text also shows the can't-save logo and is replaced by its
        // translation, looked up by the key GetMD5 makes from it in the current language.
        if (message == "You Can't save now.") { CantSaveLogoOn(); message = Languange.GetText(Languange.GetMD5("You Can't save now."), Options.instance.languange); }
        gameMessageText.text = message;

    }


    /// <summary>
    /// Must be started with StartCoroutine; keeps the save logo visible for the given number of
    /// seconds.
    /// </summary>
    public IEnumerator SaveLogoEnum(float seconds)
    {
        SaveLogoOn();
        yield return new WaitForSeconds(seconds);
        SaveLogoOff();
    }

    /// <summary>
    /// The logo is located by its hierarchy path under GUI/Canvas; SaveLogoOff hides the same
    /// object.
    /// </summary>
    public void SaveLogoOn() {
        GameObject saveLogo = (GameObject)GameObject.Find("GUI/Canvas/saveLogo").gameObject;
         if (saveLogo != null) { saveLogo.SetActive(true); } else { Debug.Log("There is no save Logo"); }
    }
    public void SaveLogoOff() {
        GameObject saveLogo = (GameObject)GameObject.Find("GUI/Canvas/saveLogo").gameObject;
        if (saveLogo != null) { saveLogo.SetActive(false); }
    }

    /// <summary>
    /// Clears the message text and also hides the can't-save logo that the can't-save message may
    /// have shown.
    /// </summary>
    public void GameMessageOff()
    {
        if (gameMessageText == null)
        {
            gameMessageText = (Text)GameObject.Find("gameMessageText").gameObject.GetComponent<Text>();
        }

        StopCoroutine("GameMessageEnum");
        CantSaveLogoOff();
        gameMessageText.text = string.Empty;
    }

    /// <summary>
    /// Shown together with the "You Can't save now." message and hidden again when that message is
    /// cleared.
    /// </summary>
    public void CantSaveLogoOn() {
        GameObject saveLogo = (GameObject)GameObject.Find("GUI/Canvas/cantSaveLogo").gameObject;
         if (saveLogo != null) { saveLogo.SetActive(true); } else { Debug.Log("There is no save Logo"); }
    }
    public void CantSaveLogoOff() {
        GameObject saveLogo = (GameObject)GameObject.Find("GUI/Canvas/cantSaveLogo").gameObject;
        if (saveLogo != null) { saveLogo.SetActive(false); }
    }


    IEnumerator GameMessageEnum(string message , float time)
    {
        if (gameMessageText == null)
        {
            GameObject passer = GameObject.Find("gameMessageText").gameObject;
            gameMessageText = (Text)passer.GetComponent<Text>();
        }

        if (message == "You Can't save now.") { CantSaveLogoOn(); message = Languange.GetText(Languange.GetMD5("You Can't save now."), Options.instance.languange); }
        gameMessageText.text = message;

        // The wait can span a scene load that destroys the text object, which is why it is looked
        // up again after the wait.
        yield return new WaitForSeconds(time);

        if (gameMessageText == null)
        {
            GameObject passer = GameObject.Find("gameMessageText").gameObject;
            gameMessageText = (Text)passer.GetComponent<Text>();
        }

        gameMessageText.text = string.Empty;
        CantSaveLogoOff();
    }


    /// <summary>
    /// Same drop as in LateUpdate but without waiting for a mouse release, so callers can force the
    /// carried item back at any moment.
    /// </summary>
    public void CheckMouse()
    {
        if (pickedObj != null)
        {
            GiveBackItem();
            RemoveItemFromMouse();
        }
    }

    /// <summary>
    /// Ez a függvény fogja megnézní a receptkönyvel hogy milyen itemekből mit kellene adni.
    /// Azt a tömböt adjuk vissza amibe visszadja az összes itemet amit kinyer a megcaphelt dolgokból.-
    /// </summary>
    /// <param name="inps"></param>
    /// <returns></returns>
    public List<Item> MixThese(List<ShortItem> inps)
    {
        List<Item> result = new List<Item>();
        Recipe foundRecipe = new Recipe();
        // Recipes are tried in list order and the first whose Cook returns non-null is used; after
        // the loop foundRecipe holds only the last Cook result, so it is null only when every Cook
        // call returned null.
        foreach (Recipe rec in cookBook.receptek)
        {
            foundRecipe = rec.Cook(inps);
            if (foundRecipe != null)
            {
                break;
            }
        }

        if (foundRecipe == null)
        {
            // The first matching fake recipe makes the player say its translated description and
            // ends the mix with nothing removed from the inventory.
            foreach (FakeRecipe foundFakeRecipe in cookBook.rosszReceptek)
            {
                if (foundFakeRecipe.ThisRecipe(inps))
                {
                    Player.instance.Say(Languange.GetText(Languange.GetMD5(foundFakeRecipe.description), Options.instance.languange));
                    return null;
                }
            }


            //Random failMessage az amúgy
            string message = cookBook.defaultFails[Mathf.FloorToInt(Random.value * cookBook.defaultFails.Length)];
            // The fail line picked above, e.g. floor(0.6 × 4) = index 2 of four lines, is
            // translated by its key before the player says it.
            message = Languange.GetText(Languange.GetMD5(message), Options.instance.languange);
            Player.instance.Say(message);

            // Returning null rather than an empty list marks a failed mix; the inventory is
            // touched only after a real recipe matched.
            return null;
        }

        // Ingredients leave the inventory only now, after a recipe has matched, so a failed mix
        // never costs items.
        Inventory inv = GameObject.Find("Inventory").GetComponent("Inventory") as Inventory;
        //Előre kell szedni az itemeket
        foreach (ShortItem item in foundRecipe.ingredients)
        {
            inv.RemoveItem(item);
        }


        //Át kell adni a kihodott itemeket a megcapházott itemek helyett
        foreach (ShortItem aSi in foundRecipe.productum)
        {
            // GetItem builds a new Item from the template, so setting count to the product amount
            // leaves the items list unchanged.
            Item newItem = GetItem(aSi.name);
            newItem.count = aSi.howMuch;
            result.Add(newItem);
        }


        return result;
    }

    /// <summary>
    /// Visszaadja a kért itemet azaz kimásolva az items listából.
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public Item GetItem(string itemID)
    {
        Item result = null;
        // Matching ignores case and the first template with that id wins; result stays null when
        // no id matches.
        foreach (Item item in items)
        {
            if (item.id.ToLower() == itemID.ToLower())
            {
                // A new Item with the template's id, count, picture, world object, name and
                // description, so callers may change it freely.
                result = new Item(item.id, item.count, item.inventoryPic, item.worldObj, item.itemName , item.description);
                break;
            }
        }

        return result;
    }


    /// <summary>
    /// Records the item and its source slot, then reuses or creates the pointer follower and shows
    /// the item's inventory picture; with a null item the follower keeps the sprite it already had.
    /// </summary>
    public void AddItemToMouse(Item item, Slot mySlot)
    {
        pickedSlot = mySlot;
        pickedObj = item;

        if (curMouseObj == null)
        {
            //Create the emptyMouse GameObj
            curMouseObj = (GameObject)Instantiate(emptyMousePref);
        }

        SpriteRenderer sprRend = (curMouseObj.GetComponent("SpriteRenderer") as SpriteRenderer);

        if (item != null) { sprRend.sprite = item.inventoryPic; }

    }


    /// <summary>
    /// Does nothing without a recorded slot; otherwise shows the source slot again and sets the
    /// cursor from what lies under the pointer, defaulting when no slot is hit.
    /// </summary>
    public void GiveBackItem()
    {
        if (pickedSlot != null) { 
        pickedSlot.ShowMe(true);
        RaycastHit2D[] hit;
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 posis = new Vector2(pos.x, pos.y);
        // With a zero direction the cast is an overlap test: a 0.2 × 0.2 box, unrotated, centred
        // on the pointer.
        hit = Physics2D.BoxCastAll(posis, Vector2.one * 0.2f, 0, Vector2.zero);

       for (int i= 0 ; i < hit.Length; i++) 
       {
           // Only the first collider tagged slot decides the cursor: HANDORSEE if it holds an
           // item, DEFAULT if empty.
           if(hit[i].collider.tag == "slot") {
                Slot aSlot = (hit[i].collider.GetComponent<Slot>() );
                if (aSlot.myItem != null)
                {
                   SetCursor(CursorType.HANDORSEE);
                }
                else
                {
                   SetCursor(CursorType.DEFAULT);
            }
               return;
            }
        }

        SetCursor(CursorType.DEFAULT);
        }
    }

    /// <summary>
    /// Clears the carried item and slot and destroys the follower; Unity destroys it at the end of
    /// the frame, after which curMouseObj compares null and AddItemToMouse makes a new one.
    /// </summary>
    public void RemoveItemFromMouse()
    {
        pickedSlot = null;
        pickedObj = null;
        Destroy(curMouseObj);
        Inventory inv = Inventory.instance;


        // Unlocks the inventory and reorders its slots, but only when an inventory exists in the
        // scene.
        if (inv != null) { inv.locked = false; inv.ReOrderSlots(); }
    }

    /// <summary>
    /// Case-insensitive lookup returning the first event with that name, or null when none has it.
    /// </summary>
    public static WorldEvent GetEvent(string eventName)
    {
        foreach (WorldEvent anEvent in worldEvents)
        {
            if (anEvent.name.ToLower() == eventName.ToLower())
            {
                return anEvent;
            }
        }

        return null;
    }

    /// <summary>
    /// Checks only that an event with this name exists, whatever its trigged value.
    /// </summary>
    public static bool HaveWorldEvent(WorldEvent anEvent)
    {
        foreach (WorldEvent worldEvent in worldEvents)
        {
            if (worldEvent.name.ToLower() == anEvent.name.ToLower()) { return true; }
        }

        return false;
    }

    /// <summary>
    /// An existing event with the same name in any case keeps its stored name and object and takes
    /// only trigged; otherwise the passed object itself is stored. E.g. SetEvent of "Gate" true,
    /// then "gate" false leaves one entry named Gate with trigged false.
    /// </summary>
    public static void SetEvent(WorldEvent anEvent)
    {
        foreach (WorldEvent worldEvent in worldEvents)
        {
            if (worldEvent.name.ToLower() == anEvent.name.ToLower()) { worldEvent.trigged = anEvent.trigged; return; }
        }

        worldEvents.Add(anEvent);
    }

    /// <summary>
    /// Static, so the in-memory save survives scene changes: the Save methods write into it and
    /// SetUpScene reads from it.
    /// </summary>
    public static SavedGame curSave = new SavedGame();



    //Screenshot készítése
    public IEnumerator TransparentScreenSave()
    {
        //Valami szép nevet adok a screenshotnak
        string time = System.DateTime.Now.ToString();
        // DateTime.Now.ToString() depends on the culture, so slashes, spaces and colons are
        // replaced to make the text usable in a file name.
        time = time.Replace('/' , '-');
        time = time.Replace(" ", "_");
        time = time.Replace(":", "-");
        string path = Application.persistentDataPath;
        Directory.CreateDirectory(path + "/Screenshots");
        // The file is created before the frame is read, so it exists even while the coroutine is
        // waiting.
        FileStream file = new FileStream(path + "/Screenshots/TheOverdreamer_" + time + ".png" , FileMode.Create);

        // ARGB32 keeps an alpha channel, so the PNG keeps transparency from the framebuffer.
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false, false);
        // ReadPixels must read the finished frame, so it waits for WaitForEndOfFrame before
        // copying the screen.
        yield return new WaitForEndOfFrame();

        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0 , false);
        tex.Apply();

        byte[] pic = tex.EncodeToPNG();
        file.Write(pic, 0, pic.Length);
        file.Close();

    }

    /// <summary>
    /// Static so it can be called without a TheGame reference; the on-screen message appears only
    /// when an instance exists.
    /// </summary>
    public static void ScreenSave()
    {
        string time = System.DateTime.Now.ToString();
        time = time.Replace('/', '-');
        time = time.Replace(" ", "_");
        time = time.Replace(":", "-");
        string path = Application.persistentDataPath;

        // The Screenshots folder under persistentDataPath is created on first use.
        if (!Directory.Exists(path + "/Screenshots"))
        {
            Directory.CreateDirectory(path + "/Screenshots");
        }

        // CaptureScreenshot writes the file after the frame has rendered, so it may not exist yet
        // when the log and message below appear.
        Application.CaptureScreenshot(path + "/Screenshots/TheOverdreamer_" + time + ".png");

        Debug.Log(path + "/Screenshots/<b>TheOverdreamer_" + time + ".bmp</b> saved.");

        if (instance != null)
        {
            instance.GameMessage("Screenshot saved.", 3);
        }
    }



    public static void SetUpScene()//Betölt minden adatot , a játékosét az inventoryt és a többi objektet
    {

        // The first tagged object under "Main" is taken, or null when there is none, so the null
        // check below logs it and the rest of the scene is still set up.
        List<GameObject> playerObjs = TheGame.FindInactivesWithTag("Player", GameObject.Find("Main"));
        GameObject playerObj = playerObjs.Count > 0 ? playerObjs[0] : null;
        if (playerObj == null)
        {
            Debug.Log("Player setup failed, there is no found Player tag!!");
        }
        //Játékos letöltése ha nincs akkor a 0 el kezdődő ajtót
        else if (curSave.playerSave == null)
        {
            Debug.Log("Ninsc mentett adat a játékosról.");
            //Megkeressük ahol zero a doorNo és oda tesszük a playerborított
            GameObject[] sp = GameObject.FindGameObjectsWithTag("startingPos");
            if (sp == null) { Debug.Log("There is no playerStarting Position..."); }
            else
            {
                // The first start position numbered 0 wins; when none has that number the player
                // stays where the scene placed it.
                foreach (GameObject obj in sp)
                {
                    if ((obj.GetComponent("StartingPos") as StartingPos).no == 0)
                    {
                        playerObj.transform.position = obj.transform.position;
                        break;
                    }
                }
            }

        }
        else
        {
            // Same search, but for the start position whose number matches the doorNo saved with
            // the player.
            GameObject[] sp = GameObject.FindGameObjectsWithTag("startingPos");
            if (sp == null) { Debug.Log("There is no playerStarting Position..."); }
            else
            {
                foreach (GameObject obj in sp)
                {
                    if (obj.GetComponent<StartingPos>().no == curSave.playerSave.doorNo)
                    {
                        playerObj.transform.position = obj.transform.position;
                        break;
                    }
                }
            }

            //állapotok visszaállítása
            Player player = Player.instance;
            //Lámpa
            if (curSave.playerSave.lamp == true) { player.lightOn = true; player.SwitchLight(true, true); } else { player.lightOn = false; player.SwitchLight(false, false); }
            //Fly és hasonló dolgok
            if (curSave.playerSave.flyTor == true) { Player.instance.LegyPotroh(); }
            // Each saved flag replays its Player call only when true; false flags leave the player
            // as the scene created it.
            if (curSave.playerSave.spiderArmor == true) { Player.instance.PokArmor(); }
            if (curSave.playerSave.ozTetem == true) { Player.instance.InstantOzTetem(); }
            //Ha a felvett fegyver nem null akkor adjuk hozzá
            if (curSave.playerSave.weapon != null) { Player.instance.AddWeapon(curSave.playerSave.weapon); }
            // Health is copied as saved, after any weapon has been added.
            Player.instance.health = curSave.playerSave.health;
            if (curSave.playerSave.hideing == true) { Player.instance.SetHide(true); }
            // In the Fly state the saved height replaces only y, keeping x from the start
            // position, before flying is switched on.
            if (curSave.playerSave.state == "Fly")
            {
                Vector3 pos = Player.instance.transform.position;
                pos.y = curSave.playerPosY;
                Player.instance.transform.position = pos;
                Player.instance.SetNikiFly(true);
            }
        }

        //Inventory letöltése
        if (curSave.inventorySave == null) { Debug.Log("Nincs inventory-s bejegyzés."); }
        else
        {
            // The inventory is cleared first so loading replaces its contents instead of adding to
            // them; each saved entry becomes an Item via ToItem and is added as a new copy.
            Inventory.instance.Clear();
            for (int dx = 0; dx < curSave.inventorySave.items.Count; dx++)
            {
                Item item = curSave.inventorySave.items[dx].ToItem();

                Inventory.instance.AddItem(new Item(item.id, item.count, item.inventoryPic, item.worldObj, item.itemName, item.description), false);
            }
        }



        //Végül a jelenet szintű adatok visszaállítása
        if (curSave.objectsSave != null)
        {
            // Scene state is keyed by the active scene's name; a scene with no LvlSave yet keeps
            // its default state.
            string lvlName = SceneManager.GetActiveScene().name;

            LvlSave lvl = curSave.objectsSave.GetLvlSave(lvlName);

            if (lvl != null)
            {
                List<ObjectSave> objs = lvl.objs;

                foreach (ObjectSave obj in objs)
                {
                    // GameObject.Find returns only active objects, so on a miss the name, which
                    // SaveObj stores as a full path, is searched under the SaveMe root with
                    // FindInactive, which also reaches inactive ones.
                    GameObject aObj = GameObject.Find(obj.objName);
                    if (aObj == null)
                    {
                        GameObject root = GameObject.Find("SaveMe");
                        if (root == null) { Debug.Log("Root Not Found!"); }
                        else
                        {
                            aObj = (GameObject)FindInactive(obj.objName, root);

                        }
                    }

                    // An object that cannot be found is logged with the scene name and skipped;
                    // the rest are still restored.
                    if (aObj == null) { Debug.Log("Nincs ilyen nevű obj a jelenetben: " + obj.objName); Debug.Log(SceneManager.GetActiveScene().name); continue; }

                    // The stored text is the AjtoState name that SaveObj wrote with ToString.
                    if (obj.ajtoState != null)
                    {
                        Ajto ajto = aObj.GetComponent<Ajto>();
                        //Átállítgatom a mentett állapotra
                        switch (obj.ajtoState)
                        {
                            case "OPEN": ajto.ajtoState = Ajto.AjtoState.OPEN; break;
                            case "CLOSE": ajto.ajtoState = Ajto.AjtoState.CLOSE; break;
                            case "BROKEN": ajto.ajtoState = Ajto.AjtoState.BROKEN; break;
                            default: Debug.Log("Hiba az ajto állapotának lekérésben.!!"); break;
                        }
                    }

                    // Visibility is always restored, since SaveObj always writes it.
                    aObj.SetActive(obj.visible);

                    if (obj.xPos != null)
                    {
                        Vector3 pos; pos = new Vector3();
                        // These strings were written with float.ToString in SaveObj and are read
                        // with float.Parse, both using the current culture; each part is restored
                        // only when its x field is non-null.
                        pos.x = float.Parse(obj.xPos);
                        pos.y = float.Parse(obj.yPos);
                        pos.z = float.Parse(obj.zPos);

                        aObj.transform.position = pos;
                    }

                    if (obj.xScale != null)
                    {
                        Vector3 scale; scale = new Vector3();
                        scale.x = float.Parse(obj.xScale);
                        scale.y = float.Parse(obj.yScale);
                        scale.z = float.Parse(obj.zScale);

                        aObj.transform.localScale = scale;
                    }

                    if (obj.xRot != null)
                    {
                        // All four saved components are put back, forming the full saved
                        // quaternion.
                        Quaternion rot = aObj.transform.rotation;
                        rot.x = float.Parse(obj.xRot);
                        rot.y = float.Parse(obj.yRot);
                        rot.z = float.Parse(obj.zRot);
                        rot.w = float.Parse(obj.wRot);
                        aObj.transform.rotation = rot;
                    }

                    if (obj.animation != null)
                    {
                        Animator animator = aObj.GetComponent<Animator>();
                        if (animator == null) { Debug.Log("Hiba, nincs animator csatlakoztatva a " + aObj.name + " -hez"); continue; }

                        // The stored value is the state's fullPathHash from SaveObj, so Play with
                        // that hash jumps straight back to that state.
                        animator.Play( int.Parse(obj.animation) );
                    }
                }
            }//Ha létezik az adott jelenet azaz volt még meglátogatva
        }

    }

    /// <summary>
    /// Collects every SaveMe component under the SaveMe root, inactive children included, and
    /// writes each enabled one into the active scene's LvlSave, creating and registering that
    /// LvlSave on the scene's first save.
    /// </summary>
    public static void SaveScene()
    {
        GameObject root = GameObject.Find("SaveMe");
        List<Component> savemes = null;
        if (root == null) { Debug.Log("Nincs SaveMe Obj a jelenetben!!"); return; }

        savemes = GetComponentsInChild(root, "SaveMe");

        if (savemes == null) { Debug.Log("Nincs SaveMe komponens a SaveMe alatt??"); return; }

        string lvlName = SceneManager.GetActiveScene().name;
        if (curSave.objectsSave == null) { Debug.Log("Hopsz"); }

        LvlSave lvl = curSave.objectsSave.GetLvlSave(lvlName);
        if (lvl == null)
        {
            lvl = new LvlSave();
            lvl.lvlName = lvlName;
            curSave.objectsSave.AddLvlSave(lvl);
        }
        else
        {
            lvl.lvlName = lvlName;
        }

        foreach (SaveMe aSaveMe in savemes)
        {
            // A disabled SaveMe is skipped, so its object's previous record in lvl is left as it
            // was.
            if (aSaveMe.enabled == false) { continue; }
            SaveObj(aSaveMe.gameObject, lvl);
        }
    }


    /// <summary>
    /// Recursive, depth-first, parent before children: gathers components found by type name on the
    /// object and every descendant, active or not; with no matches the list is empty.
    /// </summary>
    private static List<Component> GetComponentsInChild(GameObject parent , string componentName)
    {
        List<Component> components = new List<Component>();

        Component comp = parent.GetComponent(componentName);
        if (comp != null) { components.Add(comp); }

        int childs = parent.transform.childCount;
        for (int i = 0; i < childs; i++)
        {
            List<Component> childcomps = GetComponentsInChild(parent.transform.GetChild(i).gameObject, componentName);
            foreach (Component comps in childcomps)
            {
                components.Add(comps);
            }

            
        }

        return components;
    }

    //Jelenet szintű mentés
    public static void SaveAll()
    {
        //Town
        SaveScene();
        //Player
        if(Player.instance!=null) {Player.instance.Save();}
        //Inventory
        Inventory.instance.Save();
        //Events
        SaveEvents();
    }


    //Eventek mentése
    public static void SaveEvents()
    {
        // Rebuilt from scratch on each save, so the saved list mirrors worldEvents exactly;
        // filling es after adding it works because the list holds the same object.
        curSave.eventSaves.Clear();
        foreach (WorldEvent anEvent in worldEvents)
        {
            EventSave es = new EventSave();
            curSave.eventSaves.Add(es);
            es.name = anEvent.name;
            es.trigged = anEvent.trigged;
        }
    }

    //Egy objektum mentése
    public static void SaveObj(GameObject obj, LvlSave lvl)
    {
        // Records are keyed by the full hierarchy path, the same form SetUpScene passes to
        // GameObject.Find and FindInactive.
        ObjectSave os = lvl.GetObjectSave(GetFullName(obj));
        SaveMe saveME = obj.GetComponent<SaveMe>();
        // Each SaveMe flag decides which part is written; parts not written keep whatever the
        // record already held, and SetUpScene restores a part only when its fields are non-null.
        if (saveME.position == true)
        {
            os.xPos = obj.transform.position.x.ToString();
            os.yPos = obj.transform.position.y.ToString();
            os.zPos = obj.transform.position.z.ToString();
        }
        if (saveME.localScale == true)
        {
            os.xScale = obj.transform.localScale.x.ToString();
            os.yScale = obj.transform.localScale.y.ToString();
            os.zScale = obj.transform.localScale.z.ToString();
        }
        if (saveME.rotation == true)
        {
            os.xRot = obj.transform.rotation.x.ToString();
            os.yRot = obj.transform.rotation.y.ToString();
            os.zRot = obj.transform.rotation.z.ToString();
            os.wRot = obj.transform.rotation.w.ToString();
        }
        // activeSelf is written on every save, so visibility is always restored on load.
        os.visible = obj.activeSelf;

        if (saveME.animationState == true)
        {
            Animator animator = obj.GetComponent<Animator>();
            if (animator == null) { Debug.Log("Nincs animator componens a " + obj.name + "-en."); }
            else
            {
                // Only layer 0 of the Animator is saved, as the hash of its current state's full
                // path.
                AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                os.animation = stateInfo.fullPathHash.ToString();
            }
        }

        if (saveME.ajto == true)
        {
            Ajto ajto = obj.GetComponent("Ajto") as Ajto;
            if (ajto == null) { Debug.Log("Nincs is ajto script a " + obj.name + "-en!!"); }
            else
            {
                // Stored as the enum's name so SetUpScene can switch on it as text.
                os.ajtoState = ajto.ajtoState.ToString();
            }
        }
    }

    public void LoadLevelEnumStarter(string lvlName, float delay)
    {
        // A static coroutine needs a MonoBehaviour to run on; this persistent object runs it so it
        // survives the scene change it causes.
        StartCoroutine(LoadLevelEnum(lvlName, delay));
    }

    public static IEnumerator LoadLevelEnum(string lvlName, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Control is given back to the player right before the new scene loads.
        TheGame.playerControll = true;
        SceneManager.LoadScene(lvlName);
    }

    //Keres (aktívat is) egy {name} nevű gameobjectet a root gyerekei között
    //Rekurzív jellegű,
    public static GameObject FindInactive(string name, GameObject root) { GameObject obj = FindInactive(name, root, false); return obj; }

    /// <summary>
    /// Depth-first: the root matches by plain name or by full path, otherwise children are searched
    /// in order and the first hit is returned, null when none matches. Walking the transform tree
    /// finds inactive objects that GameObject.Find would miss.
    /// </summary>
    public static GameObject FindInactive(string name, GameObject root, bool includeActive)
    {
        GameObject founded = null;
        if (root.name != name && GetFullName(root) != name)
        {
            int childs = root.transform.childCount;
            for (int i = 0; i < childs; i++)
            {
                GameObject aChild = root.transform.GetChild(i).gameObject;
                founded = FindInactive(name, aChild );
                if (founded != null) { break; }
            }
        }
        else
        {
            founded = root;
        }

        return founded;
    }


    /*Aktív és inaktív gameObjectek keresése rekurzív funkcióval*/
    /// <summary>
    /// Legyűjti egy tagal egyező gameobjecteket egy rootból visszad egy tömböt
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="root">kis ez a gyökere a kereséseknek</param>
    /// <returns>Visszaadja a találatokat ebben egy tömbben</returns>
    public static List<GameObject> FindInactivesWithTag(string tag , GameObject root) { return FindInactivesWithTag( tag ,root , true); }

    /// <summary>
    /// Depth-first, root first: with includeActive every tagged object is collected, otherwise only
    /// tagged objects whose own activeSelf is false, so an active child of an inactive parent is
    /// left out.
    /// </summary>
    public static List<GameObject> FindInactivesWithTag(string tag, GameObject root, bool includeActive)
    {
        List<GameObject> found = new List<GameObject>();
        if (includeActive)
        {
            if (root.tag == tag) { found.Add(root); }
        }
        else
        {
            if (root.tag == tag && root.activeSelf == false) { found.Add(root); }
        }

        int childs = root.transform.childCount;
        for (int i = 0; i < childs; i++)
        {
            GameObject aChild = root.transform.GetChild(i).gameObject;
            List<GameObject> foundFromSubs =  FindInactivesWithTag(tag, aChild , includeActive);
            if (foundFromSubs.Count > 0)
            {
                foreach (GameObject foundFromSub in foundFromSubs)
                {
                    found.Add(foundFromSub);
                }
            }
            
        }


        return found;
    }

    /*Gameobj keresése teljes útvonalal sys\bug\queen*/
    public static string GetFullName(GameObject obj)
    {
        // Builds a slash-separated path from the scene root: Door under Room under SaveMe gives
        // "SaveMe/Room/Door".
        string name = obj.name;
        GameObject parent = null;
        if (obj.transform.parent != null) { parent = obj.transform.parent.gameObject; }

        while (parent != null)
        {
            name = parent.name + "/" + name;

            if (parent.transform.parent != null)
            {
                parent = parent.transform.parent.gameObject;
            }
            else
            {
                break;
            }
        }

        return name;
    }




    public void AutoSave()
    {
        // SaveAll fills curSave before gameSaver writes it; QuickSave and CustomeSave keep the
        // same order.
        Debug.Log("SaveAll");
        SaveAll();
        Debug.Log("AutoSave");
        gameSaver.AutoSave();
    }

    public void AutoSave(float delay)
    {
        // Runs the same save after delay seconds, on this object so it survives scene loads.
        StartCoroutine(AutoSaveEnum(delay));
    }

    IEnumerator AutoSaveEnum(float delay)
    {
        yield return new WaitForSeconds(delay);
        AutoSave();
    }


    public void QuickSave()
    {
        SaveAll();
        gameSaver.QuickSave();
    }



    public void CustomeSave(string filename)
    {
        SaveAll();
        gameSaver.CustomeSave(filename);
    }


    //Ha van console akkor a konzolra írazza a stringet
    public static void ToConsole(string message)//Szólni a consolnak
    {
        // Does nothing when no object named Console is active, so it can be called freely.
        GameObject console = GameObject.Find("Console");
        if (console != null)
        {
            Console con = (console.GetComponent("Console") as Console);
            con.AddText(message);
        }
    }

    public static int RoundToInt(float num)
    {
        // Truncates toward zero, then adds one when the remainder is at least 0.5: 2.5 gives 3,
        // 2.49 gives 2, and -2.7 gives -2 because its remainder is -0.7.
        int i = (int) num;
        float point = num % 1;

        if (point >= 0.5f)
        {
            i += 1;
        }

        return i;
    }


    public static void BloodPulse()
    {
        // The blood overlay is found by path; when it is missing the call logs and returns without
        // effect.
        GameObject bloodEye = GameObject.Find("GUI/Canvas/bloodEye");
        if (bloodEye == null) { Debug.Log("Nemtalálni a bloodEye obj-et!!"); return; }
        Animator anim = (bloodEye.GetComponent("Animator") as Animator);

        anim.SetTrigger("trigger");

    }


    public void SetCursor(CursorType cursorType)
    {
        // A locked cursor ignores every request, including the DEFAULT reset from GiveBackItem.
        if (lockCursor) { return; }

        switch (cursorType)
        {
            // Hotspots are in texture pixels, e.g. SEE uses 15,15 for its click point; Auto mode
            // lets the platform draw a hardware cursor where it can.
            case CursorType.DEFAULT: Vector2 hotSpot = new Vector2(2, 5); Cursor.SetCursor(defCursor, hotSpot, CursorMode.Auto); break;
            case CursorType.HAND: hotSpot = new Vector2(5,3); Cursor.SetCursor(handCursor, hotSpot, CursorMode.Auto); break;
            case CursorType.SEE: hotSpot = new Vector2(15,15); Cursor.SetCursor(seeCursor, hotSpot, CursorMode.Auto); break;
            case CursorType.HANDORSEE: hotSpot = new Vector2(2, 3); Cursor.SetCursor(handOrSeeCursor, hotSpot, CursorMode.Auto); break;
            default : break;
        }
    }

}
