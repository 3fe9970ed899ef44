/// <summary>
/// Ends buffs (registered without settings).
/// </summary>
public class Buff_Killbuff : BattleBuff
{
    /// <summary>Ends every buff the creature carries.</summary>
    public override void Affect()
    {
        owner.EndAllBuffs();
    }
}
