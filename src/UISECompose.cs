/*
 * Fills the compose page for one exclusive equipment item. It shows the item's name and one line
 * per material needed to go from the current grade to the next, giving the amount owned against
 * the amount required. The table row is the one whose itemId equals the item's hashId.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The compose page of the super-evolution panel: the exclusive gear to raise one grade and the
/// materials that step takes (its row of ExclusiveEquipmentCompositingDataMgr).
/// </summary>
public class UISECompose : MonoBehaviour
{
    [SerializeField] private UILabel labName;
    [SerializeField] private UILabel labMaterials;

    public ItemData equipData { get; private set; }

    public void SetEquipData(ItemData data)
    {
        equipData = data;
        labName.text = data.Get().GetName();
        ExclusiveEquipmentCompositingData row = ExclusiveEquipmentCompositingDataMgr.Instance.GetDataBase().Find(d => d.itemId == data.hashId);
        List<string> lines = new List<string>();
        // Grades 1 to 4 choose the step to the next grade. Any other grade, or an item missing
        // from the table, shows no materials.
        if (row != null && data.grade >= 1 && data.grade <= 4)
        {
            // The step index is the grade minus 1, so grade 2 reads materialIdList_2_3 with
            // materialCountList_2_3.
            List<int>[] ids = { row.materialIdList_1_2, row.materialIdList_2_3, row.materialIdList_3_4, row.materialIdList_4_5 };
            List<int>[] counts = { row.materialCountList_1_2, row.materialCountList_2_3, row.materialCountList_3_4, row.materialCountList_4_5 };
            // Ids and counts of one step are read in pairs, so each count list needs at least as
            // many entries as its id list.
            for (int i = 0; i < ids[data.grade - 1].Count; i++)
            {
                int id = ids[data.grade - 1][i];
                // A line reads as the name followed by owned/needed, for example 3/5 when 3 are
                // held and 5 are needed.
                lines.Add(MonoSingleton<ItemManager>.Instance.GetItem(id).GetName() + " " + DataManager.I.currData.GetItemAmount(id, false) + "/" + counts[data.grade - 1][i]);
            }
        }
        // An empty list joins to an empty string, which clears the lines left from an earlier
        // item.
        labMaterials.text = string.Join("\n", lines);
    }
}
