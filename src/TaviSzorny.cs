/*
 * Runs a creature with two states. In Tetlen it randomly fires "tuske" and waits for
 * TaviCsap.dogsKilled to exceed 3, then switches to Ottvan and shows its dialogue. In Ottvan it
 * randomly fires "ful", "szaj" and "tuske". GoBack resets the kill count, returns to Tetlen and
 * stores a "dogsKilled" special save.
 */
using UnityEngine;

public class TaviSzorny : MonoBehaviour
{
    public enum State
    {
        Tetlen,
        Ottvan
    }

    private Animator myAnim;
    public State state;
    public float fulMozgatChance = 0.1f;
    public float szajMozgatChance = 0.1f;
    public float tuskeMozgatChance = 0.1f;
    public GameObject myDialoge;
	void Start ()
    {
        myAnim = gameObject.GetComponent<Animator>();
        if (myAnim == null)
        {
            Debug.Log("<color=red>There is no Animator component on TaviSzorny</color>");
        }
        SetState(state);
    }
    void SetState(State toState)
    {
        state = toState;
        switch (toState)
        {
            case State.Tetlen:
                myAnim.SetInteger("state", 0);
                break;
            case State.Ottvan:
                myAnim.SetInteger("state", 1);
                break;
            default:
                break;
        }
    }
    void Update()
    {
        switch (state)
        {
            case State.Tetlen:
                TryTuskeMozgat();
                CheckDogs();
                break;
            case State.Ottvan:
                TryFulMozgat();
                TrySzajMozgat();
                TryTuskeMozgat();
                break;
            default:
                break;
        }
    }
    void CheckDogs()
    {
        // More than 3 means the fourth End call opens the encounter.
        if (TaviCsap.dogsKilled > 3)
        {
            SetState(State.Ottvan);
            myDialoge.SetActive(true);
        }
    }
    public void EnableDialoge()
    {
        myDialoge.SetActive(true);
    }
    void TryFulMozgat()
    {
        // A per-second rate: 0.1 fires about once every ten seconds on average.
        if (Random.value < fulMozgatChance * Time.deltaTime)
        {
            myAnim.SetTrigger("ful");
        }
    }
    public void GoBack()
    {
        // Resetting the count first keeps CheckDogs from switching back to Ottvan on the next
        // frame.
        TaviCsap.dogsKilled = 0;
        SetState(State.Tetlen);
        TheGame.curSave.AddSpecialSave("dogsKilled", "true");
    }
    void TrySzajMozgat()
    {
        if (Random.value < szajMozgatChance * Time.deltaTime)
        {
            myAnim.SetTrigger("szaj");
        }
    }
    void TryTuskeMozgat()
    {
        if (Random.value < tuskeMozgatChance * Time.deltaTime)
        {
            myAnim.SetTrigger("tuske");
        }
    }
}
