/*
 * When Z is released, captures the screen at the end of that frame and fits it to 300 by 300
 * through GameSaver. The full-size texture is destroyed, and the resized one is shown on
 * meshRenderer's material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenshotTest : MonoBehaviour
{
    public MeshRenderer meshRenderer;

    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.Z))
        {
            Debug.Log("Make screenshot!");
            StartCoroutine(SetScreen());
        }
    }

    IEnumerator SetScreen()
    {
        // Waiting for the end of the frame lets rendering finish before the capture.
        yield return new WaitForEndOfFrame();
        Texture2D origScreen = GameSaver.MakeScreenshot();
        Texture2D resizedScreen = GameSaver.Texture2DFitTo(300,300,origScreen);
        Destroy(origScreen);
        meshRenderer.material.mainTexture = resizedScreen;
    }
}
