/*
 * Turns an NPC's data into what the game shows and offers: its loaded state from the current save,
 * its localized name, portrait and icon names, its dialogs by type, and the missions and function
 * menus listed in its extended data. A dialog is found in two steps: GetDialogId turns the type
 * into an id, and DialogMgr turns the id into a row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NPCCDataExtends
{
    public const string playerNameMark = "#1#";// 玩家名字
    public const string rivalNameMark = "#2#";// 小悠、小奈名字

    public static NPCLoadData GetNPCLoadData(this NPCCData n)
    {
        return DataManager.I.currData.GetNPCLoadData(n.nameKey);
    }

    public static NPCLoadData GetTaskNPCLoadData(this NPCCData n)
    {
        return DataManager.I.currData.GetTaskNPCLoadData(n.nameKey);
    }

    /// <summary>
    /// 直接获取NPC的名字，因为RoleBase的名字是nameKey
    /// </summary>
    public static string GetNPCName(this NPCCData n)
    {
        // Localizes the key, then puts in the player's and the rival's names, so "Hi #1#" becomes
        // "Hi P" for player name "P".
        return Localization.Get(n.nameKey).Replace(playerNameMark, DataManager.I.currData.playerName).Replace(rivalNameMark, DataManager.I.currData.rivalName);
    }

    /// <summary>
    /// 根据NPC的信息获取指定Texture
    /// </summary>
    public static Texture GetNPCImage(this NPCCData n, int groupId)
    {
        // The texture name comes from the target role's image name, so an NPC without a target
        // asks for an empty name.
        return TextureManager.Instance.Get2(n.GetNPCImageName(), groupId);
    }

    public static string GetNPCIconName(this NPCCData n)
    {
        // Gives an empty string when the NPC has no target role.
        if (n.target == null)
        {
            return string.Empty;
        }

        return n.target.GetRoleIconName();
    }

    public static string GetNPCImageName(this NPCCData n)
    {
        if (n.target == null)
        {
            return string.Empty;
        }

        return n.target.GetRoleImageName();
    }

    public static void PlayDialog(this NPCCData n, NPCDialogType _type, Action _callback)
    {
        UIDialogMenu.Instance.Open(n.GetDialog(_type), _callback);
    }

    /// <summary>
    /// Maps each dialog type to its field in extendData; any other type gives id 0.
    /// </summary>
    public static int GetDialogId(this NPCCData n, NPCDialogType _type)
    {
        switch (_type)
        {
            case NPCDialogType.Default:
                return n.extendData._default;
            case NPCDialogType.BeforeBattle:
                return n.extendData._beforeBattle;
            case NPCDialogType.AfterBattleWinner:
                return n.extendData._afterBattleWinner;
            case NPCDialogType.AfterBattleLoser:
                return n.extendData._afterBattleLoser;
            case NPCDialogType.InterceptTips:
                return n.extendData._interceptTips;
        }

        return 0;
    }

    public static DialogDataInDB GetDialog(this NPCCData n, NPCDialogType _type)
    {
        return DialogMgr.Instance.GetDialogDataInDB(n.GetDialogId(_type));
    }

    /// <summary>
    /// Keeps missions in listed order, skipping ids with no mission and missions whose state is not
    /// OPEN, DONE or CLOSE.
    /// </summary>
    public static List<Mission> GetMissions(this NPCCData n)
    {
        List<Mission> list = new List<Mission>();

        for (int j = 0, j2 = n.extendData._missions.Count; j < j2; j++)
        {
            Mission mission = MissionManager.Instance.GetMission(n.extendData._missions[j]);

            if (mission == null)
            {
                continue;
            }

            if (mission.state == (int)MissionState.OPEN ||
                mission.state == (int)MissionState.DONE ||
                mission.state == (int)MissionState.CLOSE)
            {
                list.Add(mission);
            }
        }

        return list;
    }
    
    public static List<FunctionUISettings> GetFunctions(this NPCCData n)
    {
        List<FunctionUISettings> list = new List<FunctionUISettings>();

        // Function ids with no settings are dropped; the rest keep their listed order.
        for (int j = 0, j2 = n.extendData._functions.Count; j < j2; j++)
        {
            FunctionUISettings f = GameUIControl.Instance.GetFunctionUISettings(n.extendData._functions[j]);
            if (f != null)
            {
                // For these two NPC keys, the exchange entry appears only once the given mission's
                // state, compared as an integer, reaches DONE or beyond; for every other NPC it
                // always appears.
                if (f.hashId == (int)FunctionUIs.RoleExchange)
                {// 宝可梦交换特殊处理之。
                    if (n.nameKey == "k10055")
                    {
                        if (MissionManager.Instance.GetMission(3024).state < (int)MissionState.DONE)
                        {
                            continue;
                        }
                    }
                    else if (n.nameKey == "k10061")
                    {
                        if (MissionManager.Instance.GetMission(3028).state < (int)MissionState.DONE)
                        {
                            continue;
                        }
                    }
                }

                list.Add(f);
            }
        }

        return list;
    }
}
