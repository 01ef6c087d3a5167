/// <summary>
/// One id and value pair; SavedGame matches ids ignoring case.
/// </summary>
[System.Serializable]
public class SpecialSave
{
    public string id;
    public string value;
}
