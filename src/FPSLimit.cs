/*
 * On Awake, asks for 60 frames per second, syncs to every vertical blank and keeps the screen from
 * sleeping.
 */
using UnityEngine;

public class FPSLimit : MonoBehaviour {

    void Awake()
    {
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 1;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
