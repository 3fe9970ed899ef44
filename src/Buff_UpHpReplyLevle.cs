/// <summary>
/// Raises the health recovery (神圣鸟之加护), by a scale.
/// </summary>
public class Buff_UpHpReplyLevle : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    /// <summary>The field turns light, its healing raised by scale.</summary>
    public override void Affect()
    {
        BattleSiteTypeAttrUp site = MonoSingleton<BattleMgr>.Instance.site;
        site.skill_1296 = true;
        site.skill_Up1296 = 1 + scale;
        site.SiteUp(SitetypeEnum.Light);
    }
}
