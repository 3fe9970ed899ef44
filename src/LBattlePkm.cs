/// <summary>
/// A creature in a LAN battle (the online battle model), as items used there see it.
/// </summary>
public class LBattlePkm
{
    public int hashId;
    public string pkmName;
    public float health;
    public float maxHealth;
    public int speed;
    public AbnormalState abnormal;
    public PokemonData data;

    public bool deaded
    {
        get { return health <= 0; }
    }

    /// <summary>
    /// Health stays within 0 and the maximum.
    /// </summary>
    public void ChangeHealth(int amount)
    {
        health = UnityEngine.Mathf.Clamp(health + amount, 0, maxHealth);
    }
}
