/*
 * Handles one foldable group of mission rows. A click flips foldOut, shows or hides the rows,
 * turns the fold icon and asks UIMissionMenu to lay out the list again.
 */
using UnityEngine;
using System.Collections.Generic;

// 任务页签.
public class UIMissionTable : MonoBehaviour
{
    // 当前
    public UITable tab;
    // 折叠图标
    [SerializeField]
    private Transform icon;
    [HideInInspector]
    // 列表
    public List<UIMissionItem> items = new List<UIMissionItem>();
    // 张开
    private bool foldOut = true;

    // 更新界面
    public void UpdatePanel()
    {
        // Unfolded leaves the icon unrotated, and folded turns it 90 degrees about z.
        icon.localRotation = foldOut ? Quaternion.identity : Quaternion.Euler(0, 0, 90);

        // Rebuilt from the table's children on each call, in child order, so items always matches
        // the rows that currently exist.
        items.Clear();
        Transform parent = tab.transform;
        for (int i = 0, max = parent.childCount; i < max; i++)
        {
            UIMissionItem ui = parent.GetChild(i).GetComponent<UIMissionItem>();
            if (ui != null)
            {
                items.Add(ui);
            }
        }

        for (int i = 0, max = items.Count; i < max; i++)
        {
            items[i].gameObject.SetActive(foldOut);
        }

        tab.Reposition();
    }

    private void OnClick()
    {
        foldOut = !foldOut;
        UpdatePanel();
        UISingleton<UIMissionMenu>.Instance.ClickMissionTab(this);
    }

    private void OnDestroy()
    {
        items.Clear();
        items = null;
    }
}
