/// <summary>
/// Whether an NPC or a map object is spawned with its area, and whether it starts shown.
/// </summary>
public enum LoadState
{
    DoNotLoad = 0,
    LoadAndActive,
    LoadAndInactive,
}
