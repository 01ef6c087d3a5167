/*
 * Makes a screenshot with a real alpha channel. It renders the main camera twice, once over solid
 * black and once over solid white, and works out each pixel's alpha from how much it changed
 * between the two renders. capture restores the camera's clear flags and background colour
 * afterward. captureScreenshot(string) captures the whole screen, writes it as PNG and destroys
 * the texture in a finally block.
 */
using System.IO;
using UnityEngine;

public class zzTransparencyCapture {
    public static Texture2D capture(Rect pRect) {
        //Capture has to be done twice: once with black as the BACKGROUND and the other with white.
        //That way alpha channel has to be calculated per pixel.
        Camera lCamera = Camera.main;
        CameraClearFlags lCameraClearFlags = lCamera.clearFlags;
        Color lBackgroundColor = lCamera.backgroundColor;

        lCamera.clearFlags = CameraClearFlags.SolidColor;
        lCamera.backgroundColor = Color.black;
        lCamera.Render();
        Texture2D lTextureBlack = captureView(pRect);
        lCamera.backgroundColor = Color.white;
        lCamera.Render();
        Texture2D lTextureWhite = captureView(pRect);

        // Pixels that read as fully clear in the black pass keep their white-pass colour; every
        // other pixel in the white texture is replaced by the computed colour.
        for (int i = 0; i < lTextureWhite.width; ++i) {
            for (int j = 0; j < lTextureWhite.height; ++j) {
                Color lColorBlack = lTextureBlack.GetPixel(i, j);
                Color lColorWhite = lTextureWhite.GetPixel(i, j);
                if (lColorBlack != Color.clear) {
                    lTextureWhite.SetPixel(i, j, getColor(lColorBlack, lColorWhite));
                }
            }
        }
        lTextureWhite.Apply();
        Texture2D lReturn = lTextureWhite;
        Object.DestroyImmediate(lTextureBlack);

        //Restore scene and game
        lCamera.backgroundColor = lBackgroundColor;
        lCamera.clearFlags = lCameraClearFlags;

        return lReturn;
    }

    public static Texture2D captureScreenshot() {
        return capture(new Rect(0.0f, 0.0f, Screen.width, Screen.height));
    }

    public static void captureScreenshot(string pFileName) {
        Texture2D lTextureScreenshot = captureScreenshot();
        try {
            using (FileStream lFileStream = new FileStream(pFileName, FileMode.Create)) {
                BinaryWriter lBinaryWriter = new BinaryWriter(lFileStream);
                lBinaryWriter.Write(lTextureScreenshot.EncodeToPNG());
            }
        } finally {
            Object.DestroyImmediate(lTextureScreenshot);
        }
    }

    private static Color getColor(Color pColorWhenBlack, Color pColorWhenWhite) {
        float lAlpha = getAlpha(pColorWhenBlack.r, pColorWhenWhite.r);
        // E.g. an opaque red pixel reads r 1 over both backgrounds, so alpha is 1 + 1 - 1 = 1. A
        // half-transparent white pixel reads 0.5 over black and 1 over white, so alpha is 0.5 and
        // its colour becomes 0.5 / 0.5 = 1.
        return new Color(
            pColorWhenBlack.r / lAlpha,
            pColorWhenBlack.g / lAlpha,
            pColorWhenBlack.b / lAlpha,
            lAlpha
        );
    }
    /// <summary>
    /// Only the red channel is used: a colour c with alpha a shows c*a over black and c*a + 1 - a
    /// over white, so their difference gives 1 - a.
    /// </summary>
    private static float getAlpha(float pColorWhenZero, float pColorWhenOne) {
        return 1.0f + pColorWhenZero - pColorWhenOne;
    }

    private static Texture2D captureView(Rect pRect) {
        Texture2D lTexture = new Texture2D((int)pRect.width, (int)pRect.height, TextureFormat.ARGB32, false);
        // ReadPixels copies from the currently active render target, which is why capture calls
        // Render right before each read.
        lTexture.ReadPixels(pRect, 0, 0, false);
        return lTexture;
    }
}
