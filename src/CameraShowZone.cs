/*
 * Runs a camera tour when the player enters. Player control is optionally suspended and the
 * camera's follow target is cleared. The main camera glides to each target in turn and rests there
 * for time seconds. It then glides back to the player plus CamControll's camOffset before the
 * target and control are restored. The showing flag stops a second entry from starting a tour
 * while one runs, and useOnce deactivates the zone afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShowZone : MonoBehaviour
{
    public GameObject[] targets;
    public float time = 3;
    public bool useOnce = true;
    public float nearDistance = 0.1f;
    public float speed = 10;
    public bool removePlayerControll = true;
    bool showing;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Starts a tour only when there is at least one target and no tour is running.
        if (collider.tag == "Player" && targets.Length > 0 && !showing)
        {
            StartCoroutine(CameraShow());
        }
    }

    IEnumerator CameraShow()
    {
        showing = true;
        if(removePlayerControll)
        TheGame.playerControll = false;

        GameObject originalTarget = CamControll.instance.target;
        // The target stays cleared for the whole tour and is only put back once the camera is over
        // the player again.
        CamControll.instance.target = null;

        for (int i = 0; i < targets.Length; i++)
        {
            // The hold timer only counts down while the camera is within nearDistance, so travel
            // time is not part of time.
            float targetTimer = time;
            while (true)
            {
                Vector2 camP = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y);
                Vector2 targP = new Vector2(targets[i].transform.position.x, targets[i].transform.position.y);
                float curDist = Vector2.Distance(camP, targP);
                if (curDist < nearDistance)
                {
                    // Snaps exactly onto the target's X and Y and keeps the camera's own Z.
                    Camera.main.transform.position = new Vector3(targets[i].transform.position.x, targets[i].transform.position.y, Camera.main.transform.position.z);
                    targetTimer -= Time.deltaTime;
                    if (targetTimer < 0)
                    {
                        break;
                    }
                }
                else
                {
                    Vector3 v3 = targets[i].transform.position - Camera.main.transform.position;
                    v3.z = 0;
                    v3.Normalize();
                    // Moves at speed units per second toward the target in the XY plane only, never
                    // past it.
                    Camera.main.transform.Translate(v3 * System.Math.Min(speed * Time.deltaTime, curDist), Space.Self);
                }
                // Yielding end of frame gives one step per rendered frame, and each step is scaled
                // by Time.deltaTime.
                yield return new WaitForEndOfFrame();
            }
        }

        while (true)
        {
            Vector2 camP = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y);
            Vector2 playerP = new Vector2(Player.instance.transform.position.x, Player.instance.transform.position.y);
            // The return point is the player shifted by camOffset. For example, a player at (5,2)
            // with offset (0,1) makes the camera aim at (5,3).
            playerP.x += CamControll.instance.camOffset.x;
            playerP.y += CamControll.instance.camOffset.y;
            float dist = Vector2.Distance(camP, playerP);
            if (dist < nearDistance)
            {
                break;
            }
            else
            {
                Vector2 v2 = playerP - camP;
                v2.Normalize();
                // As on the way out, the step is capped at the remaining distance so the camera
                // stops at the point instead of overshooting.
                Camera.main.transform.Translate(new Vector3(v2.x, v2.y,0) * System.Math.Min(speed * Time.deltaTime, dist));
            }
            yield return new WaitForEndOfFrame();
        }

        CamControll.instance.target = originalTarget;
        showing = false;
        if (removePlayerControll)
            TheGame.playerControll = true;

        // With useOnce false the zone stays active and can run the tour again on a later entry.
        if(useOnce)
        {
            gameObject.SetActive(false);
        }
    }
}
