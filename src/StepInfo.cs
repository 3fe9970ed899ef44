/// <summary>
/// Where a DialogMission puts an NPC when its step is done, and the mission that NPC then sends
/// its parameter to.
/// </summary>
public class StepInfo
{
    public string npcKey;
    public GameAreaType area;
    public LoadState loadState;
    public NPCBattleState state;
    public int missionId;
}
