/*
 * Turns a cabinet into an attacking one when an "enemy"-tagged object whose Mumus is in state
 * Szokik enters its trigger. The cabinet objects are swapped for mumusSzekreny, the effects, zone
 * triggers and sounds start, and the shaker, shockwave and heartbeat coroutines begin. Update
 * keeps playerDistance, the player's horizontal distance divided by 40, which drives the fades,
 * the heartbeat and the shockwave. The zone trigger handlers activate their zone group on player
 * contact.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MumusFoSzekreny : MonoBehaviour {

    public GameObject openSzekreny;
    public GameObject closedSzekreny;
    public ParticleSystem smokeParticles;
    public GameObject rongyok;
    public ObjectShaker objShaker;
    public GameObject mumusKez;
    public GameObject shockWawe;

    public AudioSource heartBeat;
    public AudioSource gameOverTheme;
    private float playerDistance;

    public Image bloodEye;

    public GameObject leftZones;
    public GameObject rightZones;

    public GameObject leftZoneTrigger;
    public GameObject rightZoneTrigger;

    public GameObject antiSaveZone;

    public GameObject mumusSzekreny;

    public AudioSource razkodasHang;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "enemy")
        {
            var mumus = collider.GetComponent<Mumus>();

            if(mumus != null)
            {
                if(mumus.state == Mumus.MumusState.Szokik)
                {
                    openSzekreny.SetActive(false);
                    closedSzekreny.SetActive(false);

                    mumusSzekreny.SetActive(true);


                    smokeParticles.Play();

                    rongyok.SetActive(true);

                    leftZoneTrigger.SetActive(true);
                    rightZoneTrigger.SetActive(true);

                    StartCoroutine(ObjShakerRoutine());
                    mumusKez.SetActive(true);

                    antiSaveZone.SetActive(true);

                    shockWawe.SetActive(true);
                    StartCoroutine(ShockWaweRoutine());

                    CamControll.instance.CameraShake();

                    StartCoroutine(HeartBeatEnum());

                    gameOverTheme.Play();
                    razkodasHang.Play();
                }
            }
        }
    }

    private void Update()
    {
        if (Player.instance == null)//ha null, akkor a player meghalt metódus miatt
        {
            return;
        }

        // Only the horizontal gap counts, made positive and scaled by 1/40: a player 10 units to
        // the right gives -10, then 10, then 0.25.
        playerDistance = (this.gameObject.transform.position.x - Player.instance.transform.position.x);

        if(playerDistance < 0)
        {
            playerDistance *= -1;
        }

        playerDistance /= 40;

        // Fades apply only while the game-over theme plays; at a distance of 0.25 the volume is (1
        // - 0.25) * 0.5 = 0.375 and the overlay alpha 0.1875, and at 40 units both reach 0.
        if (gameOverTheme.isPlaying)
        {
            gameOverTheme.volume = (1 - playerDistance) * 0.5f;


            Color col = Color.white;
            col.a = (1 - playerDistance) * 0.25f;
            bloodEye.color = col;
        }

    }

    /// <summary>
    /// Loops with no exit, and each beat reads the current playerDistance: at 0.25 the volume is
    /// 0.95 and the next beat comes after 0.25 * 2 + 0.5 = 1 second, so a closer player hears
    /// louder, faster beats.
    /// </summary>
    IEnumerator HeartBeatEnum()
    {
        while (true)
        {
            heartBeat.volume = (1.2f - playerDistance);
            heartBeat.Play();
            yield return new WaitForSeconds(playerDistance * 2 + 0.5f);
        }
    }

    #region levegotriggerek
    public void LeftZoneTrigged(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            leftZones.SetActive(true);
            leftZoneTrigger.SetActive(false);
        }
    }

    public void RightZoneTrigged(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            rightZones.SetActive(true);
            rightZoneTrigger.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Waits playerDistance seconds, read when the routine starts, then pushes the player away from
    /// the cabinet; 4000 / 80 is integer division, giving 50 upward, and the 6000 sideways part is
    /// scaled by distance, so 0.25 gives 1500.
    /// </summary>
    IEnumerator ShockWaweRoutine()
    {
        yield return new WaitForSeconds(playerDistance);
        if (Player.instance == null)
        {
            yield break;
        }

        Vector2 force = new Vector2(6000, 4000 / 80);

        force.x *= playerDistance;


        if(Player.instance.transform.position.x < this.gameObject.transform.position.x)
        {
            force.x *= -1;
        }

        Player.instance.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);

    }

    IEnumerator ObjShakerRoutine()
    {
        while (true)
        {

            objShaker.Shake();
            yield return new WaitForSeconds(Random.value * 3f);
        }
    }

}
