using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mall (panel_Mall): its pages of goods sold for diamonds (MallManager's rows).
/// </summary>
public class Panel_Mall : MonoBehaviour
{
    public static Panel_Mall Instance { get; private set; }

    [SerializeField] private GameObject root;

    /// <summary>The page shown.</summary>
    public Mall.GroupType group { get; private set; }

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

    /// <summary>
    /// Opens the mall on a page; pooled tells that the panel was loaded into the UI pool (as
    /// Panel_Equip loads it).
    /// </summary>
    public void Show(Mall.GroupType group, bool pooled = false)
    {
        this.group = group;
        root.SetActive(true);
    }

    /// <summary>
    /// A product used as soon as it is bought (Item.ApplyUsingByMallPanel) hands its grant here:
    /// the store is asked for the payment, and only a paid purchase runs the grant and shows the
    /// lines it gives.
    /// </summary>
    public void ShowAfterBuyToUseInMallPanel(Func<List<MallShowString>> afterBuy)
    {
        Billing.Purchase(paid =>
        {
            if (!paid)
            {
                Debug.LogWarning("[Mall] the purchase was not paid");
                return;
            }
            foreach (MallShowString line in afterBuy())
            {
                GetAwardsManager.Instance.SetAwardsItem(line.amount, line.icon, line.name);
            }
        });
    }
}
