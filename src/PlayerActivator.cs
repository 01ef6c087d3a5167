/*
 * Runs a usable object. Awake moves the label under Main, keeping its world position, and Start
 * fills it with the activation key and the translated activalText. When a Player-tagged collider
 * is inside, or Activate(true) is called, the label shows. Pressing the key while it is up and the
 * player has control uses the item, makes the player say a line, switches the listed objects on
 * and off and can hide this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PlayerActivator : MonoBehaviour
{
    public bool hideParentAlso;
    public ShortItem thisItem;
    public string say;
    [Header("Text Settings")]
    public GameObject textCanvas;
    private Collider2D myCollider;
    private bool haveText;
    [HideInInspector]
    public bool playerHere;
    [HideInInspector]
    public bool mouseHere;

    [Header("Item Settings")]
    public bool hideIfPick = true;
    public string activalText = "Használ";
    public List<GameObject> enables = new List<GameObject>();
    public List<GameObject> disables = new List<GameObject>();

    // Use this for initialization
    void Awake()
    {
        // Awake reads textCanvas directly, so it must already be assigned when Awake runs.
        GameObject mainObj = GameObject.Find("Main").gameObject;
        textCanvas.transform.SetParent(mainObj.transform, true);
    }

    void Start()
    {
        if (textCanvas == null)
        {
            textCanvas = gameObject.transform.Find("textCanvas").gameObject;
            if (textCanvas == null)
            {
                Debug.Log("<b>textCanvas</b> not found");
                
            }
        }
        Canvas t = (Canvas)textCanvas.GetComponent("Canvas");
        if (t.worldCamera == null)
        {
            t.worldCamera = Camera.main;
        }
        // The translation is looked up by the MD5 of the source text and the current language
        // option.
        textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + Languange.GetText(Languange.GetMD5(activalText), Options.instance.languange);
    }

    void OnMouseEnter()
    {
        mouseHere = true;
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            player.SendMessage("CheckActiveList", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Unlike the pickup, this does not rewrite the label text, which was set once in Start.
    /// </summary>
    public void Activate(bool on)
    {
        if (on)
        {
            haveText = true;
            textCanvas.SetActive(true);

        }
        else
        {

            haveText = false;
            textCanvas.SetActive(false);
        }
    }

    public void OnDisable()
    {
        // Turning the object off hides the label, which lives under Main and would otherwise stay
        // on screen.
        if (haveText)
        {
            Activate(false);
        }
    }

    public void PlayerHere(bool on)
    {
        playerHere = on;
    }

    void OnMouseExit()
    {
        mouseHere = false;
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            player.SendMessage("CheckActiveList", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            haveText = true;
            textCanvas.SetActive(true);

        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            haveText = false;
            textCanvas.SetActive(false);
        }
    }

    void Update()
    {
        if (HInput.KeyDown("Aktival") && haveText && TheGame.playerControll)
        {
            Debug.Log("Aktival");
            // An empty item name skips item use; the steps run in order: use item, say, enable,
            // disable, hide.
            if (thisItem.name != string.Empty)
            {
                GameObject playerObj = GameObject.FindWithTag("Player").gameObject;
                Player player = playerObj.GetComponent<Player>();
                player.UseThis(thisItem.ToItem());
            }
            if (say != null && say != string.Empty)
            {
                // say is translated the same way as the label.
                Player.instance.Say(Languange.GetText(Languange.GetMD5(say), Options.instance.languange));
            }
            if (enables.Count > 0)
            {
                foreach (var item in enables)
                {
                    item.SetActive(true);
                }
            }
            if (disables.Count > 0)
            {
                foreach (var item in disables)
                {
                    item.SetActive(false);
                }
            }
            if (hideIfPick)
            {
                // Hiding this object or its parent fires OnDisable, which also hides the label.
                if (hideParentAlso)
                {
                    gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
