/*
 * Runs a crawling stage. Start makes this object the camera target and the temporary player, turns
 * off speaking and saving, and shows the control hint. Update moves it with Left/Right, kicks on
 * Jump, and reacts to a left click on it. Using the key item there, or calling Szilank, removes
 * one from the Inventory and starts ClothingRoutine, which swaps in niki and autoSZ over about 4.2
 * seconds and restores control, speaking and saving. Kick casts a ray ahead and sends "Kicked" to
 * everything it hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NikiWorm : MonoBehaviour
{
    public Animator myAnimator;

    public TextingCanvas tCanvas;

    /// <summary>
    /// Set by OnMouseEnter and OnMouseExit, which need a collider on this object.
    /// </summary>
    bool mouseHere;

    /// <summary>
    /// Item id that a click must carry for MouseUp to act.
    /// </summary>
    public string key = "uvegszilank";

    public GameObject niki;
    public GameObject wormTorzo;
    public GameObject autoSZ;

    public float speed = 0.5f;
    public AudioSource kuszikHang;

    // Use this for initialization
    void Start()
    {
        CamControll.instance.target = this.gameObject;

        TheGame.playerCanSpeak = false;
        TheGame.canSave = false;

        Player.tempPlayer = this.gameObject;

        CamControll.instance.ShowInfo(
            InfoZone.CheckLength(
                InfoZone.FilterOutKeyCodes(Languange.GetText(Languange.GetMD5("Az \"#Left#\" és a \"#Right#\" gombokkal mozogsz. A \"#Jump#\" gombbal pedig rugsz."), Options.instance.languange)
            )));
    }

    void OnMouseEnter()
    {
        mouseHere = true;
    }

    void OnMouseExit()
    {
        mouseHere = false;
    }

    /// <summary>
    /// This is not a Unity callback name, so it runs only when Update calls it after a release over
    /// the object. Nothing happens unless the picked item's id equals key.
    /// </summary>
    void MouseUp()
    {
        if (TheGame.instance.pickedObj != null)
        {
            if (TheGame.instance.pickedObj.id == key)
            {

                ShortItem usedItem = new ShortItem(key, 1);
                // The inventory is looked up by the GameObject name "Inventory" on every use.
                Inventory inventory = GameObject.Find("Inventory").GetComponent<Inventory>();
                inventory.RemoveItem(usedItem);

                StartCoroutine(ClothingRoutine());

            }
        }
    }

    //azonnal cseréli le
    public void Szilank()
    {

        // Uses the literal id instead of key and checks no picked item, so it always removes one
        // and starts the routine.
        ShortItem usedItem = new ShortItem("uvegszilank", 1);
        Inventory inventory = GameObject.Find("Inventory").GetComponent<Inventory>();
        inventory.RemoveItem(usedItem);

        StartCoroutine(ClothingRoutine());
    }

    // Update is called once per frame
    void Update()
    {

        if (HInput.Key("Right") && TheGame.playerControll == true)
        {
            // Negative scale means facing left here. The flip happens before the step, so the
            // sprite turns on the same frame.
            if (this.gameObject.transform.localScale.x < 0)
            {
                Megfordul();
            }
            myAnimator.SetInteger("state", 1);
            gameObject.transform.Translate(Vector3.right * speed * Time.deltaTime);

        }
        else if (HInput.Key("Left") && TheGame.playerControll == true)
        {
            if (this.gameObject.transform.localScale.x > 0)
            {
                Megfordul();
            }

            myAnimator.SetInteger("state", 1);
            // Translate ignores scale, so the left step uses a negative speed instead of relying
            // on the flip.
            gameObject.transform.Translate(Vector3.right * -speed * Time.deltaTime);
        }
        else
        {
            // This branch also runs whenever control is off, so losing control idles the animation
            // and stops the crawl sound.
            myAnimator.SetInteger("state", 0);
            kuszikHang.Stop();
        }

        if (HInput.KeyDown("Jump") && TheGame.playerControll == true)
        {
            myAnimator.SetTrigger("kick");
            kuszikHang.Stop();
        }

        if (TheGame.playerControll == true)
        {
            if (Input.GetMouseButtonUp(0) && mouseHere == true)
            {
                MouseUp();
            }
        }

        if (HInput.KeyUp("QuickSave"))
        {
            TheGame.instance.GameMessage("You Can't save now.", 3f);
        }
    }

    void Megfordul()
    {
        Vector3 sc = gameObject.transform.localScale;
        sc.x *= -1;
        gameObject.transform.localScale = sc;
    }

    IEnumerator ClothingRoutine()
    {
        // Timeline: at 0 s input stops and Blinks(true) starts. At 1 s niki appears at this
        // object's x and a fixed y of 1.72, and the torso is hidden. At 3 s Blinks(false) runs and
        // the collider turns off. At 4.2 s control, speaking and saving return and autoSZ takes
        // this position.
        TheGame.playerControll = false;

        CamControll.instance.Blinks(true);

        yield return new WaitForSeconds(1.0f);
        niki.SetActive(true);
        CamControll.instance.target = niki;
        Vector3 curPos = niki.transform.position;
        curPos.x = this.transform.position.x;
        curPos.y = 1.72f;
        niki.transform.position = curPos;

        wormTorzo.SetActive(false);

        yield return new WaitForSeconds(2);

        CamControll.instance.Blinks(false);

        this.gameObject.GetComponent<Collider2D>().enabled = false;

        yield return new WaitForSeconds(1.2f);

        TheGame.playerControll = true;

        TheGame.playerCanSpeak = true;
        TheGame.canSave = true;

        CamControll.instance.HideInfo();

        autoSZ.transform.position = this.gameObject.transform.position;
        autoSZ.SetActive(true);

        // Deactivation comes last, because it also stops this coroutine.
        this.gameObject.SetActive(false);
    }

    //hang
    public void Kuszik()
    {
        kuszikHang.Play();
    }


    public void Kick()
    {
        // Example: facing left from (5, 0), the ray starts at (5, 0.3) and reaches x 3.2. Every
        // Default-layer collider along it gets "Kicked", and any without a receiver is skipped
        // silently.
        Vector2 pointA = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
        pointA.y += 0.3f;
        Vector2 direction = new Vector2(1, 0);
        if (this.gameObject.transform.localScale.x < 0)
        {
            direction.x *= -1;
        }
        float length = 1.8f;

        Color kickCol = Color.green;

        RaycastHit2D[] hit = Physics2D.RaycastAll(pointA, direction, length, LayerMask.GetMask("Default"));

        for (int i = 0; i < hit.Length; i++)
        {
            hit[i].collider.gameObject.SendMessage("Kicked", SendMessageOptions.DontRequireReceiver);
        }

        if (hit.Length > 0)
        {
            kickCol = Color.red;
        }

        Vector3 pointB = pointA + new Vector2(direction.x * length, direction.y * length);
        // The line stays for 0.4 s and is red if anything was hit.
        Debug.DrawLine(new Vector3(pointA.x, pointA.y, 0), pointB, kickCol, 0.4f);
    }
}
