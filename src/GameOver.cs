/*
 * Handles the game-over screen's buttons: continue from a save, go back to the menu, quit, or swap
 * the button panel for a save-loader panel and back. Start resets the cursor and reapplies
 * language texts when a TheGame instance survives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour {

    public string gameOverText;
    public Text gameOverTextObj;
    public GameObject buttonObj;

    public GameObject saveLoaderObj;

    // Use this for initialization
    void Start () {
        
        if (TheGame.instance != null)
        {
            TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);
            Debug.Log(Options.instance.languange);
            Languange.ApplyLangTexts();
        }
    }

    public void ContinueButton()
    {
        GameLoader gL = new GameLoader();
        // Continue takes the first entry that GetSaves returns and passes it to LoadSave.
        SavedGame firstSave = gL.GetSaves()[0];
        gL.LoadSave(firstSave);
    }

    public void ExitToMenuButton()
    {
        // TheGame is destroyed first, so the menu scene starts without the persistent game object.
        Destroy(TheGame.instance.gameObject);
        SceneManager.LoadScene("mainMenu_a");
    }

    public void ExitToDesktopButton()
    {
        Application.Quit();
    }

    public void LoadGameButton()
    {
        Debug.Log("Load button");
        // Load and back toggle the two panels in opposite order, which keeps just one of them
        // visible at a time.
        buttonObj.SetActive(false);
        saveLoaderObj.SetActive(true);
    }

    public void LoadBackButton()
    {
        Debug.Log("LoadBackButton");
        saveLoaderObj.SetActive(false);
        buttonObj.SetActive(true);
    }
}
