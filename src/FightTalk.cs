using UnityEngine;

/// <summary>
/// Battles with trainer NPCs: the NPC's before-battle line, the battle, then its line for the
/// outcome. Beating it once gives its awards and ends its battles.
/// </summary>
public class FightTalk : MonoSingleton<FightTalk>
{
    public void AfterFight(NPCBase npc)
    {
        NPCCData data = npc.fixedData ?? RoleManager.Instance.GetNPCDataInCurrArea(npc.nameKey);
        GameUIControl.Instance.NotAllowControl();
        data.PlayDialog(NPCDialogType.BeforeBattle, () =>
        {
            BattlePlayer enemy = BattlePlayer.GenerateNPCPlayer(npc.nameKey);
            if (enemy == null)
            {
                GameUIControl.Instance.AllowControl();
                return;
            }
            BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateSelfPlayer());
            BattleMgr.Instance.AddPlayer(enemy);
            BattleMgr.Instance.StartBattle(BattleMode.NPC, FightSceneType.Default, result =>
            {
                if (result.leftWinner)
                {
                    npc.loadData.battleState = NPCBattleState.DoNotBattle;
                    GiveAwards(data);
                    data.PlayDialog(NPCDialogType.AfterBattleLoser, GameUIControl.Instance.AllowControl);
                }
                else
                {
                    data.PlayDialog(NPCDialogType.AfterBattleWinner, GameUIControl.Instance.AllowControl);
                }
            });
        });
    }

    private static void GiveAwards(NPCCData data)
    {
        if (data.awardDatas == null)
        {
            return;
        }
        foreach (AwardData a in data.awardDatas)
        {
            Item item = MonoSingleton<ItemManager>.Instance.GetItem(a.mID);
            if (item == null)
            {
                continue;
            }
            DataManager.I.currData.UpdateItemAmount(a.mID, a.number);
            MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(a.number, item.database.icon, item.GetName());
        }
    }
}
