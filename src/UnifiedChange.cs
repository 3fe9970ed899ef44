using UnityEngine;

/// <summary>
/// Changes applied in one place: shader reset of loaded prefabs, and the save-data fixes that
/// bring older saves (and the quest steps that replaced them) to the NPC layout of a version.
/// </summary>
public static class UnifiedChange
{
    /// <summary>
    /// Prefabs from bundles lose their shader binding; each renderer's material gets its shader
    /// again by name.
    /// </summary>
    public static void ResetShader(this Transform root)
    {
        if (root == null)
        {
            return;
        }
        foreach (Renderer r in root.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material m in r.materials)
            {
                if (m != null && m.shader != null)
                {
                    m.shader = Shader.Find(m.shader.name);
                }
            }
        }
    }

    private static NPCLoadData TaskNPC(string key)
    {
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData(key);
        if (ld == null)
        {
            Debug.LogWarning("[Error] Not find task npc load data, key = " + key);
        }
        return ld;
    }

    /// <summary>
    /// 转移Karen到MA_T1的初始坐标，发出感叹号 (she takes mission 2127).
    /// </summary>
    public static void To_V_2_2_1_C1()
    {
        NPCLoadData ld = TaskNPC("k10062");
        if (ld == null)
        {
            return;
        }
        ld.loadState = LoadState.LoadAndActive;
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.missionId = 2127;
        ld.taskSignType = TaskSignType.FinishM;
        ld.mapType = MapAreaType.TM_Machinery;
        ld.areaType = GameAreaType.MA_T1;
        ld.x = 140;
        ld.y = 123;
        ld.dir = RoleDir.down;
        ld.usePositionSettings = true;
    }

    private static void SetLoad(string key, GameAreaType area)
    {
        NPCLoadData ld = TaskNPC(key);
        if (ld != null)
        {
            ld.areaType = area;
            ld.loadState = LoadState.LoadAndActive;
        }
    }

    /// <summary>
    /// The task NPC that lists missionId among its missions shows sign (none has it: no change).
    /// </summary>
    private static void SignMissionNPC(int missionId, TaskSignType sign)
    {
        if (RoleManager.Instance == null)
        {
            return;
        }
        foreach (NPCCData npc in RoleManager.Instance.GetTaskNPCData())
        {
            if (npc.extendData != null && npc.extendData._missions.Contains(missionId))
            {
                NPCLoadData ld = TaskNPC(npc.nameKey);
                if (ld != null)
                {
                    ld.taskSignType = sign;
                }
            }
        }
    }

    /// <summary>
    /// Player sent home during mission 2002: the NPCs of the first days stand where a new game
    /// puts them.
    /// </summary>
    public static void To_V_2_1_C1()
    {
        SetLoad("k10001", GameAreaType.WO_T1_H4_L1);
        SetLoad("k10005", GameAreaType.WO_T2_H4_L1);
        SetLoad("k10035", GameAreaType.WO_T3_H2_L1);
    }

    /// <summary>
    /// Mission 2124 done: the rival (k10004) offers mission 2125.
    /// </summary>
    public static void To_V_2_1_C2()
    {
        NPCLoadData ld = TaskNPC("k10004");
        if (ld != null)
        {
            ld.loadState = LoadState.LoadAndActive;
            ld.battleState = NPCBattleState.BattleAndSendMissionParam;
            ld.missionId = 2125;
            ld.taskSignType = TaskSignType.AcceptM;
        }
    }

    /// <summary>
    /// Side mission 30103 unlocked: its NPC shows the side-mission sign.
    /// </summary>
    public static void To_V_2_1_C4()
    {
        SignMissionNPC(30103, TaskSignType.AcceptS);
    }

    /// <summary>
    /// Side mission 30100 unlocked: its NPC shows the side-mission sign.
    /// </summary>
    public static void To_V_2_1_C5()
    {
        SignMissionNPC(30100, TaskSignType.AcceptS);
    }

    /// <summary>
    /// Mission 2143 done: Lani (k14023) no longer battles and shows no sign; mission 2144 is
    /// offered.
    /// </summary>
    public static void To_V_2_3_C1()
    {
        To_V_2_3_C2();
        NPCLoadData ld = TaskNPC("k14023");
        if (ld != null)
        {
            ld.taskSignType = TaskSignType.None;
            ld.missionId = -1;
        }
        SignMissionNPC(2144, TaskSignType.AcceptM);
    }

    /// <summary>
    /// Lani (k14023) no longer battles.
    /// </summary>
    public static void To_V_2_3_C2()
    {
        NPCLoadData ld = TaskNPC("k14023");
        if (ld != null)
        {
            ld.battleState = NPCBattleState.DoNotBattle;
        }
    }

    /// <summary>
    /// Mission 2122 done: the NPCs it moves are loaded where it put them.
    /// </summary>
    public static void FixNPCLoadState_2122()
    {
        SetLoad("k10004", GameAreaType.MA_T1);
        SetLoad("k10057", GameAreaType.MA_T1_H1_L1);
        SetLoad("k10060", GameAreaType.MA_T1_H5_L1);
        SetLoad("k10056", GameAreaType.MA_T1);
        SetLoad("k10059", GameAreaType.MA_T1_H2_L1);
        SetLoad("k10061", GameAreaType.MA_T1);
        SetLoad("k10062", GameAreaType.MA_T1);
    }

    /// <summary>
    /// Mission 2126 done: Karen (k10062) is loaded in MA_T1.
    /// </summary>
    public static void FixNPCLoadState_2126()
    {
        SetLoad("k10062", GameAreaType.MA_T1);
    }
}
