/*
 * Finds, reads and starts saved games kept as .sav files in a Saves folder under
 * persistentDataPath. GetSaves passes each file's bytes through Security.Decrypt, deserializes
 * them into SavedGame with BinaryFormatter and sorts them newest first by date. LoadSave sets
 * TheGame.loading and keeps the save in the static loadingSave, which outlives the scene change.
 * It then removes the current TheGame object and loads the save's scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class GameLoader {
    public static SavedGame loadingSave = null;
    public bool HaveSave () {
        string path = Application.persistentDataPath;
        path += "/Saves";
        if (Directory.Exists (path)) {
            DirectoryInfo dirinfo = new DirectoryInfo (path);
            FileInfo[] info = dirinfo.GetFiles ("*.sav");
            if (info != null && info.Length > 0) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }
    /// <summary>
    /// After sorting, index 0 is the newest save. With no saves this throws, so check HaveSave
    /// first.
    /// </summary>
    public void LoadLatest () {
        string path = Application.persistentDataPath;
        path += "/Saves";
        List<SavedGame> saves = GetSaves ();
        LoadSave (saves[0]);
    }
    public void LoadSave (SavedGame savedGame) {
        TheGame.loading = true;
        loadingSave = savedGame;

        if (TheGame.instance != null) {
            // Destroy takes effect at the end of the frame.
            UnityEngine.Object.Destroy (TheGame.instance.gameObject);
        }
        SceneManager.LoadScene (savedGame.sceneName);
    }

    public List<SavedGame> GetSaves () {
        string path = Application.persistentDataPath;
        path += "/Saves";
        List<SavedGame> savedGames = new List<SavedGame> ();
        if (!Directory.Exists (path)) return savedGames;
        DirectoryInfo dirinfo = new DirectoryInfo (path);
        FileInfo[] info = dirinfo.GetFiles ("*.sav");
        BinaryFormatter formatter = new BinaryFormatter ();
        for (int i = 0; i < info.Length; i++) {

            byte[] data = File.ReadAllBytes (path + "/" + info[i].Name);
            data = Security.Decrypt (data);

            MemoryStream stream = new MemoryStream ();
            stream.Write (data, 0, data.Length);
            stream.Position = 0;
            SavedGame savedSave = formatter.Deserialize (stream) as SavedGame;
            savedGames.Add (savedSave);
        }

        // Bubble sort in descending order: with dates 1, 3, 2, each pass moves an older save
        // behind a newer one, ending with 3, 2, 1.
        for (int i = 0; i < savedGames.Count; i++) {
            for (int j = 0; j < savedGames.Count - 1; j++) {
                if (savedGames[j].date < savedGames[j + 1].date) {
                    SavedGame s = savedGames[j];
                    savedGames[j] = savedGames[j + 1];
                    savedGames[j + 1] = s;
                }
            }
        }
        return savedGames;
    }
}
