/// <summary>
/// The part an NPC plays in its area. Task NPCs keep their load data by key alone; the others per
/// key and game area.
/// </summary>
public enum RoleFunType
{
    Normal = 0,
    Fight,
    Task,
    Blockade,
}
