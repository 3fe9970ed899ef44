/*
 * A mall item that grants diamonds. Using it from the mall panel hands EndSelect to that panel as
 * a callback. The callback adds Diamond to the current data and returns a single display entry for
 * the grant.
 */
using System.Collections.Generic;

public class Diamond_Buy : Item
{
    public HideValue Diamond = 0;

    public override void ApplyUsingByMallPanel()
    {
        // With no mall panel instance, no diamonds are granted and only a warning is logged.
        if (Panel_Mall.Instance != null)
        {
            
            // EndSelect is passed here, not called, so the grant happens only when the panel
            // invokes it.
            Panel_Mall.Instance.ShowAfterBuyToUseInMallPanel(EndSelect);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Panel_Mall object is Null, Please Check it!");
        }
    }

    private List<MallShowString> EndSelect()
    {
        List<MallShowString> _showString = new List<MallShowString>();

        //更新数据
        DataManager.I.currData.ChangeDiamond(Diamond);

        _showString.Add(new MallShowString()
        {
            name = Localization.Get("k80003"),
            amount = Diamond,
            icon = "icon_Resource_zuanshi"
        });
        return _showString;
    }
}
