using System;
using System.Collections.Generic;

/// <summary>
/// A mission's row in MissionDataMgr: its texts (keys), kind, group, dialogs, awards and what its
/// steps count.
/// </summary>
[Serializable]
public class MissionDataInDB
{
    public int hashId;
    public string nameKey = "";
    public string descKey = "";
    /// <summary>The NPC who gives the mission (its name key) and that NPC's icon.</summary>
    public string npcKey = "";
    public string npcIcon = "";
    public MainType mainType;
    public FuncType funcType;
    public NotHideType notHideType;
    public bool showInPanel;
    /// <summary>The state a new game starts the mission in.</summary>
    public int defaultState;
    public List<int> childs = new List<int>();
    public List<int> awards = new List<int>();
    public List<int> awardsAmount = new List<int>();
    public List<int> pickUpDialogIds = new List<int>();
    public int successDialogId = -1;
    public int undoneDialogId = -1;
    /// <summary>NPCs whose talk is a hidden step of the mission, with their dialogs.</summary>
    public List<string> hideNpcKeys = new List<string>();
    public List<int> hideDialogIds = new List<int>();
    /// <summary>The item or creature the steps count, and how many steps complete it (0: none).</summary>
    public int targetId = -1;
    public int targetCount;
    /// <summary>The story battle is fought as soon as the NPC sends the parameter.</summary>
    public bool hideStoryBattle;
}
