/*
 * Waits delay seconds after the player enters, then takes away control and pins the camera to an
 * object placed at the player's position. Two seconds later it calls CamControll's Blinks, and one
 * second after that it loads the gameOver scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeadZone : MonoBehaviour
{
    public float delay;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            StartCoroutine(PlayerEnter());
        }
    }

    IEnumerator PlayerEnter()
    {
        yield return new WaitForSeconds(delay);
        TheGame.playerControll = false;
        GameObject posObj = Instantiate(new GameObject("target"));
        posObj.transform.position = Player.instance.transform.position;
        CamControll.instance.target = posObj;
        yield return new WaitForSeconds(2);
        CamControll.instance.Blinks(true);
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("gameOver"); 
    }
}
