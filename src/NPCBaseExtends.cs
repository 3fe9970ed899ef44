/*
 * Resolves an NPC's data, preferring data fixed on the NPC over a lookup by nameKey in the current
 * area, and replaces or removes its task sign.
 */
using UnityEngine;

public static class NPCBaseExtends
{
    public static NPCCData GetNPCCData(this NPCBase n)
    {
        if (n.fixedData != null)
        {
            return n.fixedData;
        }

        if (RoleManager.Instance != null)
        {
            return RoleManager.Instance.GetNPCDataInCurrArea(n.nameKey);
        }

        return null;
    }

    /// <summary>
    /// Any type other than None replaces an existing sign with a fresh one; None only removes it.
    /// </summary>
    public static void SetTaskSign(this NPCBase n, TaskSignType type)
    {
        if (type != TaskSignType.None)
        {
            if (n.taskSign != null)
            {
                n.RemoveTaskSign();
            }
            n.AddTaskSign(type);
        }
        else
        {
            n.RemoveTaskSign();
        }
    }
}
