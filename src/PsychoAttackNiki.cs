/*
 * Plays a timed scripted encounter when the player enters this trigger. It swaps scene element
 * groups, shows speech zones in turn and makes the PsychoFater aggressive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PsychoAttackNiki : MonoBehaviour
{
    public PsychoFater fater;

    public GameObject szidasSayZone;
    public GameObject gyereIdeSayZone;
    public GameObject lanyVagyokSayZone;
    public GameObject NefeleseljSayZone;

    public GameObject disableElements;
    public GameObject enableElements;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player") StartCoroutine(Scene());
    }

	IEnumerator Scene ()
	{
        disableElements.SetActive(false);
        enableElements.SetActive(true);
        // Disabling the trigger stops later entries from starting the sequence again.
        GetComponent<Collider2D>().enabled = false;
        
        szidasSayZone.SetActive(true);
        CamControll.instance.CameraShake();

        // Timeline from entry: idle at 2 s, walk toward (-10, 0) at 3 s, then speech zones at 5, 6
        // and 8 s.
        yield return new WaitForSeconds(2);

        fater.SetState(PsychoFater.State.IDLE);

        yield return new WaitForSeconds(1);

        fater.WalkTo(new Vector2(-10, 0));
        fater.agressive = true;
        CamControll.instance.CameraShake();

        yield return new WaitForSeconds(2);

        gyereIdeSayZone.SetActive(true);

        yield return new WaitForSeconds(1);

        lanyVagyokSayZone.SetActive(true);

        yield return new WaitForSeconds(2);

        NefeleseljSayZone.SetActive(true);
    }
}
