/// <summary>
/// How a role moves on the map: walking (idle between steps), running, riding, or swimming.
/// </summary>
public enum PlayState
{
    idle = 0,
    run,
    bicycle,
    bicycle_idle,
    swim,
}
