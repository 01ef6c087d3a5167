/*
 * Fires a random animation trigger. When torik is set, it breaks after a delay once the player
 * crosses a randomized horizontal distance, either approaching or leaving. Breaking detaches its
 * particles and sound so they outlive this object, shows enableObj, and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PokPete : MonoBehaviour
{
    public Animator animator;

    [Range(0, 10)]
    public float changeToMove = 0.5f;
    public bool torik=false;
    public bool odafele = true;
    bool visited = false;

    public float tavolsag = 10;
    public float tavRand = 4;
    public float delay = 3;
    public GameObject enableObj;
    public ParticleSystem[] particles;
    public AudioSource hatchSound;
    /// <summary>
    /// Starts at infinity, so the first frame in range counts as approaching.
    /// </summary>
    float preTav = Mathf.Infinity;

    private void Update()
    {
        if(Random.value < changeToMove * Time.deltaTime)
        {
            animator.SetTrigger("trigger");
        }

        if(torik && Player.instance != null)
        {
            float dist = Player.instance.transform.position.x - gameObject.transform.position.x;
            if(dist < 0)
            {
                dist *= -1;
            }

            if (dist < tavolsag)
            {
                visited = true;
                // Approach mode breaks while the player closes in inside tavolsag. Leave mode
                // needs an earlier visit and the player moving away outside it. Deactivation in
                // Tores stops any other pending delays.
                if (preTav > dist && odafele == true)
                {
                    StartCoroutine(DelayedToresEnum(delay));
                }
            }
            else
            {
                if(preTav < dist && odafele == false && visited == true)
                {
                    StartCoroutine(DelayedToresEnum(delay));
                }
            }

            preTav = dist;
        }
    }

    IEnumerator DelayedToresEnum(float time)
    {
        yield return new WaitForSeconds(time);
        Tores();
    }

    void Start()
    {
        // tavolsag 10 with tavRand 4 becomes a value from 8 up to 12.
        tavolsag += (tavRand * Random.value - tavRand * 0.5f);
        if (Random.value > 0.5f)
        {
            odafele = false;
        }
    }

    public void Tores()
    {
        for(int i = 0; i < particles.Length; i++)
        {
            // Unparented so that deactivating this object does not hide them; each is destroyed 5
            // s later.
            particles[i].gameObject.transform.SetParent(null);

            Destroy(particles[i].gameObject, 5);
            particles[i].Play();
        }
        hatchSound.gameObject.transform.SetParent(null);

        Destroy(hatchSound.gameObject, 5);
        hatchSound.Play();

        if (enableObj != null)
        {
            enableObj.SetActive(true);

            // The SmallSpider is flipped when the player is to the right.
            if (Player.instance.transform.position.x > gameObject.transform.position.x)
            {
                enableObj.GetComponentInChildren<SmallSpider>().Megfordul();
            }
        }
        gameObject.SetActive(false);
    }
}
