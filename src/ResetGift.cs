/*
 * At Start, if the current data's GiftReset flag is set, empties its click, time and gift ID
 * records.
 */
using UnityEngine;

public class ResetGift : MonoBehaviour
{
    private void Start()
    {
        if (DataManager.I.currData.GiftReset)
        {
            DataManager.I.currData.CurrdataClick = string.Empty;
            DataManager.I.currData.CurrdataTime = string.Empty;
            DataManager.I.currData.GiftID = new System.Collections.Generic.List<int>();
            // Clearing the flag keeps later Starts from wiping the records again.
            DataManager.I.currData.GiftReset = false;    
        }
    }
}
