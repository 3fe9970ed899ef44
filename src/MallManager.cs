using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mall's goods and prices (its rows are kept in Resources/MallManager.json).
/// </summary>
public class MallManager : MonoSingleton<MallManager>
{
    [SerializeField]
    private List<Mall> malls = new List<Mall>();

    /// <summary>
    /// The row that sells the item, or null when the mall does not sell it.
    /// </summary>
    public Mall GetMallByItemId(int itemId)
    {
        return malls.Find(m => m.itemId == itemId);
    }
}
