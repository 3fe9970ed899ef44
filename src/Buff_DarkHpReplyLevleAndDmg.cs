/// <summary>
/// The dark field's health recovery and damage (registered without settings).
/// </summary>
public class Buff_DarkHpReplyLevleAndDmg : BattleBuff
{
    /// <summary>The field turns dark.</summary>
    public override void Affect()
    {
        MonoSingleton<BattleMgr>.Instance.site.SiteUp(SitetypeEnum.dark);
    }
}
