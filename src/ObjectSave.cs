/// <summary>
/// One saved object of a level. The transform values are float strings and stay null when that
/// part was not saved.
/// </summary>
[System.Serializable]
public class ObjectSave
{
    public string objName;

    public string xPos;
    public string yPos;
    public string zPos;

    public string xScale;
    public string yScale;
    public string zScale;

    public string xRot;
    public string yRot;
    public string zRot;
    public string wRot;

    public bool visible;
    // Animator fullPathHash as a string, null when not saved.
    public string animation;
    // Ajto.AjtoState name ("OPEN", "CLOSE", "BROKEN"), null when not saved.
    public string ajtoState;
}
