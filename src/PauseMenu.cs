/*
 * Runs the in-game pause menu as a singleton. Pause switches time scale, player control and the
 * menu canvas, while the button handlers move between the main panel menu1, the save-name panel
 * menu2 and the load canvas. The save name lives in fileName and is edited either by typed keys
 * through HandleInputText or by a touch keyboard polled in Update, while a coroutine blinks the
 * cursor appended to the shown name. Saving goes through a GameSaver on the same object, the load
 * button is enabled only when GameLoader reports a save, and both exit paths call
 * TheGame.instance.QuickSave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class PauseMenu : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake so other scripts can reach it from their Start onward; a later instance
    /// replaces it.
    /// </summary>
    public static PauseMenu instance;

    public GameObject pauseMenuCanvas;

    public MenuButton folytatasButton;
    public MenuButton loadButton;
    public MenuButton saveButton;
    public MenuButton exitToMenuButton;
    public MenuButton exitToDesktopButton;

    public MenuButton gameSaveButton;
    public MenuButton megseButton;

    public GameObject menu1;
    public GameObject menu2;

    public Text inputText;
    public Text saveDateText;

    public GameObject loadGameCanvas;
    public LoadGameLvl loadGameLvl;

    public RawImage background;

    string fileName;
    Coroutine cursorRoutine;

    public Text messageText;

    /// <summary>
    /// Non-null only while a keyboard opened by SaveNameTextTapped is pending; Update copies its
    /// text once it is done and then clears the field.
    /// </summary>
    public TouchScreenKeyboard keyboard;

    /// <summary>
    /// Whitelist for typed input: lower-case letters including accented vowels, digits, space and a
    /// few separators, each compared against the whole input string.
    /// </summary>
    string[] validCharacters = new string[]{"a", "b", "c", "d", "e", "é", "f", "g", "h", "i", "í", "j", "k",
        "l", "m", "n", "o", "ó", "ö", "ő", "p", "q", "r", "s", "t", "u", "ú", "ü", "ű", "v", "w", "x", "y", "z", " ",
        "-", "." , "_", "," , "0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};

    /// <summary>
    /// Toggled between "|" and empty by CursorVillog and appended to the shown name by
    /// HandleInputText.
    /// </summary>
    string cursor = "|";

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        // The canvas always starts hidden; Pause is what shows it.
        if (pauseMenuCanvas.activeSelf)
            pauseMenuCanvas.SetActive(false);
        pauseMenuCanvas.GetComponent<Canvas>().worldCamera = Camera.main;
        loadButton.GetComponent<MenuButton>().Start();
        saveButton.GetComponent<MenuButton>().Start();
    }
	
	// Update is called once per frame
	void Update () {
        if (HInput.KeyUp("Pause") || Input.GetKeyUp(KeyCode.Escape)) {
            // Control is off while paused, so the open menu lets the key resume.
            if(TheGame.playerControll || pauseMenuCanvas.activeSelf)
                Pause();
        }
        // Keys typed on a keyboard edit the name while the save panel is shown.
        if (menu2.activeInHierarchy)
            HandleInputText();
        if (menu2.gameObject.activeSelf && keyboard != null)
        {
            // The finished text replaces the name without a cursor, and nulling the keyboard stops
            // this polling.
            if (keyboard.done)
            {
                fileName = keyboard.text;
                inputText.text = fileName;
                keyboard = null;
            }
        }
	}

    /// <summary>
    /// Returns true only when the whole string equals one whitelist entry, so multi-character
    /// strings are rejected.
    /// </summary>
    bool StringIsLegal(string letter)
    {
        for (int i = 0; i < validCharacters.Length; i++)
        {
            if (letter == validCharacters[i])
            {
                return true;
            }
        }
        return false;
    }

    public void SaveNameTextTapped()
    {
        // Opens with the current name; the four false flags turn off autocorrection, multiline,
        // secure and alert modes.
        keyboard = TouchScreenKeyboard.Open(fileName, TouchScreenKeyboardType.ASCIICapable, false, false, false, false);
    }

    /// <summary>
    /// Uses unscaled time because Pause sets timeScale to 0; a one-second countdown flips the
    /// cursor, and the loop ends once the input text object is inactive.
    /// </summary>
    IEnumerator CursorVillog() {
        float roundTime = 1f;
        while (inputText.gameObject.activeSelf) {
            if (roundTime <= 0 ) {
                if (cursor == string.Empty) {
                    cursor = "|";
                } else {
                    cursor = string.Empty;
                }
                roundTime = 1f;
            }
            roundTime -= Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    void HandleInputText()
    {
        // One branch runs per frame, in this order: Backspace removes the last character, Return
        // saves a non-empty name, otherwise a key is appended when inputString exactly matches a
        // whitelist entry. If two keys land in one frame, inputString has two characters, matches
        // nothing, and neither is added.
        if (Input.GetKeyUp(KeyCode.Backspace) && fileName.Length > 0)
        {
            fileName = fileName.Substring(0, fileName.Length - 1);
        }
        else if (Input.GetKeyUp(KeyCode.Return))
        {
            if(fileName.Length > 0)
                SaveGameButton();
        }
        else
        {
            if (Input.anyKeyDown)
            {
                for (int i = 0; i < validCharacters.Length; i++)
                {
                    if (Input.inputString == validCharacters[i])
                    {
                        fileName += Input.inputString;
                        break;
                    }
                }
            }
        }
        // Rewritten every frame while the panel is active, so the blinking cursor shows within a
        // frame of each toggle.
        inputText.text = fileName+cursor;
    }

    public void Pause()
    {
        // A timeScale of 0 marks the paused state; resuming is refused while the save-name panel
        // is open, so that panel has to be saved or cancelled first.
        if (Time.timeScale == 0)
        {
            if (!menu2.activeSelf)
            {
                Time.timeScale = 1;
                pauseMenuCanvas.SetActive(false);
                TheGame.playerControll = true;
            }
        }
        else if (TheGame.playerControll)
        {
            // Opening always resets to the main panel with the load canvas hidden, and refreshes
            // the save list before the canvas is shown.
            menu2.SetActive(false);
            menu1.SetActive(true);

            loadGameCanvas.SetActive(false);

            loadGameLvl.UpdateList();

            pauseMenuCanvas.SetActive(true);
            menu1.SetActive(true);
            menu2.SetActive(false);

            CheckLoadButton();

            // Default name offered each time the menu opens.
            fileName = "save";

            TheGame.playerControll = false;
            Time.timeScale = 0;

            // Sending OnMouseExit to every child lets children that handle it, as MenuImageButton
            // does, drop hover colors left from the last time the panels were shown.
            for (int i = 0; i < menu1.transform.childCount; i++)
            {
                menu1.transform.GetChild(i).SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            }
            for (int i = 0; i < menu2.transform.childCount; i++)
            {
                menu2.transform.GetChild(i).SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            }
            // The save button reflects TheGame.canSave at the moment of pausing and is not
            // rechecked while the menu stays open.
            if (TheGame.canSave)
            {
                saveButton.Enable(true);
                   
                Debug.Log("save enable");
            }
            else
            {
                saveButton.Enable(false);
                   
                Debug.Log("Save Disable");
            }
        }
    }

    void CheckLoadButton()
    {
        // A new GameLoader is built for each check, and the load button is enabled only when it
        // reports an existing save.
        GameLoader gl = new GameLoader();
        if (gl.HaveSave())
        {
            loadButton.Enable(true);
            
        }
        else
        {
            loadButton.Enable(false);

        }
    }

    public void SaveButton()
    {
        menu1.SetActive(false);
        menu2.SetActive(true);
        // Colons in the current local time become slashes for display, so 14:05:09 shows as
        // 14/05/09.
        string date = DateTime.Now.ToString();
        date = date.Replace(':', '/');
        saveDateText.text = date;
        // Stopping the previous blink coroutine keeps a single coroutine toggling the cursor.
        if (cursorRoutine != null)
        {
            StopCoroutine(cursorRoutine);
        }
        cursorRoutine = StartCoroutine(CursorVillog());
        for (int i = 0; i < menu1.transform.childCount; i++)
        {
            menu1.transform.GetChild(i).SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
        }
        for (int i = 0; i < menu2.transform.childCount; i++)
        {
            menu2.transform.GetChild(i).SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
        }
        fileName = "save";
        inputText.text = fileName;
        
    }

    public void SaveGameButton()
    {
        // A name needs at least two characters; otherwise nothing is saved and the panel stays
        // open, though the name is still reset to "save".
        if (fileName.Length > 1)
        {
            
            gameObject.GetComponent<GameSaver>().CustomeSave(fileName);
            menu2.SetActive(false);
            menu1.SetActive(true);

            for (int i = 0; i < menu1.transform.childCount; i++)
            {
                menu1.transform.GetChild(i).SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            }
            for (int i = 0; i < menu2.transform.childCount; i++)
            {
                menu2.transform.GetChild(i).SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            }
            
            // Checked again because the save just written may be the first one.
            CheckLoadButton();
        }
        fileName = "save";
        inputText.text = fileName;
    }

    public void MegseButton()
    {
        fileName = "save";
        inputText.text = fileName;
        
        menu2.SetActive(false);
        menu1.SetActive(true);
        for (int i = 0; i < menu1.transform.childCount; i++)
        {
            menu1.transform.GetChild(i).SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
        }
        for (int i = 0; i < menu2.transform.childCount; i++)
        {
            menu2.transform.GetChild(i).SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
        }

        CheckLoadButton();
    }

    public void LoadCancelledButton()
    {
        menu1.SetActive(true);
        loadGameCanvas.SetActive(false);
    }

    /// <summary>
    /// Hides both panels; LoadCancelledButton brings back only menu1.
    /// </summary>
    public void LoadButton()
    {
        menu1.SetActive(false);
        menu2.SetActive(false);
        loadGameLvl.UpdateList();
        loadGameCanvas.SetActive(true);
        messageText.enabled = false;
       
    }

    public void MenuExit() {
        // With the save panel closed this unpauses, so timeScale is back at 1 before the new scene
        // loads.
        Pause();
        GameObject g = GameObject.Find("TheGame");
        if( g != null)
            Destroy(g);
        TheGame.instance.QuickSave();
        SceneManager.LoadScene("mainMenu_a");
    }

    public void AppExit() {
        // Application.Quit has no effect in the editor, but the quick save still runs there.
        TheGame.instance.QuickSave();
        Application.Quit();
    }

}
