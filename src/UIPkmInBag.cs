/// <summary>
/// One creature as the battle screen's creature list shows it.
/// </summary>
public class UIPkmInBag
{
    public int inBagIndex;
    public string icon;
    public string name;
    public int lv;
    public float health;
    public float maxHealth;
    public bool deaded;
    /// <summary>False for the creature on the field.</summary>
    public bool inBag;
}
