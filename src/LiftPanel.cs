/*
 * Sets up a lift panel for the current floor, showing its name and hiding its own button. GoTo
 * closes the panel, maps the target scene name to a spawn index, saves the game and the player
 * with that index, hides the player, shows the loading screen and loads the scene after one
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiftPanel : MonoBehaviour {
    [Header("---OBJS---")]
    public GameObject buttonE1;
    public GameObject buttonF;
    public GameObject buttonP;
    public Text curLvlText;
    public GameObject panelObj;

    public AudioSource liftElindulHang;
    public AudioSource buttonHang;

    [Header("---Settings---")]
    public float closeDoorTimer = 5f;
    public string thisLvl = "E1";
    
	void Start () {
        curLvlText.text = thisLvl;
        // Unknown floor names hide no button.
        switch (thisLvl) {
            case "E1":
                buttonE1.SetActive(false);
                break;
            case "F":
                buttonF.SetActive(false);
                break;
            case "P":
                buttonP.SetActive(false);
                break;
        }
    }

    void Exit() {
        TheGame.playerControll = true;
        Time.timeScale = 1.0f;
        panelObj.SetActive(false);
    }

    void GoTo(string where) {
        Exit();

        buttonHang.Play();
        liftElindulHang.Play();

        int spawnIndex;
        // Unknown scene names fall back to spawn index 0 and log a message.
        switch (where) {
            case "korhaz_folyoso2":
                spawnIndex = 0;
                break;
            case "korhaz_folyoso1":
                spawnIndex = 3;
                break;
            case "korhaz_pince":
                spawnIndex = 0;
                break;
            default:
                spawnIndex = 0;
                Debug.Log("Rossz lvl name a liftnél.");
                break;
        }

        TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);

        // Saving happens before the player is deactivated and the scene load begins.
        TheGame.SaveAll();
        Player.instance.Save(spawnIndex);
        Player.instance.gameObject.SetActive(false);
        Camera.main.GetComponent<CamControll>().LoadingScreen(true);
        StartCoroutine(TheGame.LoadLevelEnum(where, 1f));
    }
}
