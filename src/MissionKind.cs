/// <summary>
/// The mission state scale as int constants (for switch cases): 0 Init, 1 open (to pick up),
/// 2 in progress (accepted), 3 done (play-through), 4 finished.
/// </summary>
public static class MissionKind
{
    public const int Init = 0;
    public const int Pickup = 1;
    public const int Accept = 2;
    public const int Playthrough = 3;
    public const int Finish = 4;
}
