using System;

/// <summary>
/// One row of the mall table (Resources/MallManager.json): an item on sale, its page and its
/// price in diamonds.
/// </summary>
[Serializable]
public class Mall
{
    /// <summary>The mall's pages.</summary>
    public enum GroupType
    {
        Boutique,
    }

    public int itemId;

    public GroupType group;

    public int payAmount;
}
