/// <summary>
/// A battle field's type, which BattleSiteTypeAttrUp turns into stat and healing scales.
/// </summary>
public enum SitetypeEnum
{
    None = 0,
    Light,
    dark
}
