/*
 * Controls a gas trap with flames and lights. Player contact with the flames while
 * platformCollider is solid disables the fire and escape colliders and starts the player's ignite
 * routine. StartDisable and EndDisable shut the trap down in two steps: the first locks player
 * control, triggers each light's "elalszik" animation and disables the lever collider; the second
 * restores control, hides the lights and the gas sound, and swaps the lever for gazKarFake.
 */
using UnityEngine;

public class MumusGaz : MonoBehaviour {

    public Collider2D platformCollider;

    public Light[] lights;
    public ParticleSystem[] particles;
    public Collider2D[] fireColliders;

    public GameObject gazKar;
    public GameObject gazKarFake;

    private float particleLifeTime;
    private Color particleColor;
    private float lightIntensity;

    public GameObject[] kisTuzek;

    public Collider2D[] escapeColliders;

    public GameObject gazHang;

    #region lángsebzés
    public void SomethingAtFlames(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            // Acts only while platformCollider is solid, not a trigger.
            if (!platformCollider.isTrigger)
            {
                for (int i = 0; i < fireColliders.Length; i++)
                {
                    fireColliders[i].enabled = false;
                }

                for (int i = 0; i < escapeColliders.Length; i++)
                {
                    escapeColliders[i].enabled = false;
                }

                StartCoroutine(Player.instance.IgniteNikiRoutine());
            }

        }
    }
    #endregion

    public void StartDisable()
    {
        Debug.Log("GasDisable Start");
        TheGame.playerControll = false;

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].transform.parent.GetComponent<Animator>().SetTrigger("elalszik");
        }

        gazKar.GetComponent<Collider2D>().enabled = false;
    }

    public void EndDisable()
    {
        Debug.Log("GasDisable Finish");
        TheGame.playerControll = true;

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].transform.parent.gameObject.SetActive(false);

        }

        gazHang.SetActive(false);

        gazKar.SetActive(false);
        gazKarFake.SetActive(true);
    }
}
