/// <summary>
/// Kind of a mutable map object: a normal one (a pickup, a breakable rock) shows with its area; a
/// task one stays unloaded until a mission activates it.
/// </summary>
public enum MutObjType
{
    Normal = 0,
    Task,
}
