using System;
using System.Collections.Generic;

/// <summary>
/// The fight club's challengers kept in the save; empty until the club has been set up.
/// </summary>
[Serializable]
public class FightClubData
{
    public List<NPCLoadData> npcList = new List<NPCLoadData>();
}
