/// <summary>
/// The mission state scale under the menu's names: 0 Init, 1 open, 2 in progress (closed to
/// pick-up), 3 done, 4 finished (success).
/// </summary>
public enum MissionState
{
    Init = 0,
    OPEN = 1,
    CLOSE = 2,
    DONE = 3,
    Success = 4,
}
