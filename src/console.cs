/*
 * An in-game developer console. While its canvas is active, each key pressed is mapped to a
 * character and added to a command line. Return passes that line to Respond, which splits it into
 * words and dispatches on the first word to helpers that act on the scene, the save data and the
 * options. Output is appended through AddText to the shared respondText list, and Reset or
 * Reset(int) then renders a 20-line window of it into respondField. Holding Insert and End opens
 * the console, and "console" or "off" close it; both toggle TheGame.playerControll. Other scripts
 * can append lines through the static Log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Console : MonoBehaviour
{
	/// <summary>
	/// Static, so one history is shared by every Console and outlives scene loads. AddText caps it
	/// at 200 entries by dropping the oldest.
	/// </summary>
	public static List<string> respondText = new List<string>();
	/// <summary>
	/// Scroll offset relative to the newest line. Up lowers it, Down raises it, and every Reset()
	/// without an argument sets it back to 0, so typing returns the view to the bottom.
	/// </summary>
	private int linePos = 0;
	/// <summary>
	/// Seconds Backspace has been held. Once this passes backspaceStartTime (0.5 s), one character
	/// is removed each time backspacePartTimer passes backspacePartTime (0.025 s).
	/// </summary>
	private float backspaceDown;
	private float backspacePartTimer;
	private string inputText = string.Empty;
	private float backspaceStartTime = 0.5f;
	private float backspacePartTime = 0.025f;
	public Text inputField;
	public Text respondField;
	public GameObject canvas;
	public GameObject harsPrefab;
	public static Console instance;
	public FPS fpsObj;

	private void Awake(){
		// Set on each Awake, so the console that woke most recently is the one held here.
		instance = this;
	}

	private void Start ()
	{
		if(canvas == null){
			canvas = gameObject.transform.Find("ConsoleCanvas").gameObject;

			if(canvas == null){
				Debug.Log("Canvas not setuped...");
			}
		}

		// The canvas renders through the main camera, so that camera must exist when Start runs.
		var canvasreal = canvas.GetComponent("Canvas") as Canvas;
		canvasreal.worldCamera = Camera.main;
		if(inputField == null)
		{
			GameObject inputTextObj = gameObject.transform.Find("inputText").gameObject;
			if(inputTextObj == null)
				Debug.Log("inputText obj not found!!");
			else
				inputField = inputTextObj.GetComponent("Text") as Text;
		}

		if(respondField == null)
		{
			GameObject respondTextObj = gameObject.transform.Find("respondText").gameObject;
			if(respondTextObj == null)
				Debug.Log("respondText obj not found!!");
			else
				respondField = respondTextObj.GetComponent("Text") as Text;
		}

		// Both text fields start empty; nothing is shown until the first Reset.
		inputField.text = string.Empty;
		respondField.text = string.Empty;
	}

	/// <summary>
	/// Writes each history entry as one line, color tags included, to console.log in the persistent
	/// data folder. Every "Assets" substring is removed from the path first, and an existing file
	/// is overwritten.
	/// </summary>
	public static void Save(){
		var fileName = "console.log";
		var pathFull = Application.persistentDataPath;
		var path = pathFull.Replace("Assets", string.Empty);
		string[] numArr = respondText.ToArray();
		File.WriteAllLines(Path.Combine(path, fileName), numArr);
	}

	private void Update ()
	{
		// The arrow keys are read even while the canvas is hidden. They only move the 20-line
		// window through Reset(int).
		if(Input.GetKeyDown(KeyCode.UpArrow)){
			linePos -= 1;
			Reset(linePos);
		}
		else if(Input.GetKeyDown(KeyCode.DownArrow)){
			linePos += 1;
			Reset(linePos);
		}

		// Hold-to-repeat. The first deletion comes from the key-down branch below, which also
		// zeroes backspaceDown. At 60 fps (about 0.0167 s per frame), partTimer passes 0.025 every
		// second frame, so roughly 30 characters are removed per second.
		if(Input.GetKey(KeyCode.Backspace) && inputText.Length > 0){
			backspaceDown += Time.deltaTime;
			if(backspaceDown > backspaceStartTime){
				backspacePartTimer += Time.deltaTime;
				if(backspacePartTimer > backspacePartTime){
					backspacePartTimer = 0;
					inputText = inputText.Substring(0, inputText.Length - 1);
					Reset();
				}
			}
		}

		// Releasing the key clears both timers, so the next hold waits the full 0.5 s again.
		if(Input.GetKeyUp(KeyCode.Backspace)){
			backspaceDown = 0;
			backspacePartTimer = 0;
		}

		if(canvas.activeSelf){
			if(Input.anyKeyDown && canvas.activeSelf){
				// On a frame with any key-down, every KeyCode value is tested, so a single key can
				// reach several of the checks below.
				foreach(KeyCode code in Enum.GetValues(typeof(KeyCode))){
					if(Input.GetKeyDown(code)){
						// Only Right Shift with Minus adds "_". Minus on its own adds nothing, and
						// Left Shift has no effect.
						if(code.ToString() == "Minus" && Input.GetKey(KeyCode.RightShift)){
							inputText += "_";
							Reset();
						}

						// Respond runs before Reset so that command output added through AddText
						// is shown. The line is cleared once it has run.
						if(code.ToString() == "Return" && inputText != string.Empty){

							Respond(inputText);
							inputText = string.Empty;
							Reset();
						}

						if(code.ToString() == "Space"){
							inputText += " ";
							Reset();
						}

						if(code.ToString() == "Backspace" && inputText.Length > 0){
							inputText = inputText.Substring(0, inputText.Length - 1);
							Reset();
							backspaceDown = 0;
						}

						// The digit keys, "Alpha5" or "Keypad5", give their digit. Other KeyCodes
						// whose name ends in a digit, such as "Mouse0" or "F1", give nothing.
						var lowerCplxtCode = code.ToString().ToLower();
						var lastChar = lowerCplxtCode.Substring(lowerCplxtCode.Length - 1, 1);

						if((lowerCplxtCode.StartsWith("alpha") || lowerCplxtCode.StartsWith("keypad")) && (lastChar == "0" || lastChar == "1" || lastChar == "2" || lastChar == "3" || lastChar == "4" || lastChar == "5" || lastChar == "6" || lastChar == "7" || lastChar == "8" || lastChar == "9")){
							inputText += lastChar;
							Reset();
						}

						// The letter KeyCodes have one-character names, so the typed text is
						// always lowercase and matches the lowercase command names in Respond.
						if(lowerCplxtCode == "a" || lowerCplxtCode == "b" || lowerCplxtCode == "c" || lowerCplxtCode == "d" || lowerCplxtCode == "e" || lowerCplxtCode == "f" || lowerCplxtCode == "g" || lowerCplxtCode == "h" || lowerCplxtCode == "i" || lowerCplxtCode == "j" || lowerCplxtCode == "k" || lowerCplxtCode == "l" || lowerCplxtCode == "m" || lowerCplxtCode == "n" || lowerCplxtCode == "o" || lowerCplxtCode == "p" || lowerCplxtCode == "q" || lowerCplxtCode == "r" || lowerCplxtCode == "s" || lowerCplxtCode == "t" || lowerCplxtCode == "u" || lowerCplxtCode == "v" || lowerCplxtCode == "w" || lowerCplxtCode == "x" || lowerCplxtCode == "y" || lowerCplxtCode == "z"){
							inputText += lowerCplxtCode;
							Reset();
						}
					}
				}
			}
		}
		else if(!canvas.activeSelf && Input.GetKey(KeyCode.Insert) && Input.GetKey(KeyCode.End)){
			SetActive(true);
		}
	}
	
	private void SetActive(bool on){
		if(on){
			canvas.SetActive(true);
			// The greeting goes through the say command, so it appears in orange without the grey
			// echo of the input line.
			Respond("say Consol_bekapcsolva.");
			AddText("Write <color=orange>listcommands</color> for the list of possible commands.", false);
			AddText("Use the <color=orange>upArrow</color> and the <color=orange>downArrow</color> to scroll the text.", false);
			// AddText only updates the list; Reset is what draws it and clears linePos.
			Reset();
			// Player input is switched off while the console is open and switched back on when it
			// closes.
			TheGame.playerControll = false;
		}
		else{
			TheGame.playerControll = true;
			canvas.SetActive(false);
		}
	}

	/// <summary>
	/// Splits the line on spaces into at most 5 words. Runs of spaces and leading spaces do not
	/// create empty words, and absent words stay null. For example "add  key 3" gives
	/// ["add","key","3",null,null]. Words after the fifth are dropped.
	/// </summary>
	private void Respond(string text)
	{
		if(text.Length == 0) return;
		var orders = new string[5];
		char[] errorsTemp = text.ToCharArray();
		int wordsIdx = 0;
		for(int i = 0; i < errorsTemp.Length; ++i){
			var c = errorsTemp[i];
			if(c == ' '){
				if(i != 0 && i + 1 < errorsTemp.Length && errorsTemp[i + 1] != ' '){
					wordsIdx += 1; 
				}
				continue;
			}

			if(wordsIdx >= orders.Length) break;
			orders[wordsIdx] += c;
		}

		// A line made only of spaces leaves every word null, so it does nothing.
		if(orders[0] == null){
			return;
		}

		// Commands must match exactly. Arguments the user left out reach the handlers as null, and
		// an unknown command prints the whole typed line.
		switch(orders[0]){
			case "listcommands":
				ListCommands();
				break;

			case "transparentscreensave":
				// The GUI is hidden before the save coroutine starts. StartCoroutine runs the
				// coroutine up to its first yield before returning, and the GUI is switched back
				// on at that point.
				var args = new string[2] {"toggle", "off"};
				ToggleGUI(args);
				StartCoroutine(TheGame.instance.TransparentScreenSave());

				args[1] = "on";
				ToggleGUI(args);
				AddText("Screen Saved...");
				break;

			case "getcurlang":
				GetCurLang();
				break;

			case "listlevels":
				ListLevels();
				break;

			case "listlanguanges":
				ListLanguanges();
				break;

			case "showtime":
				ShowTime();
				break;

			case "changelanguange":
				ChangeLanguange(orders[1]);
				break;

			case "readlevels":
				ReadLevels();
				break;

			case "getresolution":
				GetResolution();
				break;

			case "setresolution":
				SetResolution(orders);
				break;

			case "freecam":
				FreeCam(orders);
				break;

			case "togglefps":
				ToggleFPS();
				break;

			case "addhars":
				AddHars();
				AddText("Hars added", true);
				break;

			case "removehars":
				RemoveHars();
				AddText("Hars deleted", true);
				break;

			case "saveconsole":
				AddText("<color=green>Console saved.</color>", true);
				Save();
				break;

			case "flypotroh":
				Player.instance.LegyPotroh();
				AddText("<color=green>Toggle Legy Potroh.</color>", true);
				break;

			case "spiderarmor":
				Player.instance.PokArmor();
				AddText("<color=green>Toggle Spider Armor.</color>", true);
				break;

			case "listpoints":
				ListPoints();
				break;

			case "listitems":
				ListItems();
				break;
			
			case "goto":
				GoTo(orders);
				break;

			case "specialsave":
				SpecialSave(orders);
				break;

			case "listspecialsaves":
				ListSpecialSaves();
				break;

			case "listinventoryitems":
				ListInventoryItems();
				break;

			case "kill":
				Kill(orders[1]);
				break;

			case "editorlight":
				EditorLight(orders);
				break;

			case "console":
				// "console" and "off" do the same thing: hand control back to the player and hide
				// the canvas.
				TheGame.playerControll = true;
				canvas.SetActive(false);
				break;

			case "off":
				TheGame.playerControll = true;
				canvas.SetActive(false);
				break;

			case "exit":
				Application.Quit();
				break;

			case "say":
				Say(orders);
				break;

			case "turnmusic":
				// The ambient music option is flipped, and the background AudioSource is enabled
				// or disabled to match it.
				Options.instance.ambientMusic = !Options.instance.ambientMusic;
				DefaultLvlSetuper.instance.backgroundAudioSource.enabled = Options.instance.ambientMusic;
				if(Options.instance.ambientMusic){
					AddText("Ambient music changed to<color=green> ON </color>", false);
				}
				else{
					AddText("Ambient music changed to<color=red> OFF </color>", false);
				}
			break;

			case "add":
				Add(orders);
				break;

			case "remove":
				Remove(orders);
				break;

			case "gui":
				ToggleGUI(orders);
				break;

			case "savegame":
				SaveGame();
				break;

			case "savexml":
				TheGame.curSave.SaveToXml();
				AddText("<color=green>Save data saved to an xml.</color>");
				break;

			case "playercontroll":
				PlayerControll();
				break;

			case "reload":
				Reload(orders);
				break;

			case "oztetem":
				Player.instance.OzTetem();
				AddText("<color=green>Oztetem.</color>");
				break;

			default:
				AddText("<color=red>Ismeretlen Parancs:</color>" + text);
				break;
		}
	}

	private void ShowTime(){
		if(TimeSinceStart.show){
			TimeSinceStart.instance.Disable();
			AddText("<color=green>Time turned OFF</color>");
		}
		else{
			TimeSinceStart.instance.Enable();
			AddText("<color=green>Time turned ON</color>");
		}
	}

	private void GetResolution(){
		AddText("Resolution: " + Screen.width + " x " + Screen.height);
	}

	private void Reload(string[] texts){
		var doorNo = 0;
		// The door number is optional and defaults to 0; int.Parse throws if the argument is not a
		// number.
		if(texts[1] != null){
			doorNo = int.Parse(texts[1]);
		}

		// Player.instance.Save() runs first so that a player save exists before its door number is
		// set. The active scene is then reloaded by name.
		if(TheGame.curSave.playerSave == null) Player.instance.Save();
		TheGame.curSave.playerSave.doorNo = doorNo;
		AddText("<color=green>LVL RELOAD</color>");
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	private void ListSpecialSaves(){
		AddText("<color=white>SpecialSaves id / value. SavesFound: " + TheGame.curSave.specialSaves.Count + "</color>");
		foreach(var specialSave in TheGame.curSave.specialSaves){
			AddText("<color=white>" + specialSave.id + " / " + specialSave.value + "</color>");
		}

		AddText("<color=white>END</color>");
	}

	private void SpecialSave(string[] texts){
		// Both an id and a value are required; otherwise only a usage line is printed.
		if(texts[1] != null && texts[2] != null){
			TheGame.curSave.AddSpecialSave(texts[1], texts[2]);
			AddText("<color=green>SpecialSave added, id: " + texts[1] + " value:" + texts[2] + "</color>");
		}
		else{
			AddText("<color=red>SpecialSave FAIL, specailsave <id> <value></color>");
		}
	}

	private void SetResolution(string[] texts){
		if(texts[1] != null && texts[2] != null){
			int xParse;
			int yParse;

			if(int.TryParse(texts[1], out xParse) && int.TryParse(texts[2], out yParse)){
				// The resolution is always requested in fullscreen.
				Screen.SetResolution(xParse, yParse, true);
				AddText("<color=green>setresolution width height succes.</color>");
			}
			else{
				AddText("<color=red>setresolution width height not succes.</color>");
			}
			
		}
		else{
			AddText("<color=red>setresolution width height not succes.</color>");
		}

		// Runs on success and on failure, so the camera is re-fitted to the aspect ratio every
		// time.
		CamControll.instance.ResizeToAspect();
	}

	private void Kill(string time){
		float timeFl;
		if(time == null){
			timeFl = 1.0f;
		}
		else{
			// With no argument the delay is 1 second. float.Parse uses the current culture's
			// number format, so "2.5" and "2,5" parse differently from one machine to another.
			timeFl = float.Parse(time);
		}

		AddText("<color=red>Player killing...</color>");
		StartCoroutine(GameOver(timeFl));
	}

	IEnumerator GameOver(float time){
		yield return new WaitForSeconds(time);
		SceneManager.LoadScene("gameOver");
	}

	/// <summary>
	/// Flips the FPS object's active state and keeps the static FPS.on flag equal to it.
	/// </summary>
	private void ToggleFPS(){
		if(fpsObj != null){
			if(fpsObj.gameObject.activeSelf){
				fpsObj.gameObject.SetActive(false);
				AddText("<color=green>FPS toggled off.</color>");

				FPS.on = false;
			}
			else{
				fpsObj.gameObject.SetActive(true);
				AddText("<color=green>FPS toggled on.</color>");
				FPS.on = true;
			}
		}
		else{
			AddText("<color=red>Error. FPS obj, not found.</color>");
		}
	}

	private void PlayerControll(){
		if(TheGame.playerControll){
			TheGame.playerControll = false;
		}
		else{
			TheGame.playerControll = true;
		}

		AddText("PlayerControll: " + TheGame.playerControll, true);
	}

	private void ListCommands(){
		// The first usage line is added with the echo, so the typed command appears above the
		// list.
		AddText("----------------------------------------------", false);
		AddText("listcommands - writes out the command list.");
		AddText("listlevels", false);
		AddText("transparentscreensave", false);
		AddText("readlevels", false);
		AddText("freecam <on/off>", false);
		AddText("listpoints", false);
		AddText("listitems", false);
		AddText("goto <lvlName>/<point>", false);
		AddText("listinventoryitems", false);
		AddText("editorlight <on/off>", false);
		AddText("console", false);
		AddText("off (console)", false);
		AddText("exit (application)", false);
		AddText("say <text to console>", false);
		AddText("add <inventory item id>", false);
		AddText("remove <inventory item id>", false);
		AddText("gui <on/off>", false);
		AddText("allmap <on/off>", false);
		AddText("map <on/off>", false);
		AddText("savegame", false);
		AddText("flypotroh - turn on / off flyPotroh on Player", false);
		AddText("spiderarmor - turn on/off spiderArmor on Player", false);
		AddText("togglefps", false);
		AddText("saveconsole - saves the console to console.log", false);
		AddText("savexml - saves TheGame.xmlDoc to a file.", false);
		AddText("getresolution - writes out the current resolution of the screen.", false);
		AddText("setresolution widht height", false);
		AddText("playerlog", false);
		AddText("addhars", false);
		AddText("removehars", false);
		AddText("changelanguange <languange>", false);
		AddText("listlanguanges", false);
		AddText("getcurlang", false);
		AddText("kill <time>", false);
		AddText("showtime - on / off showing time since startup.", false);
		AddText("turnmusic - on / off turn the background music.", false);
		AddText("specialsave <id> <value>", false);
		AddText("listspecialsaves", false);
		AddText("reload <doorNum(optional, default = 0)> - reloads the lvl", false);
		AddText("oztetem", false);
	}

	private void GetCurLang(){
		AddText("The current languange is: <color=green>"+ Options.instance.languange +"</color>", true);
	}

	private void ListLanguanges(){
		AddText("Avaible Languanges:", true);
		var langs = Languange.GetLanguanges();
		foreach(var lang in langs){
			AddText(lang, false);
		}
	}

	private void ChangeLanguange(string lang){
		if(lang == null){
			AddText("To what languange?", true);
			return;
		}

		// Matching ignores case, but the stored name keeps the spelling from
		// Languange.GetLanguanges, and ApplyLangTexts is called so the new language takes effect.
		var langs = Languange.GetLanguanges();
		foreach(var langi in langs){
			if(langi.ToLower() == lang.ToLower()){
				Options.instance.languange = langi;
				Languange.ApplyLangTexts();
				AddText("<color=green>Languange set to: </color>" + langi, true);
				return;
			}
		}

		AddText("<color=red>Languange not found!</color>", true);
	}

	private void AddHars(){
		// The copy is placed at the player's position with the prefab's rotation. It is renamed
		// "hars" so that RemoveHars can find it by name.
		var hars = Instantiate(harsPrefab, Player.instance.transform.position, harsPrefab.transform.rotation);
		hars.name = "hars";
	}

	private void RemoveHars(){
		// GameObject.Find returns one active object, so each call removes at most one copy.
		GameObject hars = GameObject.Find("hars");
		if(hars != null){
			Destroy(hars);
		}
	}

	private void ListLevels(){
		// ListLevels reads the saved scene list, while ReadLevels rebuilds it with Generate and
		// writes it back with Save.
		SceneNames.Load();

		foreach(var name in SceneNames.sceneNames){
			AddText(name, false);
		}
	}

	private void ReadLevels(){
		SceneNames.Generate();
		SceneNames.Save();

		AddText("levels readed", true);
	}

	private void ToggleGUI(string[] words){
		if(words[1] == "off"){
			GameObject main = GameObject.Find("Main");
			if(main == null){
				AddText("<color=red>Main obj</color> not found!!");
				return;
			}

			// The GUI is looked up under Main with TheGame.FindInactive, because GameObject.Find
			// skips inactive objects and the GUI may already be hidden.
			GameObject gui = TheGame.FindInactive("GUI", main, true);
			if(gui == null){
				AddText("<color=red>GUI</color> not found!");
			}
			else{
				gui.SetActive(false);
				AddText("GUI <color=red>off</color>");
			}
		}
		else if(words[1] == "on"){
			GameObject main = GameObject.Find("Main");
			if(main == null){
				AddText("<color=red>Main obj</color> not found!!");
				return;
			}

			GameObject gui = TheGame.FindInactive("GUI", main, true);
			if(gui == null){
				AddText("<color=red>GUI</color> not found!");
			}
			else{
				gui.SetActive(true);
				AddText("GUI <color=green>ON</color>");
			}
		}
		else{
			AddText("gui on/off?");
		}
	}

	private void FreeCam(string[] words){
		// Any argument other than "on" or "off", including a missing one, only prints the usage
		// hint.
		if(words[1] == "on"){
			var camControll = Camera.main.GetComponent("CamControll") as CamControll;
			camControll.freeCamMode = true;
			AddText("FreeCamMode: <color=green>ON</color>");
		}
		else if(words[1] == "off"){
			var camControll = Camera.main.GetComponent("CamControll") as CamControll;
			camControll.freeCamMode = false;
			AddText("FreeCamMode: <color=red>OFF</color>");
		}
		else{
			AddText("freecam on/off?");
		}
	}

	private void ListPoints(){
		// The points are objects tagged "startingPos", and each must carry a StartingPos component
		// whose number is printed.
		GameObject[] points = GameObject.FindGameObjectsWithTag("startingPos");
		if(points.Length <= 0){
			AddText("There is <color=red>no</color> points in this scene!");
			return;
		}

		AddText("Points:");
		foreach(var point in points){
			var startingPos = point.GetComponent("StartingPos") as StartingPos;
			AddText(startingPos.no + ", at: <color=green>" + point.gameObject.transform.position.ToString() + "</color> with name: <color=green>" + point.name + "</color>", false);
		}
	}

	private void GoTo(string[] words){
		if(words[1] == null){
			AddText("goto <level name>/<point number>");
			return;
		}

		int parseInt;
		// A numeric argument teleports the Player-tagged object to the first startingPos whose
		// number matches. Any other argument is treated as a scene name.
		if(int.TryParse(words[1], out parseInt)){
			//startingpointra ugrunk
			GameObject[] points = GameObject.FindGameObjectsWithTag("startingPos");
			if(points.Length <= 0){
				AddText("There is no numbered positions int the scene.");
			}
			else{
				foreach(var point in points){
					var startingPos = point.GetComponent("StartingPos") as StartingPos;
					if(startingPos.no == parseInt){
						GameObject player = GameObject.FindWithTag("Player");
						player.transform.position = point.transform.position;
						AddText("Player send to <color=green>" + parseInt + "</color>");
						return;
					}
				}
				AddText("Nem található <color=red>" + parseInt + "</color> pont.");
			}
		}
		else{
			//levels-hez kotodo ugras
			SceneNames.Load();

			foreach(var name in SceneNames.sceneNames){
				// Scene names are lowercased before the comparison because the typed argument is
				// always lowercase.
				if(name.ToLower() == words[1]){
					// LoadScene finishes the switch on a later frame, so the message below is
					// still added in this scene.
					SceneManager.LoadScene(name);
					AddText("The level: <color=red>" + name + "</color> not reachable!");
					return;
				}
			}

			AddText("There is no <color=red>" + words[1] + "</color> named lvl.");
		}
	}

	private void ListInventoryItems(){
		GameObject inventoryObj = GameObject.Find("Inventory");
		if(inventoryObj == null){
			AddText("Inventory obj not found!");
			AddText("<color=red>ListInventoryItems command failed!</color>", false);
			return;
		}
		
		var inventory = inventoryObj.GetComponent("Inventory") as Inventory;

		// Each item is printed as name, id and count.
		if(inventory.inInventory.Count > 0){
			foreach(var item in inventory.inInventory){
				AddText(item.itemName + " - " + item.id + " - " + item.count, false);
			}
		}
		else{
			AddText("Inventory is empty.", false);
		}
	}

	private void ListItems(){
		GameObject theGame = GameObject.Find("TheGame");
		if(theGame == null){
			AddText("TheGame obj not found!");
			AddText("<color=red>listItems command failed!</color>", false);

			return;
		}

		var theGamer = theGame.GetComponent("TheGame") as TheGame;

		foreach(var item in theGamer.items){
			AddText(item.itemName + " - " + item.id + " - " + item.count, false);
		}
	}

	private void Say(string[] words){
		// Only the first word after "say" is printed, because Respond splits on spaces: "say hello
		// world" prints just "hello".
		if(words[1] != null)
			AddText("<color=orange>" + words[1] + "</color>", false);
	}

	private void Add(string[] words){
		if(words[1] == null){
			AddText("Missing itemID.");
			return;
		}

		GameObject theGameObj = GameObject.Find("TheGame");
		if(theGameObj == null){
			AddText("There is no TheGame in the Scene");
			return;
		}

		TheGame theGame = theGameObj.GetComponent("TheGame") as TheGame;
		Item item = theGame.GetItem(words[1]);
		if(item == null){
			AddText("There is no " + words[1] + " -item.");
			return;
		}

		// The count is set on the Item object returned by GetItem before it is added. With no
		// count the default is 1; if the count does not parse, the item is still added with the
		// count it already had.
		if(words[2] == null){
			item.count = 1;
		}
		else{
			bool success;
			int parse;

			success = int.TryParse(words[2], out parse);

			if(success){
				item.count = parse;
			}
			else{
				AddText("This is not a number!");
			}
		}


		GameObject invObj = GameObject.Find("Inventory");
		if(invObj == null){
			AddText("There is no Inventory obj in this scene!");
			return;
		}

		Inventory inv = invObj.GetComponent("Inventory") as Inventory;

		// The second argument of AddItem is passed as true.
		inv.AddItem(item, true);
		AddText("Item <color=green>succesully added!</color>");
	}

	private void Remove(string[] words){
		GameObject invObj = GameObject.Find("Inventory");
		if(invObj == null){
			AddText("There is no Inventory in the Scene!");
			return;
		}

		Inventory inv = invObj.GetComponent("Inventory") as Inventory;

		if(words[1] == null){
			AddText("...remove what?");
			return;
		}

		// The item must already be in the inventory, and with no count argument one unit is
		// removed.
		if(!inv.HaveItem(words[1])){
			AddText("There is no that kind of item in the inventory.");
			return;
		}

		if(words[2] == null){
			inv.RemoveItem(new ShortItem(words[1], 1));
			AddText("removed 1 x " + words[1]);
		}
		else{
			bool success;
			int parse;

			success = int.TryParse(words[2], out parse);

			if(success){
				// The count left after removal can go negative, and the report then shows only
				// what was actually held. For example, holding 3 and removing 5 gives aftInvCnt =
				// -2, so the message says 5 - 2 = 3.
				int aftInvCnt = inv.GetItem(words[1]).count - parse;
				inv.RemoveItem(new ShortItem(words[1], parse));

				if(aftInvCnt < 0){
					AddText("removed " + (parse - aftInvCnt * -1) + " x " + words[1]);
				}
				else{
					AddText("removed " + parse + " x " + words[1]);
				}
			}
			else{
				AddText(words[2] + " is not a number!");
			}
		}
	}

	private void SaveGame(){
		TheGame.instance.QuickSave();
	}

	private void EditorLight(string[] orders){
		if(orders[1] == null){
			AddText("Write editorlight on/off");
			return;
		}

		if(orders[1] == "on"){
			GameObject main = GameObject.Find("Main");
			if(main == null){
				Debug.Log("There is no Main obj in the scene!!!");
				return;
			}

			// The lights are collected by tag under Main, inactive ones included. A missing Main
			// only writes to the Unity log, not to the console.
			List<GameObject> lights = TheGame.FindInactivesWithTag("editorlight", main);

			if(lights.Count == 0){
				AddText("There is no editorLights in the scene!");
				return;
			}

			foreach(var light in lights){
				light.SetActive(true);
				AddText(light.name + "- turned <color=green>on</color>.");
			}
		}
		else if(orders[1] == "off"){
			GameObject main = GameObject.Find("Main");
			if(main == null){
				Debug.Log("There is no Main obj in the scene!!!");
				return;
			}

			List<GameObject> lights = TheGame.FindInactivesWithTag("editorlight", main);

			if(lights.Count == 0){
				AddText("There is no editorLights in the scene!");
				return;
			}

			foreach(var light in lights){
				light.SetActive(false);
				AddText(light.name + "- turned <color=red>off</color>.", false);
			}
		}
		else{
			AddText("editorlight on/off?");
		}
	}

	/// <summary>
	/// Static entry point for other scripts. It finds the console by the object name "Console" and
	/// does not use instance. The command line being typed is kept.
	/// </summary>
	public static void Log(string text){
		GameObject console = GameObject.Find("Console");
		if(console == null){
			Debug.Log("There is no Console in the scene.");
			return;
		}

		var conObj = console.GetComponent<Console>();
		// AddText clears inputText, so the text being typed is saved here and written back
		// afterwards.
		var typed = conObj.inputText;
		conObj.AddText(text, false);
		conObj.inputText = typed;
	}

	public void AddText(string text, bool withInput)
	{
		// With withInput set, the current command line is first echoed in grey. The list is
		// trimmed after each Add, so it never holds more than 200 entries.
		if(withInput){
		respondText.Add("<color=grey>" + inputText + "</color>");
			if(respondText.Count > 200)
				respondText.RemoveAt(0);
		}

		respondText.Add(text);

		if(respondText.Count > 200)
			respondText.RemoveAt(0);

		// The command line is emptied after every AddText. Nothing is drawn here; the caller must
		// call Reset for the change to show.
		inputText = string.Empty;
	}

	public void AddText(string text)
	{
		AddText(text, true);
	}

	public void Reset()
	{
		var ret = string.Empty;
		// With fewer than 20 entries the whole history is shown; otherwise only the newest 20.
		// Each line is prefixed with a newline.
		if(respondText.Count < 20){
			foreach(var text in respondText){
				ret += "\n" + text; 
			}
		}
		else{
			for(int i = respondText.Count - 20; i < respondText.Count; ++i){
				ret += "\n" + respondText[i]; 
			}
		}

		respondField.text = ret;
		inputField.text = inputText;

		// Clearing linePos means arrow-key scrolling starts again from the newest line.
		linePos = 0;
	}

	public void Reset(int toEnd)
	{
		var ret = string.Empty;
		// Shows a 20-line window ending at Count + toEnd. Indexes outside the list become blank
		// lines, and linePos has no limit. For example, with 30 entries and toEnd = -3, entries 7
		// to 26 are shown; with toEnd = 5, entries 15 to 29 are shown, followed by five blank
		// lines.
		for(int i = (respondText.Count - 20) + toEnd; i < respondText.Count + toEnd; ++i){
			if(i < 0 || i >= respondText.Count){
				ret += "\n"; 
			}
			else{
				ret += "\n" + respondText[i]; 
			}
		}

		respondField.text = ret;
		inputField.text = inputText;
	}
}
