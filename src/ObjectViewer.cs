/*
 * Lets the player inspect an object. While a Player-tagged collider is inside the trigger, a
 * prompt with the activation key and megnezSzoveg is shown. Pressing the key, if the player has
 * control, takes control away, sets timeScale to 0 and shows viewObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectViewer : MonoBehaviour
{

    public GameObject textCanvas;
    private bool showText;
    public GameObject viewObject;
    private bool playerHere;
    public string megnezSzoveg = "Megnéz";

    // Use this for initialization
    void Start()
    {

        // The viewed object starts hidden even if it was left active in the scene.
        if (viewObject.activeSelf)
        {

            viewObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // showText follows playerHere; the canvas text is built only when the canvas is switched
        // on.
        if (playerHere && !showText)
        {
            showText = true;
        }
        if (!playerHere && showText)
        {
            showText = false;
        }
        if (showText && !textCanvas.activeSelf)
        {
            string s = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + megnezSzoveg;
            textCanvas.GetComponentInChildren<Text>().text = s;
            textCanvas.SetActive(true);
        }
        if (!showText && textCanvas.activeSelf)
        {
            textCanvas.SetActive(false);
        }

        ActivateCheck();
    }

    void ActivateCheck()
    {
        // Requires playerControll, and clearing it here stops a second press from reopening while
        // the view is shown.
        if (playerHere && HInput.KeyDown("Aktival") && TheGame.playerControll)
        {
            TheGame.playerControll = false;
            // timeScale 0 freezes time-based movement while the view is open.
            Time.timeScale = 0;
            viewObject.SetActive(true);

        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            playerHere = true;
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            playerHere = false;
        }
    }
}
