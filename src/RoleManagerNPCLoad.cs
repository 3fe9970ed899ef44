using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class RoleManager
{
    /// <summary>
    /// Spawns an area's NPCs by their load state: its own non-task NPCs, and the task NPCs whose
    /// load data places them in this area, each once, by the area's own row where it has one.
    /// Waits for a running teardown first; fl runs once every NPC is in place.
    /// </summary>
    IEnumerator HandleAreaNPCLoad(NPCArea area, Action fl)
    {
        while (bDeleteNPC) yield return null;
        bLoadingNPC = true;

        GameData data = DataManager.I.currData;
        List<NPCCData> list = new List<NPCCData>();
        foreach (NPCCData d in area.npccDatas)
        {
            if (d.roleFunType != RoleFunType.Task)
                list.Add(d);
        }
        List<NPCCData> tasks = new List<NPCCData>(area.npccDatas);
        tasks.AddRange(GetTaskNPCData());
        foreach (NPCCData d in tasks)
        {
            NPCLoadData ld = data.GetTaskNPCLoadData(d.nameKey);
            if (d.roleFunType == RoleFunType.Task && ld != null && ld.areaType == area.gameArea && !list.Exists(o => o.nameKey == d.nameKey))
                list.Add(d);
        }

        int pending = 0;
        foreach (NPCCData d in list)
        {
            NPCLoadData ld = d.roleFunType == RoleFunType.Task ? data.GetTaskNPCLoadData(d.nameKey) : data.GetNPCLoadData(d.nameKey, d.gameArea);
            if (ld == null || ld.loadState == LoadState.DoNotLoad || GetNPC(d) != null)
                continue;
            pending++;
            NPCCData fd = d;
            LoadResourceManager.Instance.LoadNPC(d.type, (go) =>
            {
                SpawnNPC(fd, ld, go);
                pending--;
            });
        }
        while (pending > 0) yield return null;

        bLoadingNPC = false;
        if (fl != null)
            fl();
    }

    void SpawnNPC(NPCCData data, NPCLoadData ld, GameObject go)
    {
        NPCBase npc = go.GetComponent<NPCBase>();
        if (npc == null)
            npc = go.AddComponent<NPCBase>();
        go.transform.SetParent(npcContainer, false);
        npc.nameKey = data.nameKey;
        npc.fixedData = data;
        npc.loadData = ld;
        if (ld.usePositionSettings)
        {
            npc.SetRolePoint(ld.x, ld.y);
            npc.SetDirection(ld.dir);
        }
        else
        {
            npc.SetRolePoint(data.tX, data.tY);
            npc.SetDirection(data.defDirection);
        }
        if (ld.taskSignType != TaskSignType.None)
            npc.AddTaskSign(ld.taskSignType);
        if (data.defAction > 0 && data.defAction < moveDatas.Count)
            npc.SetPatrol(GetNPCAction(new List<int> { data.defAction }));
        SetToRCNPC(data, npc);
        AddRole(npc);
        go.SetActive(ld.loadState == LoadState.LoadAndActive);
    }

    /// <summary>The spawned NPC of a table record, or null.</summary>
    public NPCBase GetNPC(NPCCData data)
    {
        NPCBase npc;
        return data != null && rcCurrNPCs.TryGetValue(data, out npc) && npc != null ? npc : null;
    }
}
