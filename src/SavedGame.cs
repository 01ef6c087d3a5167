using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Everything one save file holds. Saved with BinaryFormatter (see GameSaver), so every field
/// must stay serializable and free of UnityEngine types.
/// </summary>
[System.Serializable]
public class SavedGame
{
    public enum SaveType { Auto, Quick, Custome }

    public SaveType saveType;
    public string saveName;
    public DateTime date;
    public string sceneName;

    public float playerPosX;
    public float playerPosY;
    public float playerPosZ;

    // Stay null until Player.Save / Inventory.Save fill them.
    public PlayerSave playerSave;
    public InventorySave inventorySave;

    public ObjectsSave objectsSave = new ObjectsSave();
    public List<EventSave> eventSaves = new List<EventSave>();
    public List<SpecialSave> specialSaves = new List<SpecialSave>();
    public AchivementSave achSave = new AchivementSave();

    /// <summary>
    /// Ids match regardless of case; an existing id only gets the new value.
    /// </summary>
    public void AddSpecialSave(string id, string value)
    {
        foreach (SpecialSave s in specialSaves)
        {
            if (string.Equals(s.id, id, StringComparison.OrdinalIgnoreCase))
            {
                s.value = value;
                return;
            }
        }

        SpecialSave newSave = new SpecialSave();
        newSave.id = id;
        newSave.value = value;
        specialSaves.Add(newSave);
    }

    /// <summary>
    /// The stored value for the id (ignoring case), or null when there is none.
    /// </summary>
    public string GetSpecialSave(string id)
    {
        foreach (SpecialSave s in specialSaves)
        {
            if (string.Equals(s.id, id, StringComparison.OrdinalIgnoreCase))
            {
                return s.value;
            }
        }
        return null;
    }

    /// <summary>
    /// Debug dump of the whole save to persistentDataPath/save.xml.
    /// </summary>
    public void SaveToXml()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SavedGame));
        MemoryStream ms = new MemoryStream();
        serializer.Serialize(ms, this);
        ms.Position = 0;

        XmlDocument doc = new XmlDocument();
        doc.PreserveWhitespace = true;
        doc.Load(ms);

        string path = Application.persistentDataPath + "/save.xml";
        File.WriteAllText(path, GameSaver.XmlToString(doc));
        Debug.Log("Save written to " + path);
    }
}
