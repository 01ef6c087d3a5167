/*
 * Runs an item that the player can pick up. Start scales the label with the camera's orthographic
 * size, sets when particles first emit and fills in the label. The label is shown and haveText set
 * when a Player or fakePlayer enters in the Natural state, or when Activate(true) is called from
 * outside. Every frame Update emits a particle every flashingTime seconds and keeps a moving label
 * on the item. On a key press while the label is up and the player has control, it adds the item
 * to the Inventory, then hides the item or its parent. OnDisable clears the label whenever the
 * object turns off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Pickable : MonoBehaviour
{
    public bool hideParentAlso;
    public ShortItem thisItem;
    public bool canMove;
    public GameObject enableAfterPickUp;
    private ParticleSystem itemParticles;
    
    [Header("Text Settings")]
    public GameObject textCanvas;
    private Collider2D myCollider;
    private bool haveText;
    [HideInInspector]
    public bool playerHere;
    [HideInInspector]
    public bool mouseHere;
    public GameObject objToSend;
    private AchivementHandler achHand;

    [Header("Item Settings")]
    public bool hideIfPick = true;
    public string beTriggerAtTag = string.Empty;

    [Header("Flashing Settings")]
    public float flashingTime = 10f;
    bool flashing = true;
    float counter = 5f;
    public string pickUpText = "Felvesz";

    [Header("Message")]
    public string sendMessage = "none";
    void Start()
    {
        // Scale is 0.375 at orthographic size 7 and grows in proportion; size 14 gives 0.75.
        Vector3 scale = Vector3.one * 0.375f * (Camera.main.orthographicSize / 7f);
        if (textCanvas != null)
        {
            textCanvas.transform.Find("text").GetComponent<RectTransform>().localScale = scale;

        }
 

        if (flashingTime == 0)
        {
            flashing = false;
        }

        // The first particle comes after a random 0..flashingTime seconds, so items placed
        // together do not flash in step.
        if (flashingTime != 0)
        {
            counter = Random.Range(0, flashingTime);
        }
        if (textCanvas == null)
        {
            // With no canvas assigned, a child named textCanvas is used.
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
        if (canMove)
        {
            // A moving item's label is put under Main, with its local values kept, and Update
            // moves it onto the item every frame.
            textCanvas.transform.SetParent(GameObject.Find("Main").transform, false);
        }
        textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + pickUpText;
        achHand = gameObject.GetComponent<AchivementHandler>();
    }

    // Update is called once per frame
    void Update()
    {
        if (flashing)
        {
            counter -= Time.deltaTime;
            if (counter <= 0)
            {
                // The particle system is looked up on first use.
                if (itemParticles == null)
                {
                    itemParticles = gameObject.GetComponentInChildren<ParticleSystem>();
                }
                itemParticles.Emit(1);
                // After the random first wait, particles come every full flashingTime seconds.
                counter = flashingTime;
            }
        }
        if (haveText)
        {
            if (CamControll.instance == null)
            {
                Debug.Log("camera");
            }
            if (canMove)
            {
                textCanvas.gameObject.transform.position = gameObject.transform.position;
                
            }
        }
        // haveText gates the pickup, so it only works while the label is shown.
        if (HInput.KeyDown("Aktival") && haveText && TheGame.playerControll)
        {
            GameObject invent = GameObject.Find("Inventory");
            Inventory inv = (Inventory)invent.GetComponent("Inventory");
        
            // The Inventory object is found by name on each pickup.
            inv.AddItem(thisItem.ToItem());

            if (enableAfterPickUp != null)
            {
                enableAfterPickUp.SetActive(true);
            }
            if (hideIfPick)
            {
                // Hiding the parent skips the cursor reset, log line and message of the other
                // branch.
                if (hideParentAlso)
                {
                    gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    // The cursor is reset only when the item has ItemInfo and the mouse is over
                    // it.
                    if (gameObject.GetComponent<ItemInfo>() != null && mouseHere)
                    {
                        TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);
                    }
                    Console.Log("Player picked: " + thisItem.name);
                    // The message is sent only when sendMessage is not "none" and a target is set.
                    if (sendMessage != "none" && objToSend != null)
                        objToSend.SendMessage(sendMessage, SendMessageOptions.DontRequireReceiver);
                    gameObject.SetActive(false);
                }
            }
            // The achievement check runs whether or not the item was hidden.
            if (achHand != null && achHand.thisAchivement == Steam.Achivement.ach_hiddenLvl)
            {
                Steam.ActivateAchivement(Steam.Achivement.ach_hiddenLvl);
            }
        }
    }

    void OnMouseEnter()
    {
        mouseHere = true;
        // Mouse enter and exit ask the player object to rerun CheckActiveList.
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            player.SendMessage("CheckActiveList", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Activate(bool on)
    {
        if (on)
        {
           
            haveText = true;
            textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + pickUpText;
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
        // Disabling the item, for example on pickup, also hides its label, which matters when the
        // label was reparented under Main.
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
        if (collider.gameObject.tag == "Player" || collider.gameObject.tag == "fakePlayer")
        {
            // Player.instance's state is checked even when a fakePlayer entered.
            if (Player.instance.state == Player.State.Natural)
            {
                haveText = true;
                textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + pickUpText;
                textCanvas.SetActive(true);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player" || collider.gameObject.tag == "fakePlayer")
        {

            // Leaving hides the label whatever the player's state.
            haveText = false;
            textCanvas.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // An empty tag turns this off; touching an object with that tag makes this a kinematic
        // trigger, so physics stops moving it and contacts raise trigger events instead.
        if (beTriggerAtTag != string.Empty && collision.collider.tag == beTriggerAtTag)
        {
            gameObject.GetComponent<Collider2D>().isTrigger = true;
            gameObject.GetComponent<Rigidbody2D>().isKinematic = true;

        }
    }
}
