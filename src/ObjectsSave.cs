using System.Collections.Generic;

/// <summary>
/// The saved levels of a SavedGame, one LvlSave per visited scene.
/// </summary>
[System.Serializable]
public class ObjectsSave
{
    public List<LvlSave> lvls = new List<LvlSave>();

    /// <summary>
    /// The save of the named level, or null when it was never saved.
    /// </summary>
    public LvlSave GetLvlSave(string name)
    {
        foreach (LvlSave lvl in lvls)
        {
            if (lvl.lvlName == name)
            {
                return lvl;
            }
        }
        return null;
    }

    public void AddLvlSave(LvlSave lvl)
    {
        lvls.Add(lvl);
    }
}
