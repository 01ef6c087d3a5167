/*
 * An enemy that hides in GUMO until the player comes within unhideDistance, then stands in IDLE.
 * From IDLE it attacks inside attackDistance and hides again beyond unhideDistance plus 5. Weapon
 * triggers cost health and cause a timed SEBZODES state. Reaching zero health drops items and
 * starts DIE, where the detached parts fade out. SetState writes the state and applies animator,
 * audio and relocation effects. Update calls per-state checks that call SetState back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FaKez : MonoBehaviour
{
    /// <summary>
    /// Animator "state" is 0 for IDLE and CONFUSED, 1 for GUMO and SEBZODES, and 2 for TAMAD. DIE
    /// leaves the animator value unchanged.
    /// </summary>
    public enum State { IDLE, GUMO, SEBZODES, TAMAD, CONFUSED, DIE}

    public Animator myAnim;
    public State state = State.GUMO;
    /// <summary>
    /// Hiding uses unhideDistance + 5, so with 10 the enemy unhides under 10 and hides over 15.
    /// This gap keeps it from toggling when the player stands at one threshold.
    /// </summary>
    public float unhideDistance = 10f;
    public float attackDistance = 5f;
    public float sebzesTime = 3f;
    float sebzesTimer;
    [Range(0f, 100f)]
    float deConfuseChance = 30f;
    /// <summary>
    /// Parts that are detached and faded on death. Each needs a SpriteRenderer, a Collider2D and a
    /// Rigidbody2D.
    /// </summary>
    public GameObject[] tagok;
    public int health = 3;
    public int damage = 1;

    public bool dropGally = true;
    /// <summary>
    /// Number of gally items dropped, lowered by DropWood to respect the cap. The lowered value is
    /// kept on this field.
    /// </summary>
    public int gallyakSzama = 12;


    [Header("---CHANGE LOCATION---")]
    public bool changeLocation;
    public float randomDistance;
    /// <summary>
    /// Relocation always picks from around this original position, so repeated moves do not drift.
    /// </summary>
    private Vector3 origPos;

    [Header("---AUDIO---")]
    public AudioSource bujikAudio;
    public AudioClip faKoppanas;
    public AudioSource tamadAudio;
    public AudioSource koppanAudio;
    public AudioClip elobujik;
    public AudioClip faTorik;
    /// <summary>
    /// Toggled off and on to restart the particle effect.
    /// </summary>
    public GameObject particlesObj;

    // Start is called before the first frame update
    void Start()
    {
        origPos = this.gameObject.transform.position;
        SetState(state);
    }
    /// <summary>
    /// GUMO and SEBZODES each start a relocation coroutine that waits 1 s. SEBZODES also starts the
    /// damage timer and plays the hit sound at a pitch between 0.9 and 1.1.
    /// </summary>
    public void SetState(State toState)
    {
        state = toState;
        switch (toState)
        {
            case State.IDLE:
                myAnim.SetInteger("state", 0);
                break;
            case State.GUMO:
                myAnim.SetInteger("state", 1);
                StartCoroutine(ChangeLocation(1f));
                break;
            case State.SEBZODES:
                StartCoroutine(ChangeLocation(1f));
                myAnim.SetInteger("state", 1);
                sebzesTimer = sebzesTime;
                if (koppanAudio.clip != faKoppanas) koppanAudio.clip = faKoppanas;
                koppanAudio.pitch = 0.9f+Random.value*0.2f;
                koppanAudio.Play();
                if(health!=0)bujikAudio.Play();
                break;
            case State.TAMAD:
                myAnim.SetInteger("state", 2);
                break;
            case State.CONFUSED:
                myAnim.SetInteger("state", 0);
                break;
            case State.DIE:
                break;
            default:
                Debug.Log("Ismeretlen FaKez state:" + toState.ToString());
                break;
        }
    }
    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case State.IDLE:
                HideCheck();
                CheckTurn();
                break;
            case State.GUMO:
                UnhideCheck();
                break;
            case State.SEBZODES:
                // When the damage timer expires, the enemy returns to IDLE with the unhide sound
                // and particles.
                sebzesTimer -= Time.deltaTime;
                if (sebzesTimer < 0)
                {
                    SetState(State.IDLE);
                    bujikAudio.clip = elobujik;
                    bujikAudio.Play();
                    particlesObj.SetActive(false);
                    particlesObj.SetActive(true);
                }
                break;
            case State.TAMAD:
                Tamad();
                CheckTurn();
                break;
            case State.CONFUSED:
                Confused();
                break;
            case State.DIE:
                Dieing();
                break;
            default:
                Debug.Log("Ismeretlen FaKez state: " + state.ToString());
                break;
        }
    }
    /// <summary>
    /// A positive eredmeny means the player is left of the enemy. SeeLeft is true when localScale.x
    /// &gt; 0, and the enemy flips whenever it faces away. This requires Player.instance.
    /// </summary>
    void CheckTurn()
    {
        float eredmeny = this.gameObject.transform.position.x - Player.instance.transform.position.x;
        if((eredmeny > 0 && !SeeLeft()) || (eredmeny < 0 && SeeLeft()))
        {
            Megfordul();
        }
    }
    /// <summary>
    /// Negates x only, keeping the scale's magnitude.
    /// </summary>
    void Megfordul()
    {
        Vector3 newScale = this.gameObject.transform.localScale;
        newScale.x = newScale.x*-1;
        this.gameObject.transform.localScale= newScale;
    }
    bool SeeLeft()
	{
        if (this.gameObject.transform.localScale.x > 0)
            return true;
        else return false;
	}
    void Confused()
	{
        if(Random.value*100 < deConfuseChance*Time.deltaTime)
		{
            SetState(State.IDLE);
		}
	}
    /// <summary>
    /// Fades each part's alpha by 0.5 per second, taking 2 s from full opacity. The object is
    /// deactivated on the first frame in which every part is fully transparent, which is
    /// immediately if tagok is empty.
    /// </summary>
    void Dieing()
	{
        bool elsotet = true;
        for (int i = 0; i < tagok.Length; i++)
        {
            Color col = tagok[i].GetComponent<SpriteRenderer>().color;
            if (col.a > 0f) 
            {
                elsotet = false;
                col.a -= Time.deltaTime * 0.5f;
                if (col.a < 0f)
                {
                    col.a = 0f;
                }
                tagok[i].GetComponent<SpriteRenderer>().color = col;
            }
        }
        if(elsotet)
        {
            this.gameObject.SetActive(false);
        }
	}
    void PlayTamadHang()
	{
        tamadAudio.Play();
	}
    /// <summary>
    /// After the delay, when enabled, it picks an x within plus or minus randomDistance of origPos.
    /// Spots within 4 units of an ajto-tagged collider are rejected. Once counter exceeds 10, the
    /// next pick is accepted anyway, for at most 12 tries.
    /// </summary>
    IEnumerator ChangeLocation(float delay)
	{
        
        yield return new WaitForSeconds(delay);
        if (changeLocation)
        {
            Vector3 tryPos = origPos;
            int counter = 0;
            while(true)
            {
                Vector3 testPos = tryPos;
                testPos.x += Random.value * randomDistance * 2f - randomDistance;
                if (!isHereDoor(testPos) || counter > 10)
                {
                    tryPos = testPos;
                    break;
				}
                counter++;
			}
            this.gameObject.transform.position=tryPos;
        }
	}
    bool isHereDoor(Vector3 tryPos)
	{
        RaycastHit2D[] hits = Physics2D.CircleCastAll(tryPos, 4, Vector2.zero, 0);
        bool eredmeny = false;
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.tag == "ajto")
            {
                eredmeny = true;
                break;
            }
        }
        return eredmeny;
    }
    /// <summary>
    /// Falls back to IDLE when the player is gone or farther than attackDistance.
    /// </summary>
    void Tamad()
	{
        if(Player.instance==null)
        {
            SetState(State.IDLE);
            return;
        }

        float distance = Vector3.Distance(this.gameObject.transform.position, Player.instance.transform.position);
        if(distance > attackDistance)
		{
            SetState(State.IDLE);
		}
	}
    /// <summary>
    /// Applies damage only while in TAMAD, then goes CONFUSED and sets the rootDamage achievement
    /// flag.
    /// </summary>
    private void PlayerHurt(Collision2D collision)
    {
        if (collision.collider.tag == "Player" && state == State.TAMAD)
        {
            Player.instance.AddDamage(damage);
            SetState(State.CONFUSED);
            TheGame.curSave.achSave.rootDamage = true;
            Debug.Log("<b><color=red>RootDamage Achivement Failed!</color></b>");
        }
    }
    void UnhideCheck()
	{
        // Unhiding plays the unhide sound at normal pitch and restarts the particles.
        if(Player.instance!=null && Vector3.Distance(Player.instance.transform.position, this.gameObject.transform.position)<unhideDistance)
		{
            SetState(State.IDLE);
            bujikAudio.clip = elobujik;
            bujikAudio.pitch = 1f;
            bujikAudio.Play();
            particlesObj.SetActive(false);
            particlesObj.SetActive(true);
        }
    }
    /// <summary>
    /// A missing player leaves the enemy in IDLE.
    /// </summary>
    void HideCheck()
    {
        if(Player.instance!=null)
        {
            float distance = Vector3.Distance(Player.instance.transform.position, this.gameObject.transform.position);
            if(distance > unhideDistance + 5f)
            {
                SetState(State.GUMO);
                bujikAudio.clip = elobujik;
                bujikAudio.pitch = 1f;
                bujikAudio.Play();
            }
            else if(distance<attackDistance)
            {
                SetState(State.TAMAD);
            }
        }
    }
    /// <summary>
    /// Only IDLE, TAMAD and CONFUSED take damage, so SEBZODES acts as a sebzesTime-long grace
    /// period. Colliders tagged fegyver need a Weapon component.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.tag == "fegyver")
        {
            if(state == State.IDLE || state == State.TAMAD || state == State.CONFUSED)
            {
                if (collider.GetComponent<Weapon>().attack)
                {
                    
                    health -= collider.GetComponent<Weapon>().damage;
                    if (health < 1)
                    {
                        DropWood();
                        Die();
                    }
                    else SetState(State.SEBZODES);
                }
            }
        }
    }
    /// <summary>
    /// Total wood is capped at 40, counting gally as 1 and kotelLetra as 10. Example: 3 gally plus
    /// 3 kotelLetra is 33, so a drop of 12 is cut to 7. At 40 or more, nothing is added.
    /// </summary>
    void DropWood()
    {
        if(!dropGally)return;

        int countWood = 0;
        if(Inventory.instance.HaveItem("gally"))countWood+=Inventory.instance.GetItem("gally").count;
        if(Inventory.instance.HaveItem("kotelLetra"))countWood+=Inventory.instance.GetItem("kotelLetra").count*10;
        if(countWood >= 40)return;
        if(countWood > 40-gallyakSzama)gallyakSzama=40-countWood;

        Item droppedWood = TheGame.instance.GetItem("gally");
        droppedWood.count = gallyakSzama;
        Inventory.instance.AddItem(droppedWood);
    }
    /// <summary>
    /// Items are dropped before this call, and the DIE state stops all other per-frame logic.
    /// </summary>
    void Die()
    {
        SetState(State.DIE);
        DetachTags();
        koppanAudio.clip = faTorik;
        koppanAudio.Play();
    }
    /// <summary>
    /// The animator is disabled so it no longer drives the parts. Each part becomes a solid dynamic
    /// body that ignores the player and every part, itself included. It is reparented to the root
    /// with its world pose kept and pushed by a random force: x in [-5, 0) and y in [-5, 5).
    /// </summary>
    void DetachTags()
    {
        myAnim.enabled = false;
        for (int i = 0; i < tagok.Length; i++)
        {
            Collider2D coll = tagok[i].GetComponent<Collider2D>();
            coll.isTrigger = false;
            tagok[i].transform.SetParent(this.gameObject.transform, true);
            Physics2D.IgnoreCollision(coll, Player.instance.GetComponent<Collider2D>());
            for(int j = 0; j < tagok.Length; j++)
            {
                Physics2D.IgnoreCollision(coll, tagok[j].GetComponent<Collider2D>());
            }
            tagok[i].GetComponent<Rigidbody2D>().isKinematic = false;
            tagok[i].GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(Random.value*5 - 5f, Random.value * 10 - 5f), new Vector2(Random.value, Random.value));
            
        }
    }
}
