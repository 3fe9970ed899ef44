/// <summary>
/// Full-screen effects that GameUIControl.PlayMutAnim plays over the UI; each loads the effect
/// prefab of its name.
/// </summary>
public enum MutAnimType
{
    fx_battle_in,
    fx_transfer,
}
