using UnityEngine;

/// <summary>
/// Battles with trainer NPCs: the NPC's before-battle line, the battle, then its line for the
/// outcome. Beating it once ends its battles (BattleMgr gives its awards).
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
                    data.PlayDialog(NPCDialogType.AfterBattleLoser, GameUIControl.Instance.AllowControl);
                }
                else
                {
                    data.PlayDialog(NPCDialogType.AfterBattleWinner, GameUIControl.Instance.AllowControl);
                }
            });
        });
    }
}
