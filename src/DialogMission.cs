using UnityEngine;

/// <summary>
/// A step done by talking to one NPC (npcKey), who says dialogId. Step01 then places the NPC that
/// stepInfo names, when there is one, for the next step.
/// </summary>
public class DialogMission : Mission
{
    public int dialogId;
    public string npcKey;
    public StepInfo stepInfo;

    public void Init(int dialogId, string npcKey)
    {
        this.dialogId = dialogId;
        this.npcKey = npcKey;
    }

    /// <summary>
    /// The NPC of npcKey sending the parameter says the dialog and does the step.
    /// </summary>
    public override void HandleParam(MissionParam mp)
    {
        BattleMissionParam p = mp as BattleMissionParam;
        if (p == null || p.npc == null || p.npc.nameKey != npcKey || state != State.Proccessing)
        {
            return;
        }
        GameUIControl.Instance.NotAllowControl();
        MonoSingleton<UIDialogMenu>.Instance.Open(dialogId, () =>
        {
            Step01();
            SetState(State.Completed);
            GameUIControl.Instance.AllowControl();
        });
    }

    /// <summary>
    /// Places the NPC of stepInfo: its area, load and battle state and the mission it sends to.
    /// </summary>
    public void Step01()
    {
        if (stepInfo == null)
        {
            return;
        }
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData(stepInfo.npcKey);
        if (ld == null)
        {
            Debug.LogWarning("[Error] Not found task npc load data, key = " + stepInfo.npcKey);
            return;
        }
        ld.areaType = stepInfo.area;
        ld.loadState = stepInfo.loadState;
        ld.battleState = stepInfo.state;
        ld.missionId = stepInfo.missionId;
    }
}
