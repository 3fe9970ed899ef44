/// <summary>
/// Forces a switch of the creature (registered without settings).
/// </summary>
public class Buff_ForceSwitchPkm : BattleBuff
{
    /// <summary>The creature goes back to the bag; its player sends another in at the turn's end.</summary>
    public override void Affect()
    {
        MonoSingleton<BattleMgr>.Instance.ForceOut(owner);
    }
}
