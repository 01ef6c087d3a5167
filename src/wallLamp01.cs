/*
 * Controls a wall lamp with off, on and died child objects. While the lamp is intact, Kapcsolva
 * plays the switchOn animation; once it is broken, Kapcsolva only emits sparks. Die emits sparks
 * and glass, shows only the died child and plays the sound.
 */
using UnityEngine;

public class wallLamp01 : MonoBehaviour
{
    public ItemInfoText itemInfo;
    public ParticleSystem sparks;
    public ParticleSystem glass;
    public AudioSource aSource;

    public void Kapcsolva()
    {
        if (!gameObject.transform.Find("wallLamp01_died").gameObject.activeSelf)
        {
            Animator anim = (Animator)gameObject.GetComponent("Animator");
            anim.SetTrigger("switchOn");
        }
        else
            sparks.Emit(100);
    }

    public void Die()
    {
        sparks.Emit(100);
        glass.Emit(2);

        gameObject.transform.Find("wallLamp01_off").gameObject.SetActive(false);
        gameObject.transform.Find("wallLamp01_on").gameObject.SetActive(false);
        gameObject.transform.Find("wallLamp01_died").gameObject.SetActive(true);

        aSource.Play();
    }

}
