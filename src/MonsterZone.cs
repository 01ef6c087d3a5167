/*
 * Kills the player if they stay inside this zone in the dark for too long. Update keeps the speech
 * and sound child zones active only while the player's light is off. It runs AttackPlayer while
 * the player is inside with the light off, and stops it when they leave or switch the light on.
 * AttackPlayer flashes the blood overlay at random intervals until the kill time runs out, then
 * hides the player, throws a head object toward the target child and loads the game over scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MonsterZone : MonoBehaviour {
    [HideInInspector]
    public Animator bloodAnim;
    [HideInInspector]
    public AudioSource bloodAudioSource;
    public GameObject playerHead;
    private bool playerHere = false;
    /// <summary>
    /// Handle of the running attack, or null when none runs; Update checks it so that at most one
    /// attack coroutine runs at a time.
    /// </summary>
    private Coroutine myRoutine = null;
    public GameObject sayZone;
    public GameObject soundZone;
    [Range(0, 10)]
    public float killTime = 4.0f;
    public float delay = 3.0f;
    public Vector2 attackTime = new Vector2(1, 2);
    public float force = 10000;
    public bool dieAfterActivation = true;
    private GameObject target;

    void Start() {
        //target
        if (bloodAnim == null) {
            // Falls back to the scene's blood overlay object when none was assigned in the
            // Inspector; if it cannot be found, only a message is logged.
            GameObject obj = GameObject.Find("GUI/Canvas/bloodEye");
            if (obj == null) {
                Debug.Log("Hiba, nincs bloodEye a jelenetben!");
            } else {
                bloodAnim = obj.GetComponent("Animator") as Animator;
                bloodAudioSource = obj.GetComponent<AudioSource>();
            }
        }
        // Needs a child named target; its position relative to this zone sets the direction the
        // head is thrown at death.
        target = gameObject.transform.Find("target").gameObject;
    }

    void Update() {
        if (Player.instance.lightOn) {
            if (soundZone.activeSelf) {
                sayZone.SetActive(false);
                soundZone.SetActive(false);
            }
        } else {
            if (!soundZone.activeSelf) {
                sayZone.SetActive(true);
                soundZone.SetActive(true);
            }
        }

        if (playerHere) {
            if (!Player.instance.lightOn) {
                if (myRoutine == null) {
                    myRoutine = StartCoroutine(AttackPlayer());
                }
            }
        }
        // Stopping the coroutine throws away both of its timers, so the next time the player is in
        // the dark here the full kill time starts over.
        if ((!playerHere)||(Player.instance.lightOn)) {
            if (myRoutine != null) {
                StopCoroutine(myRoutine);
                myRoutine = null;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player") {
            OnPlayerEnter();
        }
    }


    void OnTriggerExit2D(Collider2D collider) {
        // Exits reported while the player object is inactive are ignored, so playerHere stays set
        // after AttackPlayer hides the player.
        if ((collider.gameObject.tag == "Player") && (Player.instance.gameObject.activeSelf)) {
            OnPlayerExit();
        }
    }

    void OnPlayerEnter() {
        playerHere = true;
        // With dieAfterActivation set, entering with the light on deactivates this monster object,
        // which also ends its Update checks.
        if (dieAfterActivation && Player.instance.lightOn) {
            if (myRoutine != null) {
                StopCoroutine(myRoutine);
                myRoutine = null;
            }
            gameObject.SetActive(false);
        }
    }

    void OnPlayerExit() {
        playerHere = false;
    }

    IEnumerator AttackPlayer() {
        // Random wait between attackTime.x and attackTime.y; with the default (1, 2) and
        // Random.value 0.25 the next flash comes after 1.25 s.
        float waitForAttack = attackTime.x + (attackTime.y - attackTime.x) * UnityEngine.Random.value;
        float curKillTime = killTime;
        // Both timers count down by frame time; with the default killTime of 4 the player has
        // about four seconds of darkness, with a blood flash each time the random wait runs out.
        while (curKillTime > 0) {
            if (waitForAttack <= 0) {
                waitForAttack = attackTime.x + (attackTime.y - attackTime.x) * UnityEngine.Random.value;
                bloodAnim.SetTrigger("trigger");
                bloodAudioSource.Play();
            }
            waitForAttack -= Time.deltaTime;
            curKillTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        bloodAnim.SetTrigger("trigger");
        bloodAudioSource.Play();
        gameObject.GetComponent<AudioSource>().Play();
        Console.Log("PlayerDied!");
        // The player is looked up by tag and hidden, and a head instance appears two units above
        // it; the camera then follows the head.
        GameObject player = GameObject.FindWithTag("Player").gameObject;
        player.SetActive(false);
        GameObject head = Instantiate<GameObject>(playerHead);
        head.transform.position = player.transform.position + new Vector3(0, 2, 0);
        Rigidbody2D rBody = head.GetComponent("Rigidbody2D") as Rigidbody2D;
        //itt a kiirdetes.
        Vector2 theWay = target.transform.position - gameObject.transform.position;
        theWay.Normalize();
        theWay *= force;

        rBody.AddForce(theWay, ForceMode2D.Impulse);
        rBody.AddTorque(1f, ForceMode2D.Impulse);
        CamControll.instance.target = head;

        Debug.Log("Wait " + delay);
        // Waits delay seconds so the flying head can be seen before the game over scene replaces
        // the level.
        yield return new WaitForSeconds(delay);
        Debug.Log("loadScenes");
        SceneManager.LoadScene("gameOver");
    }
}
