/*
 * Writes the running game to disk as an encrypted binary file, and provides texture helpers for
 * screenshots. AutoSave, QuickSave and CustomeSave all go through SaveGame(type, name). That
 * method fills the shared TheGame.curSave, prunes old auto or quick files, and serializes curSave
 * with BinaryFormatter. It then encrypts the bytes with Security.Encrypt and writes them under
 * persistentDataPath/Saves. The other SaveGame overload writes a ready SavedGame the same way, but
 * only when TheGame.canSave is set. MakeScreenshot captures the screen and Texture2DFitTo shrinks
 * it, averaging pixel blocks with GetAvargeColor.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Xml;

public class GameSaver : MonoBehaviour
{
    //BASIC FUNCTIONS-----------------------------------------------------------------------------
    public void AutoSave()
    {
        Console.Log("AutoSave");
        // The name passed here only becomes the displayed saveName (AUTO - time); SaveGame names
        // the file itself auto_ plus the date stamp.
        SaveGame(SavedGame.SaveType.Auto, "auto");
    }

    //BASIC FUNCTIONS-----------------------------------------------------------------------------
    public void QuickSave()
    {
        Console.Log("QuickSave");
        SaveGame(SavedGame.SaveType.Quick, "quick");
    }

    //BASIC FUNCTIONS-----------------------------------------------------------------------------
    public void CustomeSave(string fileName)
    {
        Console.Log("CustomeSave");
        // Unlike auto and quick saves, fileName here also starts the name of the file on disk,
        // followed directly by the date stamp.
        SaveGame(SavedGame.SaveType.Custome, fileName);
    }

    public void SaveGame(SavedGame save)
    {
        TheGame.instance.GameMessageOn(Languange.GetText (Languange.GetMD5("Saving..."), Options.instance.languange));

        // When saving is not allowed, nothing is written and TheGame.saving is left untouched, but
        // the Saving... message above has already been shown.
        if (TheGame.canSave)
        {
            TheGame.saving = true;
            // Slashes and colons become dashes and spaces become underscores so the date can sit
            // in a file name; the exact text follows the current culture's date format.
            string date = save.date.ToString();
            date = date.Replace("/", "-");
            date = date.Replace(":", "-");
            date = date.Replace(" ", "_");

            string destination = Application.persistentDataPath;

            string streamdest = destination;
            // Only the other overload creates the Saves folder.
            streamdest = streamdest + "/Saves/" + save.saveName + date + ".sav";

            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            bf.Serialize(ms, save);
            byte[] encryptedData = Security.Encrypt(ms.ToArray());
            FileStream file = File.Create(streamdest);
            file.Write(encryptedData, 0, encryptedData.Length);
            file.Close();

            TheGame.saving = false;
        }
        else
        {
            TheGame.instance.GameMessage("You Can't save now.", 3f);
        }
    }

    public void SaveGame(SavedGame.SaveType saveType, string fileName)
    {
        TheGame.instance.GameMessage(Languange.GetText(Languange.GetMD5("Saving..."), Options.instance.languange), 3f);

        TheGame.saving = true;
        StartCoroutine(TheGame.instance.SaveLogoEnum(3f));

        // Only custom saves call TheGame.SaveAll before curSave is filled; auto and quick saves
        // write curSave as it already stands, plus the fields set below.
        if (saveType == SavedGame.SaveType.Custome)
        {
            TheGame.SaveAll();
        }

        // curSave is shared through TheGame, so these assignments change it for every other reader
        // of TheGame.curSave, not just for this file.
        TheGame.curSave.saveType = saveType;
        TheGame.curSave.date = System.DateTime.Now;
        TheGame.curSave.sceneName = SceneManager.GetActiveScene().name;
        TheGame.curSave.playerPosX = Player.instance.transform.position.x;
        TheGame.curSave.playerPosY = Player.instance.transform.position.y;
        TheGame.curSave.playerPosZ = Player.instance.transform.position.z;

        string saveTime = TheGame.curSave.date.ToShortTimeString();
        saveTime = saveTime.Replace("\"", ":");
        saveTime = saveTime.ToUpper();

        // For example, fileName quick at 5:07 PM gives QUICK - 5:07 PM, if the culture prints
        // short times that way.
        TheGame.curSave.saveName = fileName.ToUpper() + " - " + saveTime;

        string destination = Application.persistentDataPath;
        destination += "/Saves";
        // The folder is created on first use so that GetFiles and File.Create below have a
        // directory to work in.
        if (!Directory.Exists(destination))
        { 
            Directory.CreateDirectory(destination);
        }

        DirectoryInfo dir = new DirectoryInfo(destination);
        FileInfo[] info = null;

        // This is the same file-name-safe stamp as in the other overload, but it is taken from the
        // clock again rather than from curSave.date.
        string date = System.DateTime.Now.ToString();
        date = date.Replace("/", "-");
        date = date.Replace(":", "-");
        date = date.Replace(" ", "_");

        switch (saveType)
        {
            case SavedGame.SaveType.Auto:
                info = dir.GetFiles("auto*.sav");
                // While more than two auto files exist, a linear scan finds the earliest
                // CreationTime, deletes that file and re-reads the list; with five files this
                // deletes three, so at most three remain once the new one is written.
                while (info.Length > 2)
                {
                    FileInfo file = info[0];
                    for(int i = 1; i<info.Length; i++)
                    {
                        if (file.CreationTime > info[i].CreationTime)
                        {
                            file = info[i];
                        }
                    }
                    file.Delete();
                    info = dir.GetFiles("auto*.sav");
                }
                fileName = "auto_" + date + ".sav";
                break;
            case SavedGame.SaveType.Quick:
                // Quick saves are pruned the same way, down to two quick*.sav files before the new
                // one is added.
                info = dir.GetFiles("quick*.sav");
                while (info.Length > 2)
                {
                    FileInfo file = info[0];
                    for (int i = 1; i < info.Length; i++)
                    {
                        if (file.CreationTime > info[i].CreationTime)
                        {
                            file = info[i];
                        }
                    }
                    file.Delete();
                    info = dir.GetFiles("quick*.sav");
                }
                fileName = "quick_" + date + ".sav";
                break;
            case SavedGame.SaveType.Custome:
                // Custom names get no separator before the stamp and no pruning, so each custom
                // save adds a new file.
                fileName = fileName + date + ".sav";
                break;
        }

        // The save is serialized to memory first so the whole buffer is encrypted in one call; the
        // file holds only the encrypted bytes.
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();

        bf.Serialize(ms, TheGame.curSave);
        byte[] encryptedData = Security.Encrypt(ms.ToArray());
        FileStream file2 = File.Create(destination + "/" + fileName);
        file2.Write(encryptedData, 0, encryptedData.Length);
        file2.Close();

        TheGame.saving = false;

        TheGame.instance.GameMessage(Languange.GetText(Languange.GetMD5("Game saved."), Options.instance.languange), 3f);
    }

    public static string XmlToString(XmlDocument xmlDoc)
    {
        System.IO.StringWriter sw = new System.IO.StringWriter();
        // XmlTextWriter's default formatting adds no indentation, so the string keeps the document
        // on as few lines as it already has.
        System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(sw);
        xmlDoc.WriteTo(xw);
        return sw.ToString();
    }

    public static Texture2D Texture2DFitTo(int width, int height, Texture2D texture)
    {
        Vector2 ratio = Vector2.one;
        ratio.x = (float)width / texture.width;
        ratio.y = (float)height / texture.height;

        float finalRatio;
        // Taking the smaller ratio keeps the aspect ratio and fits both sides inside the box; for
        // example, 1920x1080 into 480x480 gives 0.25 and about 0.444, so 0.25 wins and the result
        // is 480x270.
        if (ratio.x < ratio.y)
        {
            finalRatio = ratio.x;
        }
        else
        {
            finalRatio = ratio.y;
        }
        Texture2D result = new Texture2D(Mathf.FloorToInt(texture.width * finalRatio), Mathf.FloorToInt(texture.height * finalRatio));
        // Each result pixel averages a block of source pixels convert.x by convert.y in size, e.g.
        // a 4x4 block at ratio 0.25. When the texture is scaled up, convert is below 1 and the
        // block is the single source pixel under the result pixel.
        Vector2 convert = new Vector2((float)texture.width / result.width, (float)texture.height / result.height);
        for (int x = 0; x < result.width; x++)
        {
            for (int y = 0; y < result.height; y++)
            {
                Color[] colors = texture.GetPixels(Mathf.FloorToInt(x * convert.x), Mathf.FloorToInt(y * convert.y),
                    Math.Max(1, Mathf.FloorToInt(convert.x)), Math.Max(1, Mathf.FloorToInt(convert.y)));
                Color avrageColor = GetAvargeColor(colors);
                result.SetPixel(x, y, avrageColor);
            }
        }
        result.Apply();
        return result;
    }

    /// <summary>
    /// Each channel, alpha included, is averaged over all the colours; an empty array divides zero
    /// by zero and gives NaN channels.
    /// </summary>
    public static Color GetAvargeColor(Color[] colors)
    {
        float r = 0;
        float g = 0;
        float b = 0;
        float a = 0;
        for (int i = 0; i < colors.Length; i++)
        {
            r += colors[i].r;
            g += colors[i].g;
            b += colors[i].b;
            a += colors[i].a;
        }
        r /= colors.Length;
        g /= colors.Length;
        b /= colors.Length;
        a /= colors.Length;
        Color color = new Color(r, g, b, a);
        return color;
    }

    public static Texture2D MakeScreenshot()
    {
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height);
        // ReadPixels copies from the active render target into the new texture, starting at its
        // bottom-left corner.
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Every pixel's alpha is forced to 1 so the capture is opaque, whatever alpha the render
        // target held.
        for (int x = 0; x < screenShot.width; x++)
        {
            for (int y = 0; y < screenShot.height; y++)
            {
                Color color = screenShot.GetPixel(x, y);
                color.a = 1;
                screenShot.SetPixel(x, y, color);
            }
        }
        screenShot.Apply();
        return screenShot;
    }
}
