/// <summary>
/// Shared state of skills that keep a creature from acting.
/// </summary>
public class SkillMissHitDeal
{
    private static SkillMissHitDeal _instance;

    public static SkillMissHitDeal Instance
    {
        get
        {
            if (_instance == null)
                _instance = new SkillMissHitDeal();
            return _instance;
        }
    }

    /// <summary>
    /// Set while the player's creature sleeps from a yawn: its next chosen action wakes it (it can
    /// act again from the next turn) and the flag is cleared.
    /// </summary>
    public bool haxiBOOL = false;
}
