/// <summary>
/// One saved event: its name and whether trigged is set.
/// </summary>
[System.Serializable]
public class EventSave
{
    public string name;
    public bool trigged;
}
