using System;

/// <summary>
/// Stat levels (ranks) from -6 to 6: a buff or skill holds the change, a creature in battle the
/// current levels. The index used by BattlePkm.ChangePropertyLevel is 0 DEF, 1 ATK, 2 SATK,
/// 3 SDEF, 4 SPE, 5 DEX (accuracy), 6 CRI (critical hits).
/// </summary>
[Serializable]
public class ModifyRanks
{
    public const int Count = 7;
    public const int Max = 6;

    public int ATK;
    public int DEF;
    public int SATK;
    public int SDEF;
    public int SPE;
    public int DEX;
    public int CRI;

    public int this[int index]
    {
        get
        {
            switch (index)
            {
                case 0: return DEF;
                case 1: return ATK;
                case 2: return SATK;
                case 3: return SDEF;
                case 4: return SPE;
                case 5: return DEX;
                case 6: return CRI;
            }
            return 0;
        }
        set
        {
            switch (index)
            {
                case 0: DEF = value; break;
                case 1: ATK = value; break;
                case 2: SATK = value; break;
                case 3: SDEF = value; break;
                case 4: SPE = value; break;
                case 5: DEX = value; break;
                case 6: CRI = value; break;
            }
        }
    }

    /// <summary>
    /// Adds the given changes, each level kept within -6 to 6.
    /// </summary>
    public void Add(ModifyRanks change)
    {
        for (int i = 0; i < Count; i++)
            this[i] = Math.Max(-Max, Math.Min(Max, this[i] + change[i]));
    }

    /// <summary>The opposite change, that undoes this one.</summary>
    public ModifyRanks Negated()
    {
        ModifyRanks r = new ModifyRanks();
        for (int i = 0; i < Count; i++)
            r[i] = -this[i];
        return r;
    }

    public void Clear()
    {
        for (int i = 0; i < Count; i++)
            this[i] = 0;
    }

    /// <summary>
    /// The stat multiplier of a level: (2 + level) / 2 when raised, 2 / (2 - level) when lowered.
    /// </summary>
    public static float Scale(int level)
    {
        return level >= 0 ? (2f + level) / 2f : 2f / (2f - level);
    }
}
