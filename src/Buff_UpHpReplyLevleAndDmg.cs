/// <summary>
/// Raises the health recovery and the damage (registered without settings).
/// </summary>
public class Buff_UpHpReplyLevleAndDmg : BattleBuff
{
    /// <summary>The field turns light.</summary>
    public override void Affect()
    {
        MonoSingleton<BattleMgr>.Instance.site.SiteUp(SitetypeEnum.Light);
    }
}
