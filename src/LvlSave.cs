using System.Collections.Generic;

[System.Serializable]
public class LvlSave
{
    public string lvlName;
    public List<ObjectSave> objs = new List<ObjectSave>();

    /// <summary>
    /// The entry for the object with this full name; a missing one is created and added.
    /// </summary>
    public ObjectSave GetObjectSave(string fullName)
    {
        foreach (ObjectSave os in objs)
        {
            if (os.objName == fullName)
            {
                return os;
            }
        }

        ObjectSave newSave = new ObjectSave();
        newSave.objName = fullName;
        objs.Add(newSave);
        return newSave;
    }
}
