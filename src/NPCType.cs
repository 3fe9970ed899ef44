/// <summary>
/// The model an NPC is spawned from: LoadResourceManager.LoadNPC loads the prefab named
/// "NPC_" + the value's name, and the spawned role's icon and bust are named after it.
/// </summary>
public enum NPCType
{
    k10001 = 0,
    k10002,
    k10003,
    k10005,
    k10035,
    k10078,
    k11005,
    k12005,
    k14025,
    k14043,
    k10020,
    k10067,
    k10069,
    k10053,
}
