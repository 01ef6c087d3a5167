/*
 * Prepares global state once per level on Start: gravity, save permission, options and language
 * texts. It then sets up the player either from a pending save or from a default inventory.
 * theGameObj is instantiated as "TheGame" only when no object with that name exists, so a TheGame
 * carried over from an earlier scene is reused through SetUpScene. Afterwards the listed colliders
 * are made to ignore each other, the volume and cursor are set, and the ambient track may be
 * stopped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DefaultLvlSetuper : MonoBehaviour {
    public GameObject theGameObj;
    public List<ShortItem> defInventoryList;
    public Collider2D[] ignoreCollision;
    private GameObject[] startingPoints;
    public bool haveLamp;
    public AudioSource backgroundAudioSource;

    /// <summary>
    /// Set in Start, so other scripts can reach the current level's setup object only after this
    /// Start has run.
    /// </summary>
    public static DefaultLvlSetuper instance;

    void Start()
    {
        instance = this;

        Physics2D.gravity = new Vector2(0, -9.81f);
        TheGame.canSave = true;
        
        // Options are loaded only once. If loading still leaves instance null, a default Options
        // object is made, so the later reads of musicVolume and ambientMusic always have an
        // object.
        if(Options.instance == null) {
            Options.Load();
            if (Options.instance == null) Options.instance = new Options();
        }

        if (!Languange.loaded) Languange.Load();
        Languange.ApplyLangTexts();

        Console.Log(SceneManager.GetActiveScene().name + " - lvl Loaded.");
        startingPoints = GameObject.FindGameObjectsWithTag("startingPos");
        if (startingPoints == null)
        {
            Debug.Log("Nincsenek beállított startingPos-ok!!");
        }


        //Player setupolása
        if (GameObject.Find("TheGame"))
        {
            // A TheGame object that already exists means this scene was reached from another
            // level, so only the scene is set up; no inventory or saved position is applied.
            TheGame.SetUpScene();
        }
        else
        {
            Instantiate(theGameObj).name = "TheGame";
            // TheGame.loading marks that a save was chosen before this scene loaded. The save
            // becomes current, the scene is set up, and the player is moved to the stored
            // coordinates.
            if (TheGame.loading)
            {
                TheGame.curSave = GameLoader.loadingSave;
                TheGame.SetUpScene();
                // All three components are overwritten just below, so the Vector3.one start value
                // is never used.
                Vector3 pos = Vector3.one;
                pos.x = GameLoader.loadingSave.playerPosX;
                pos.y = GameLoader.loadingSave.playerPosY;
                pos.z = GameLoader.loadingSave.playerPosZ;
                Player.instance.transform.position = pos;
                
                // Clearing loading, setting timeScale back to 1 and giving back player control
                // resume normal play after the load.
                TheGame.loading = false;
                Time.timeScale = 1;
                TheGame.playerControll = true;
            } else
            {
                // On a fresh start each ShortItem names an item. Its count is set from howMuch
                // before the item is added to the inventory.
                foreach (ShortItem sI in defInventoryList)
                {
                    Item it = TheGame.instance.GetItem(sI.name);
                    // The missing item is logged and skipped, so the rest of the list is still added.
                    if (it == null) { Debug.Log("<color=red>There is no item found: " + sI.name + "</color>"); continue; }
                    it.count = sI.howMuch;
                    Inventory.instance.AddItem(it);
                }
                
                // The lamp is switched on only when the level asks for it and a player instance
                // exists.
                if(haveLamp && Player.instance != null)
                {
                    Player.instance.SwitchLight(true);
                }
            }
            
        }

        //Colliderek hozzáadása az ignoré listába
        for (int i = 0; i < ignoreCollision.Length-1; i++)
        {
            // Each i from 0 to Length-2 is paired with each j from 1 to Length-1 where i != j.
            // With three colliders this gives (0,1), (0,2) and (1,2).
            for (int j = 1; j < ignoreCollision.Length; j++)
            {
                if (i != j)
                {
                    Physics2D.IgnoreCollision(ignoreCollision[i], ignoreCollision[j]);
                }
            }
        }

        // musicVolume is scaled by 0.1, so a setting of 10 gives the full listener volume of 1.0.
        AudioListener.volume = Options.instance.musicVolume * 0.1f;

        TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);
        TheGame.instance.CheckMouse();

        //If deactivated ambient music it's stop music
        if (!Options.instance.ambientMusic) backgroundAudioSource.Stop();
    }
}
