/*
 * Runs a door that moves a tagged object to another level. While an object with reactTag is inside
 * the trigger, CanvasHandle shows a prompt built from the activation key and the door's openText.
 * AktivateHandle waits for that key to be released, then saves the game and the target door, hides
 * the object, shows the loading screen and starts loading myAjto.nextLvl. Both methods run every
 * frame from Update and read the targetHere and target fields that the trigger callbacks set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LenyAjto : MonoBehaviour
{

    public Ajto myAjto;
    public GameObject textCanvas;

    /// <summary>
    /// Set on enter and cleared on exit, while target keeps the last object that entered, so both
    /// are checked before acting.
    /// </summary>
    private bool targetHere;
    private GameObject target;
    public string reactTag = "fakePlayer";
    public bool relativeTextHeight = true;

    public bool relativePos = true;
    // Update is called once per frame
    void Update()
    {
        CanvasHandle();
        AktivateHandle();
    }

    void AktivateHandle()
    {
        // KeyUp fires on release, so holding the key does nothing until it is let go.
        if (targetHere && HInput.KeyUp("Aktival") && target != null)
        {
            TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);
            TheGame.SaveAll();
            if (Player.instance != null)
            {
                // With a live Player it saves itself with the target door; otherwise the save
                // fields are filled in directly below.
                Player.instance.Save(myAjto.targetDoor);
                Player.instance.gameObject.SetActive(false);
            }
            else
            {
                if (TheGame.curSave.playerSave == null)
                {
                    TheGame.curSave.playerSave = new PlayerSave();
                }
                TheGame.curSave.sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                // A targetDoor of -1 leaves the door number already in the save untouched.
                if (myAjto.targetDoor != -1)
                {
                    TheGame.curSave.playerSave.doorNo = myAjto.targetDoor;
                }
                // A target carrying NikiLegy is saved in the Fly state.
                if (target.GetComponent<NikiLegy>() != null)
                {
                    TheGame.curSave.playerSave.state = Player.State.Fly.ToString();
                }
            }
            
            target.SetActive(false);
 

            
            if (relativePos)
            {
                // Only the y coordinate is carried over, and only when relativePos is set.
                TheGame.curSave.playerPosY = target.transform.position.y;
            }
            Camera.main.GetComponent<CamControll>().LoadingScreen(true);
            // The 1f is handed to TheGame.LoadLevelEnum together with the level to load.
            StartCoroutine(TheGame.LoadLevelEnum(myAjto.nextLvl, 1f));
        }
    }

    void CanvasHandle()
    {
        if (targetHere && target != null)
        {
            // The label is rebuilt only when the canvas turns on, so a key rebinding shows after
            // the next entry.
            if (!textCanvas.activeSelf)
            {
                textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + myAjto.openText;
                textCanvas.SetActive(true);
            }
            if (relativeTextHeight)
            {
                // Moves the canvas's parent, not the canvas, to the target plus textOffset in x
                // and y.
                textCanvas.transform.parent.transform.position = target.gameObject.transform.position + new Vector3(textOffset.x, textOffset.y, 0);
            }
        }
        else
        {
            if (textCanvas.activeSelf)
            {
                textCanvas.SetActive(false);
            }
        }
    }

    public Vector2 textOffset = Vector2.one;
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == reactTag)
        {
            targetHere = true;
            target = collider.gameObject;
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == reactTag)
        {
            targetHere = false;
        }
    }
}
