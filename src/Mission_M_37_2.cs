/*
 * Grants a picked item through the award display and advances the mission step. When the state is
 * Completed or later, control is locked behind a confirmation box whose callback, Procedure01,
 * sets up NPC "k10030" to hand over the next main mission.
 */
using UnityEngine;

/// <summary>
/// 石像转动后，从里面找到布莱恩留下来的信物（要响指）
/// </summary>
public class Mission_M_37_2 : Mission
{
    public Mission_M_37_2()
    { 
    
    }


    public override void HandleParam(MissionParam mp)
    {
        // 如果点击了响指
        if (mp as PickItem != null)
        {
            PickItem pi = mp as PickItem;
            Item item = MonoSingleton<ItemManager>.Instance.GetItem(pi.item_hashId);
            if (item != null)
            {
                // The award shows a count of 1 with the item's icon and name.
                MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, item.database.icon, item.GetName(), 0);
                AddStep();
            }
            else
            {
                Debug.LogWarning("参数有误");
            }
        }
        
        // This check runs for every param, not only item picks.
        if (state >= Mission.State.Completed)
        {
            // Control stays locked until Procedure01 restores it.
            GameUIControl.Instance.NotAllowControl();
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k130001"), Procedure01);
        }
    }

    
    
    private void Procedure01()
    {
        GameUIControl.Instance.AllowControl();
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10030");
        ld.loadState = LoadState.LoadAndActive;
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.missionId = GetNextMainMissionId();
        ld.taskSignType = TaskSignType.FinishM;
        SetState(Mission.State.Completed);
    }
}
