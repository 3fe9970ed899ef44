using System;

/// <summary>
/// Per-area rules for wild creatures: how fast a rare one runs away and which states it shrugs off.
/// </summary>
[Serializable]
public class PokemonAreaSetting
{
    public GameAreaType area;
    /// <summary>Chance to run away in the first turn, and how much it grows each turn.</summary>
    public float runAwayRate = 0.1f;
    public float runAwayRatePerTurn = 0.05f;
    /// <summary>The state rare creatures of the area are immune to.</summary>
    public AbnormalState immune = AbnormalState.All;
}
