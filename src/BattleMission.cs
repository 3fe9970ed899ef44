/// <summary>
/// Defeat creatures of one kind (Init's id) a number of times (the row's targetCount, or Init's).
/// </summary>
public class BattleMission : Mission
{
    public override bool UpdatePkmAmount(int pkmId)
    {
        if (!base.UpdatePkmAmount(pkmId))
        {
            return false;
        }
        FinishCount();
        return true;
    }

    /// <summary>
    /// Runs when the count is reached: the NPC who gave the mission shows the finish sign.
    /// </summary>
    public virtual void FinishCount()
    {
        if (string.IsNullOrEmpty(database.npcKey))
        {
            return;
        }
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData(database.npcKey);
        if (ld != null)
        {
            ld.taskSignType = mainType == MainType.Main ? TaskSignType.FinishM : TaskSignType.FinishS;
        }
    }
}
