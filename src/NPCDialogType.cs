/// <summary>
/// Which of an NPC's dialogs (NPCExtendData fields) to play.
/// </summary>
public enum NPCDialogType
{
    Default = 0,
    BeforeBattle,
    AfterBattleWinner,
    AfterBattleLoser,
    InterceptTips,
    beforePresented,
}
