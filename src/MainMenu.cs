/*
 * Runs the main menu. Start greys out load and resume when GameLoader finds no save, hides the
 * loading and options screens, and loads language and options before applying texts. Sub-screens
 * swap the button group for a canvas and pause the menu Animator until their back button is
 * pressed. A new game runs the menu animation; StartIntro plays the intro and after 30 seconds
 * loads startScene with a fresh SavedGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {
    public bool haveSaves = false;
    public MenuButton resumeButton,loadButton;
    public Animator introAnimator;
    public GameObject loadingScreen;
    public GameObject buttons;
	public GameObject loadGameCanvas,optionsCanvas;

    public string startScene = "lvlNiki01";

	private GameLoader gameLoader = new GameLoader();

	// Use this for initialization
	void Start () {
		if( !gameLoader.HaveSave() ){
			loadButton.Enable( false );
			resumeButton.Enable( false );
		}

		if( loadingScreen.activeSelf ){
			loadingScreen.SetActive( false );
		}

		if( optionsCanvas.activeSelf ){
			optionsCanvas.SetActive( false );
		}

		// Loading is guarded by flags, so returning to the menu does not reload language or
		// options.
		if( !Languange.loaded ){
			Languange.Load();
		}

		if( Options.instance == null ){
			Options.Load();			
		}

		Languange.ApplyLangTexts();
    }

    #region BUTTON_EVENTS

    public void NewGameClicked(){
        Debug.Log( "NewGame" );

		gameObject.GetComponent<Animator>().SetTrigger( "trigger" );		
	}

	public void ResumeClicked(){
		Debug.Log( "Resume" );

		gameLoader.LoadLatest();
	}
	
	public void ExitClicked(){
		Debug.Log( "Exit" );

		Application.Quit();
	}

	public void SettingsClicked(){
		gameObject.GetComponent<Animator>().enabled = false;
		buttons.SetActive( false );
		optionsCanvas.SetActive( true );
    }

	public void LoadGameClicked(){
		gameObject.GetComponent<Animator>().enabled = false;
		buttons.SetActive( false );
		loadGameCanvas.SetActive( true );
	}

	public void GameLoadBackButton(){
		gameObject.GetComponent<Animator>().enabled = true;
		buttons.SetActive( true );
		loadGameCanvas.SetActive( false );
	}

	public void OptionsBackButton(){
		gameObject.GetComponent<Animator>().enabled = true;
		buttons.SetActive( true );
		optionsCanvas.SetActive( false );
	}

	// The options canvas's buttons send their value as a string; each choice is saved at once.
	public void LanguangeClicked( string languange ){
		CurOptions().languange = languange;
		Options.instance.Save();
		Languange.ApplyLangTexts();
	}

	public void MusicVolumeClicked( string volume ){
		// int.Parse and bool.Parse throw on text they cannot read, so button values must be plain
		// numbers or true or false.
		CurOptions().musicVolume = int.Parse( volume );
		Options.instance.Save();
	}

	public void AmbientMusicClicked( string on ){
		CurOptions().ambientMusic = bool.Parse( on );
		Options.instance.Save();
	}

	/// <summary>
	/// Creates default Options when none are loaded, so these handlers work before Options.Load has
	/// run.
	/// </summary>
	private Options CurOptions(){
		if( Options.instance == null ){
			Options.instance = new Options();
		}
		return Options.instance;
	}

    #endregion

    public void StartIntro(){
        introAnimator.SetTrigger( "intro" );
        StartCoroutine( IntroyDelay() );
    }

    IEnumerator IntroyDelay(){
        // The level loads after 30 seconds, whatever state the intro is in.
        yield return new WaitForSeconds( 30.0f );
        LoadFirstLevel();
    }

    public void LoadFirstLevel(){
        if( TheGame.instance != null ){
            // The whole TheGame object goes, so DefaultLvlSetuper makes a fresh one.
            Destroy( TheGame.instance.gameObject );
        }

        // Set before the scene load so that the new level starts from an empty save.
        TheGame.curSave = new SavedGame();

        loadingScreen.SetActive( true );
        SceneManager.LoadScene( startScene );
    }
}
