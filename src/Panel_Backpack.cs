using UnityEngine;

/// <summary>
/// The backpack: uses an item of the bag (its kind's ApplyUsingInPanel), spends what the use
/// takes, and carries the creature picker that machines, stones and equipment open.
/// </summary>
public class Panel_Backpack : MonoBehaviour
{
    public static Panel_Backpack Instance { get; private set; }

    /// <summary>The picker is part of the panel (its Instance is set as the panel opens).</summary>
    [SerializeField]
    private Panel_Backpack_SelectPanel selectPanel;
    [SerializeField]
    private UILabel labAmount;

    /// <summary>
    /// The bag entry being used.
    /// </summary>
    public ItemData current { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Use(ItemData data, int amount)
    {
        current = data;
        Refresh();
        Item item = data.Get();
        if (item != null)
        {
            item.ApplyUsingInPanel(amount);
        }
    }

    /// <summary>
    /// Spends used of the current item (a negative count gives items back), then shows the amount
    /// left.
    /// </summary>
    public void Refresh(int used = 0)
    {
        GameData data = DataManager.I.currData;
        if (used != 0 && current != null)
        {
            data.UpdateItemAmount(current.hashId, -used);
        }
        labAmount.text = current == null ? string.Empty : data.GetItemAmount(current.hashId, false).ToString();
    }

    public void Close()
    {
        GameUIControl.Instance.DeletePanel(gameObject);
    }
}
