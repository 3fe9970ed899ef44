/// <summary>
/// The choice buttons of Panel_Fighting.
/// </summary>
public enum FSelectType
{
    Fight = 0,
    Elves,
    Recover,
    Catch,
    Runaway
}
