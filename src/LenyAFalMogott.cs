/*
 * Animates an iris that blinks at random, follows the player when within seePlayerTav and
 * otherwise glances at random points. A hitting weapon sets Hurt, which shows the blink object and
 * disables the collider for defeatTime before returning to Wait. A player standing at its position
 * sets Attack, which hides the player, plays a death sequence and loads the gameOver level. Update
 * acts only in Wait, so the other states run on their coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class LenyAFalMogott : MonoBehaviour
{
    public GameObject blink;
    Coroutine blinkRoutine;
    public GameObject irisz;
    /// <summary>
    /// Rest position of the iris; every look offset is added to it.
    /// </summary>
    Vector3 iriszStartPos;
    public ParticleSystem bloodParticle;
    public LAFMState state;
    public Collider2D myCollider;
    public Color koszColor;
    public GameObject megfolytVer;

    public GameObject nikiPrefab;
    public GameObject nikiHeadPrefab;
    public AudioSource csapasHang, szetloccsanasHang;

    public bool mozog = false;

    public float chanceToBlink = 0.2f;
    public float seePlayerTav = 5;
    public float defeatTime = 5;
    // Start is called before the first frame update
    void Start()
    {
        iriszStartPos = irisz.transform.localPosition;
        SetState(state);
    }

    void SetState(LAFMState toState)
    {
        state = toState;
        switch (toState)
        {
            // The pending blink is stopped so it cannot hide the blink object during Hurt. The
            // collider stays off until HurtRoutine ends, which blocks repeat hits.
            case (LAFMState.Hurt):
                {
                    bloodParticle.Play();
                    if (blinkRoutine != null)
                    {
                        StopCoroutine(blinkRoutine);
                        blinkRoutine = null;
                    }
                    blink.SetActive(true);
                    
                    myCollider.enabled = false;
                    if(megfolytVer != null)
                    {
                        megfolytVer.SetActive(true);
                    }

                    StartCoroutine(HurtRoutine());
                }
                break;
            case (LAFMState.Attack):
                {
                    // Player control is cut and the player object deactivated. A nikiPrefab copy
                    // is spawned at its position and shaken, and BehuzEnum finishes the sequence.
                    TheGame.playerControll = false;
                    GameObject newNiki = Instantiate(nikiPrefab);
                    newNiki.transform.position = Player.instance.transform.position;
                    newNiki.GetComponent<ObjectShaker>().Shake();
                    Player.instance.DropLight();
                    Player.instance.gameObject.SetActive(false);
                    StartCoroutine(BehuzEnum(newNiki));
                }
                break;
        }
    }

    /// <summary>
    /// Saving is blocked for the whole sequence. After 2 s the copy is replaced by a separate head
    /// with a small random push, a splash sound and blood. After 4 s more, the camera blinks and
    /// the gameOver level loads.
    /// </summary>
    IEnumerator BehuzEnum(GameObject newNiki)
    {
        TheGame.canSave = false;
        yield return new WaitForSeconds(2f);

        Vector3 pos = newNiki.transform.Find("Niki_Torzo/Niki_head").transform.position;

        GameObject head = Instantiate(nikiHeadPrefab);
        head.transform.position = pos;
        head.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(Random.value, Random.value), new Vector2(Random.value, Random.value));
        Destroy(newNiki);
        szetloccsanasHang.Play();

        bloodParticle.Play();
        if (megfolytVer != null)
        {
            megfolytVer.SetActive(true);
        }

        yield return new WaitForSeconds(4f);

        CamControll.instance.Blinks(true);
        TheGame.canSave = true;
        StartCoroutine(TheGame.LoadLevelEnum("gameOver", 1));
    }

    // Update is called once per frame
    void Update()
    {
        if(Player.instance == null)
        {
            return;
        }

        switch (state)
        {
            case (LAFMState.Wait):
                {
                    if(blinkRoutine == null)
                    {
                        TryBlink();
                    }

                    if (Vector3.Distance(gameObject.transform.position, Player.instance.transform.position) < seePlayerTav)
                    {
                        Follow();
                    }
                    else
                    {
                        Searching();
                    }

                    // The attack zone is 0.3 units to either side and 2 units above or below this
                    // object's position.
                    float cel = 0.3f;
                    if (Player.instance.transform.position.x < gameObject.transform.position.x + cel)
                    {
                        if(Player.instance.transform.position.x > gameObject.transform.position.x - cel)
                        {
                            if(Player.instance.transform.position.y < gameObject.transform.position.y + 2f)
                            {
                                if (Player.instance.transform.position.y > gameObject.transform.position.y - 2f)
                                {
                                    SetState(LAFMState.Attack);
                                }
                            }
                        }
                    }
                }
            break;
        }
    }

    void TryBlink()
    {
        // About chanceToBlink blinks per second. TryBlink runs only while no blink is pending, and
        // Blink clears the handle after 0.2 s.
        if(Random.value < chanceToBlink * Time.deltaTime)
        {
            blinkRoutine = StartCoroutine(Blink());
        }
    }

    IEnumerator Blink()
    {
        blink.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        blink.SetActive(false);
        blinkRoutine = null;
    }

    void Searching()
    {
        // A per-second chance between 0.1 and 0.2 of looking at a random point up to 10 units to
        // either side and 5 up or down.
        float speed = Random.value * 0.1f + 0.1f;

        if (Random.value < speed * Time.deltaTime)
        {
            Vector3 rand = new Vector3(gameObject.transform.position.x + Random.value * 20 - 10, gameObject.transform.position.y + Random.value * 10 - 5);
            Vector3 moveVec = OnEdgeTo(rand);

            irisz.transform.localPosition = iriszStartPos+moveVec;
        }
    }

    void Follow()
    {
        irisz.transform.localPosition = iriszStartPos + OnEdgeTo(Player.instance.transform.position);
    }

    /// <summary>
    /// Returns an offset 0.15 long pointing at targetPos. A target 3 right and 4 up is 5 away, so
    /// the offset is (0.09, 0.12).
    /// </summary>
    Vector3 OnEdgeTo(Vector3 targetPos)
    {
        float distanceX = (targetPos.x - gameObject.transform.position.x);
        float distanceY = (targetPos.y - gameObject.transform.position.y);

        float distance = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
        float oszto = 0.15f / distance;

        float x = distanceX * oszto;
        float y = distanceY * oszto;

        return new Vector3(x, y, 0);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only a weapon with attack set causes harm, and the weapon is marked with koszColor.
        if(collider.tag == "fegyver" && collider.GetComponent<Weapon>().attack)
        {
            collider.GetComponent<Weapon>().AddBlood(koszColor);
            SetState(LAFMState.Hurt);
            csapasHang.Play();
        }
    }

    IEnumerator HurtRoutine()
    {
        yield return new WaitForSeconds(defeatTime);

        blink.SetActive(false);
        myCollider.enabled = true;
        SetState(LAFMState.Wait);
    }

    public enum LAFMState
    {
        Wait = 0,
        Hurt = 1,
        Attack = 2
    }
}
