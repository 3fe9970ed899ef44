/// <summary>
/// Item that works only inside a cave: it closes the backpack and fast-travels to the saved
/// quick-return point, or to the spawn point if none is saved; outside a cave it shows a message.
/// </summary>
public class LeaveCave : Item
{
    public LeaveCave()
    {
    }
    
    public override void ApplyUsingInPanel(int useAmount)
    {
        if (TransferManager.Instance.IsInCave())
        {
            // Passes the used amount to the backpack before closing it.
            Panel_Backpack.Instance.Refresh(useAmount);
            Panel_Backpack.Instance.Close();

            FastTravelPoint fastTravelPoint = DataManager.I.currData.quickRetuenPos;
            if (fastTravelPoint != null)
            {
                MapManager.Instance.FastTravel(fastTravelPoint, null, null);
            }
            else
            {
                MapManager.Instance.ForceToBornPoint(null);
            }
        }
        else
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k111019"), null);
        }
    }
}
