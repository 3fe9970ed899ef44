/*
 * Drives one selectable equipment slot: Show fills it from an ItemData (stars, level, icon,
 * background) and caches the exp it is worth as a material, and Hide empties it. Each click goes
 * through SetConfirmHide, which flips the selection, records it in
 * Panel_ExclusiveEquipment.Instance.isUseItemData under the caller's index, adjusts that panel's
 * chooseCount and returns the signed exp change. Show must run before SetConfirmHide or GetExp,
 * since both rely on data and exp set there.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Show and Hide toggle the BoxCollider found from itemIcon upward, which is how clicks on the slot
/// are enabled or blocked.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class ExclusiveEquipmentItem : MonoBehaviour
{
    /// <summary>
    /// True from Show until Hide, letting callers tell filled slots from empty ones.
    /// </summary>
    public bool bUsing { get; private set; }
    /// <summary>
    /// 图标背景
    /// </summary>
    [SerializeField]
    private UISprite itemBg;
    /// <summary>
    /// 图标
    /// </summary>
    [SerializeField]
    private UISprite itemIcon;
    /// <summary>
    /// 星星
    /// </summary>
    [SerializeField]
    private List<UISprite> star;

    /// <summary>
    /// 等级
    /// </summary>
    [SerializeField]
    private UILabel lab_lv;
    [SerializeField]
    private GameObject spr_confirm;

    //item数据
    private ItemData data;
    //item做强化材料提供的经验
    private int expSum;
    //item计算后的经验
    private int exp;
    //是否显示被选中状态
    private bool isUnselected = true;

    /// <summary>
    /// Does not reset isUnselected; Show resets it when the slot is filled again.
    /// </summary>
    public void Hide()
    {
        this.bUsing = false;

        data = null;
        itemIcon.spriteName = string.Empty;
        spr_confirm.SetActive(false);
        lab_lv.gameObject.SetActive(false);
        itemIcon.GetComponentInParent<BoxCollider>().enabled = false;

        for (int i = 0; i < star.Count; i++)
        {
            star[i].gameObject.SetActive(false);
        }
    }

    public void Show(ItemData itemData)
    {
        this.bUsing = true;

        data = itemData;
        itemIcon.GetComponentInParent<BoxCollider>().enabled = true;
        spr_confirm.SetActive(false);
        isUnselected = true;

        //是否是未使用过的装备，如果是的，星级不显示
        if (itemData.grade == -1)
        {
            for (int i = 0; i < star.Count; i++)
            {
                star[i].gameObject.SetActive(false);
            }
            lab_lv.gameObject.SetActive(false);
        }
        else
        {
            //图标星级显示
            for (int i = 0; i < star.Count; i++)
            {
                star[i].gameObject.SetActive(true);
                // With grade 2, stars 0 and 1 get ee- star1 and every later star gets ee- star2.
                if (i < itemData.grade)
                {
                    star[i].spriteName = "ee- star1";
                }
                else
                {
                    star[i].spriteName = "ee- star2";
                }
            }

            lab_lv.gameObject.SetActive(true);
            lab_lv.text = itemData.lv.ToString();
        }

        Item item = ItemManager.Instance.GetItem(itemData.hashId);
        itemIcon.spriteName = item.database.icon;

        // Exactly two entries in indexList select the purple background; any other count uses the
        // plain one.
        if (itemData.indexList.Count == 2)
        {
            itemBg.spriteName = "ee- itemBg_purple";
        }
        else
        {
            itemBg.spriteName = "ee- itemBg";
        }

        // expSum must be zeroed before GetExp, because GetExp only adds to it.
        expSum = 0;
        exp = GetExp(data.lv);
    }

    /// <summary>
    /// 按钮事件调用方法，记录该item绑定的序列号的选中状态，并切换选中显示
    /// 返回选中（正）或取消选中（负）带来的经验变化
    /// </summary>
    /// <param name="index">该item绑定的序列号</param>
    public int SetConfirmHide(int index)
    {
        // The stored value is the state before this toggle, so it is true when this call selects
        // the item: the first click stores true and returns +exp, the second stores false and
        // returns -exp.
        if (Panel_ExclusiveEquipment.Instance.isUseItemData.ContainsKey(index) == true)
        {
            Panel_ExclusiveEquipment.Instance.isUseItemData[index] = isUnselected;
        }
        else
        {
            Panel_ExclusiveEquipment.Instance.isUseItemData.Add(index, isUnselected);
        }

        // An unselected item: this branch selects the item and adds its exp.
        if (isUnselected)
        {
            spr_confirm.SetActive(true);
            isUnselected = false;
            //已选中的切片数
            Panel_ExclusiveEquipment.Instance.chooseCount++;
            return exp;
        }
        else
        {
            spr_confirm.SetActive(false);
            isUnselected = true;
            //已选中的切片数
            Panel_ExclusiveEquipment.Instance.chooseCount--;
            return -exp;
        }
    }

    //普通的item内经验计算
    public int GetExp(int level)
    {
        // Grade 2 or above is worth nothing; an item with no exp of its own is worth a flat 1000;
        // otherwise lv must be at least 1.
        if (data.grade >= 2)
        {
            return 0;
        }
        else
        {
            if (data.exp > 0)
            {
                if (data.lv >= 1)
                {
                    if (level > 0)
                    {
                        level -= 1;
                        // Adds 3000 + 1500 * (level - 1) for each level down to 1, keeping the
                        // running sum in expSum across the recursive calls. For lv 3 this gives 6000
                        // + 4500 + 3000 = 13500, and 13500 * 0.8 = 10800 is returned.
                        expSum += 3000 + 1500 * (level);
                        // The recursive call's return value is dropped; only its additions to
                        // expSum matter, and the outer call returns the final sum.
                        GetExp(level);
                    }

                    // The cast truncates, so the 80% share is rounded down.
                    return (int)(expSum * 0.8f);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1000;
            }
        }
    }
}
