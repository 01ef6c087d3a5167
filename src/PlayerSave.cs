[System.Serializable]
public class PlayerSave
{
    public int doorNo;
    public bool lamp;
    public bool flyTor;
    public bool spiderArmor;
    public bool ozTetem;
    // Weapon.wname, null when the player has no weapon.
    public string weapon;
    // Same default as Player.health, for saves made without a Player (LenyAjto).
    public int health = 4;
    public bool hideing;
    // Player.State name, e.g. "Fly".
    public string state;
}
