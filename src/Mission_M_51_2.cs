/// <summary>
/// 人偶手办失而复得
/// 将Manlin从吧台“唤到”Manlin
/// </summary>
using VelreVik;
using UnityEngine;

public class Mission_M_51_2 : Mission
{
    private NPCBase manlin;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp is expected to be a BattleMissionParam that carries Manlin as its NPC.
        BattleMissionParam p = mp as BattleMissionParam;
        manlin = p.npc;
        manlin.RemoveTaskSign();

        Procedure01();
    }
    private void Procedure01()
    {
        manlin.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {
        // The k10059 load entry is set not to load, while the NPC talked to keeps its object and
        // receives the next main mission id.
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10059");
        ld.loadState = LoadState.DoNotLoad;
        manlin.loadData.missionId = GetNextMainMissionId();
        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
        // Runs only after the mission id is reassigned and the state is Completed, so anything
        // this dialog reads from manlin.loadData already holds the next id.
        MonoSingleton<UIDialogMenu>.Instance.Open(manlin, null);
    }
}
