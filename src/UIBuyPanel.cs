using UnityEngine;

/// <summary>
/// Offered by the ability menu's "+" when no ability fruit is in the bag: BuyFruitNum fruits for
/// PayForFruit diamonds each (UIAbilityMenu's constants).
/// </summary>
public class UIBuyPanel : MonoSingleton<UIBuyPanel>
{
    [SerializeField] private GameObject root;
    [SerializeField] private UILabel labPay;
    [SerializeField] private GameObject btnAccept;
    [SerializeField] private GameObject btnCancel;

    public static int price
    {
        get { return UIAbilityMenu.BuyFruitNum * UIAbilityMenu.PayForFruit; }
    }

    void Awake()
    {
        root.SetActive(false);
        UIEventListener.Get(btnAccept).onClick = go => Buy();
        UIEventListener.Get(btnCancel).onClick = go => root.SetActive(false);
    }

    /// <summary>
    /// Opens for the stat the menu picked (index, as UIAbilityMenu.selected).
    /// </summary>
    public void Show(int index)
    {
        labPay.text = "x" + price;
        root.SetActive(true);
    }

    private void Buy()
    {
        root.SetActive(false);
        GameData data = DataManager.I.currData;
        if (data.GetDiamond() < price)
        {
            MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4006"));
            return;
        }
        data.ChangeDiamond(-price);
        data.UpdateItemAmount(UIAbilityMenu.abilityFruitId, UIAbilityMenu.BuyFruitNum);
        MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4056"));
    }
}
