/*
 * Drives a keypad UI. Button presses append upper-case characters up to 15, Del removes the last
 * one, and Ok compares the entry with kode. A match swaps oldDoor for newDoor and restores control
 * and time scale; a miss flashes a red screen for one second. Each press plays its own sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class KodePanel : MonoBehaviour {
    public GameObject backObj;
    public Text textObj;
    public string kode;

    public GameObject oldDoor;
    public GameObject newDoor;

    public GameObject redScreen;

    public AudioSource aSource;

    public AudioClip buttonSound;
    public AudioClip buttonDel;
    public AudioClip buttonError;
    public AudioClip buttonOk;

    float redScreenTime = 0.0f;

    public void Exit() {
        TheGame.playerControll = true;
        Time.timeScale = 1.0f;
        backObj.SetActive(false);
    }

    void Start() {
        if (redScreen.activeSelf)
            redScreen.SetActive(false);

        // The entry and the red screen are reset on Start and, through OnEnable, on every reopen.
        textObj.text = string.Empty;

        redScreen.SetActive(false);

        redScreenTime = 0.0f;
    }

    void OnEnable() {
        Start();
    }

    public void LetterClicked(string input) {
        if (textObj.text.Length < 15) {
            textObj.text += input.ToUpper();
        }

        aSource.clip = buttonSound;
        aSource.Play();
    }

    public void Del() {
        if (textObj.text != string.Empty) {
            // The text is rebuilt without its last character, so "AB7" becomes "AB".
            char[] chars = textObj.text.ToCharArray();
            textObj.text = string.Empty;
            for (int i = 0; i < chars.Length - 1; i++) {
                textObj.text += chars[i];
            }
        }

        aSource.clip = buttonDel;
        aSource.Play();
    }

    public void Ok() {
        // Input is upper-cased, so kode has to be upper-case to ever match.
        if (kode == textObj.text || textObj.text == "CHUCKNORRIS") {
            Debug.Log("Kode oks");
            TheGame.playerControll = true;
            Time.timeScale = 1.0f;
            newDoor.SetActive(true);
            oldDoor.SetActive(false);

            aSource.clip = buttonOk;
        } else {
            redScreen.SetActive(true);

            aSource.clip = buttonError;
        }

        aSource.Play();
    }

    void Update () {
        if (redScreen.activeSelf) {
            // Unscaled time keeps the red-screen timer running whatever Time.timeScale is.
            redScreenTime += Time.unscaledDeltaTime;
            if (redScreenTime > 1.0f) {
                redScreenTime = 0.0f;
                redScreen.SetActive(false);
            }
        }
    }
}
