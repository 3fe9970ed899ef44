/// <summary>
/// The heading of the creature tip (UICapturedTip): a creature caught, or one given to the player.
/// </summary>
public enum CapturedTitle
{
    Captured = 0,
    GetANewPkm,
}
