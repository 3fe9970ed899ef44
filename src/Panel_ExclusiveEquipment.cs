/*
 * Shows one exclusive equipment item in detail and runs its enhancement. Other items from the
 * player's equipment list are picked as material, and their experience is spent, together with
 * gold, to raise the viewed item's level. UpdateInfomation must run first: it sets itemData, takes
 * the shared equipItems list as itemDataList and removes the viewed item from it, so the grid
 * built from that list never shows the item itself. The enhance button switches go1 to go2 and
 * fills a pooled grid of nodes from itemDataList; tapping a node opens panel2 for that candidate,
 * and confirming it adds its experience to the running exp field. The second enhance button
 * charges gold, applies exp in ChangeEquipInfo, levels the item up and removes the entries flagged
 * in isUseItemData, while OnDestroy hands the list back and re-activates whichever list panel is
 * still open.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Scene singleton reached through Instance; the equip and unload handlers read pkmData without a
/// null check, so it has to be set before those buttons can be tapped.
/// </summary>
public class Panel_ExclusiveEquipment : MonoBehaviour
{

    /// <summary>
    /// Hidden when the select panel or the super evolution panel is opened on top, while this
    /// component and its Instance stay alive underneath.
    /// </summary>
    public GameObject root;

    [SerializeField]
    GameObject go1;//强化前界面
    [SerializeField]
    GameObject go2;//强化后界面
    [SerializeField]
    GameObject btn_return;
    [SerializeField]
    GameObject btn_equip;

    [SerializeField]
    UISprite btn_qianghua;//强化按钮
    [SerializeField]
    UISprite btn_upgrade;//升级改造
    [SerializeField]
    GameObject btn_unload;//装备面板卸下按钮

    [SerializeField]
    UILabel lab_name;
    [SerializeField]
    UISprite spr_itemBg;
    [SerializeField]
    UISprite spr_item;
    [SerializeField]
    List<UISprite> spr_star;
    [SerializeField]
    UILabel lab_lv;
    [SerializeField]
    UILabel lab_lvExp;
    [SerializeField]
    UISprite slider;
    [SerializeField]
    UILabel lab_des;

    [SerializeField]
    List<UILabel> lab_attType;
    [SerializeField]
    List<UILabel> lab_ability;
    [SerializeField]
    UILabel lab_allAbility;
    [SerializeField]
    GameObject lab_tips;

    [SerializeField]
    UIScrollView sv;
    [SerializeField]
    Transform tb;
    [SerializeField]
    List<UILabel> lab_attType2;
    [SerializeField]
    List<UILabel> lab_ability2;
    [SerializeField]
    UILabel lab_allAbility2;
    [SerializeField]
    UILabel lab_result;//装备突破
    
    [SerializeField]
    List<GameObject> arrows;

    [SerializeField]
    UISprite qianghuaBtn2;//强化按钮
    [SerializeField]
    List<UISprite> chooseBtn;
    /// <summary>
    /// Pooled grid nodes; InitItem fills node i from itemDataList[i], so a node's position in this
    /// list is also the index of its item. CreateNode clones the first entry, so at least one node
    /// has to be assigned here.
    /// </summary>
    [SerializeField]
    List<ExclusiveEquipmentItem> equipItemList = new List<ExclusiveEquipmentItem>();
    private ExclusiveEquipmentItem equipItem;

    private AudioManager audioMgr;

    [HideInInspector]
    public ItemData itemData;

    /// <summary>
    /// Localization keys for the five grades, read as gradeList[grade - 1]; grade 3 reads the third
    /// key, and a grade outside 1 to 5 has no entry.
    /// </summary>
    private List<string> gradeList = new List<string>() { "k1878", "k1879", "k1880", "k1881", "k1882" };//装备等级列表
    private Item item;
    /// <summary>
    /// Scroll view position and clip offset as they were in Start, put back by AdjustNodes when the
    /// view has no SpringPanel.
    /// </summary>
    private Vector3 scrollPosition;
    private Vector3 scrollClipOffset;
    /// <summary>
    /// Running experience total: reset to itemData.exp in UpdateInfomation, grown by each confirmed
    /// material, and written into itemData.exp on enhance. The difference exp - itemData.exp is the
    /// amount being paid for in gold.
    /// </summary>
    private int exp;//累计升阶长度

    /// <summary>
    /// Position the viewed item had in equipItems before UpdateInfomation removed it, or -1 when it
    /// was not in the list.
    /// </summary>
    private int viewedIndex = -1;
    /// <summary>
    /// Scratch list for ChangeEquipInfo: filled from isUseItemData, sorted, used to remove entries
    /// and then cleared again.
    /// </summary>
    private List<int> chosenIndexes = new List<int>();

    [SerializeField]
    GameObject panel1, panel2;//界面
    [SerializeField]
    GameObject btn_return_choose;
    [SerializeField]
    UISprite spr_itemBg_choose;
    [SerializeField]
    UISprite spr_item_choose;
    [SerializeField]
    UILabel lab_name_choose;
    [SerializeField]
    UILabel lab_lv_choose;
    [SerializeField]
    UILabel lab_lvExp_choose;
    [SerializeField]
    UISprite slider_choose;
    [SerializeField]
    List<UISprite> spr_star_choose;
    [SerializeField]
    UILabel lab_des_choose;

    [SerializeField]
    List<UILabel> lab_attType_choose;
    [SerializeField]
    List<UILabel> lab_ability_choose;
    [SerializeField]
    UILabel lab_allAbility_choose;
    [SerializeField]
    UILabel lab_result_choose;//装备突破

    [SerializeField]
    GameObject chooseBtn_choose;
    [HideInInspector]
    public PokemonData pkmData;
    /// <summary>
    /// Decides in SetQianghuaBtn2 whether the second enhance button is active; this class itself
    /// only ever sets it back to zero.
    /// </summary>
    [HideInInspector]
    public int chooseCount;

    bool isClickQianghuaBtn;//是否点击了强化按钮

    public static Panel_ExclusiveEquipment Instance { get; private set; }
    [HideInInspector]
    public List<ItemData> itemDataList = new List<ItemData>();//装备列表
    [HideInInspector]
    public Dictionary<int, bool> isUseItemData = new Dictionary<int, bool>();//装备列表是否被使用


    void Awake()
    {
        // Cleared again in OnDestroy, so other code can test Instance against null to learn
        // whether this panel is open.
        Instance = this;
        audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
    }

    void Start()
    {
        // Cached once before any grid rebuild, so AdjustNodes can snap the scroll view back to
        // this starting place.
        scrollPosition = sv.transform.position;
        scrollClipOffset = sv.GetComponent<UIPanel>().clipOffset;
        UIEventListener.Get(btn_equip).onClick = go =>
        {
            audioMgr.PlaySound(SoundType.Click);
            if (Panel_Details.Instance != null)//从装备详情界面打开
            {
                Debug.Log("装备成功");
                GameUIControl.Instance.DeletePanel(gameObject);
                // The returned flag is only logged; the equipment list panel is shown and closed
                // whether or not equipping worked.
                bool isSet = pkmData.EquipItem_equip(itemData);//装备成功
                Debug.Log("isSet = " + isSet);
                Panel_EquipmentList.Instance.gameObject.SetActive(true);
                Panel_EquipmentList.Instance.ClosePanel();
            }
            else//从装备选择界面打开
            {
                // The select panel takes over with the same itemData and only root is hidden, so
                // this component is not destroyed on this path.
                GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Backpack_SelectPanel, gg =>
                {
                    gg.GetComponent<Panel_Backpack_SelectPanel>().Show(itemData);
                    root.SetActive(false);
                });
            }
        };
        UIEventListener.Get(btn_return).onClick = go =>
        {
            audioMgr.PlaySound(SoundType.Click);
             // After the enhancement view was opened, return goes back to go1 and calls
             // UpdateInfomation again with default flags, which shows the equip button and hides
             // unload. The item is already out of the list, so IndexOf finds nothing to remove.
             // Only a second tap deletes the panel.
             if(isClickQianghuaBtn){
                go1.SetActive(true);
                go2.SetActive(false);
                UpdateInfomation(itemData);
                isClickQianghuaBtn = false;
            }else{
                GameUIControl.Instance.DeletePanel(gameObject);
            }
        };
        UIEventListener.Get(btn_qianghua.gameObject).onClick = ClickQianghuaBtn;
        UIEventListener.Get(btn_upgrade.gameObject).onClick = go =>
        {
            audioMgr.PlaySound(SoundType.Click);
            GameUIControl.Instance.LoadUINP(GameUIType.Panel_SuperEvolution, gg =>
            {
                GameUIControl.Instance.NotAllowControl();//打开面板后不允许操作左右滑动
                // The panel is looked up by its scene name and must have a child called Compose;
                // if either is missing, Find returns null and the next line throws.
                GameObject superEvolutionPanel = GameObject.Find("Panel_SuperEvolution");
                GameObject compose = superEvolutionPanel.transform.Find("Compose").gameObject;
                compose.SetActive(true);
                compose.GetComponent<UISECompose>().SetEquipData(itemData);
                if(Panel_Backpack.Instance != null)
                {
                    Panel_Backpack.Instance.gameObject.SetActive(false);
                }
                root.SetActive(false);
            });
        };
        UIEventListener.Get(btn_unload).onClick = go =>
        {
            audioMgr.PlaySound(SoundType.Click);
            // pkmData is read here without a check, so this button only works when the panel was
            // opened with a pokemon data object set.
            ItemData unloadItem = pkmData.UnEquipItem_equip();
            DataManager.I.currData.equipItems.Add(unloadItem);
            GameUIControl.Instance.DeletePanel(gameObject);
            Panel_EquipmentList.Instance.gameObject.SetActive(true);
        };

        // Leaves the candidate detail in panel2 without confirming, so exp and the chosen
        // materials stay as they were.
        UIEventListener.Get(btn_return_choose).onClick = go =>
        {
            audioMgr.PlaySound(SoundType.Click);
            panel1.SetActive(true);
            panel2.SetActive(false);
        };
    }

    void OnDestroy()
    {
        Instance = null;
        // Puts the working list back and re-adds the viewed item that UpdateInfomation took out,
        // so the item is in equipItems again once the panel closes: not when the panel's own
        // unload has listed it already, nor when its equip has put it on (the destroy comes after).
        DataManager.I.currData.equipItems = itemDataList;
        if (!itemDataList.Contains(itemData) && DataManager.I.currData.TryGetEquipTarget(itemData) == null)
        {
            DataManager.I.currData.equipItems.Add(itemData);
        }
        // The backpack takes precedence over the equipment list, and it is also refreshed so it
        // draws the list just restored to equipItems.
        if (Panel_Backpack.Instance != null)
        {
            Panel_Backpack.Instance.gameObject.SetActive(true);
            Panel_Backpack.Instance.Refresh();
        }
        else if (Panel_EquipmentList.Instance != null)
        {
            Panel_EquipmentList.Instance.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 更新界面信息
    /// </summary>
    /// <param name="itemData">装备信息</param>
    /// <param name="isOpenFromEquipmentList">是否为从装备列表打开界面</param>
    public void UpdateInfomation(ItemData itemData,bool isOpenFromEquipmentList = false,bool isEquip = false)
    {
        //装备界面显示/隐藏
        if (isOpenFromEquipmentList)
        {
            // This only hides; nothing in the method turns the enhance button back on, so a later
            // call with false leaves it as it was.
            btn_qianghua.gameObject.SetActive(false);
        }
        // Exactly one of the equip and unload buttons is visible after this branch.
        if (isEquip)
        {
            btn_equip.SetActive(false);
            btn_unload.SetActive(true);
        }
        else
        {
            btn_equip.SetActive(true);
            btn_unload.SetActive(false);
        }

        this.itemData = itemData;
        // Order matters: the shared list is taken first and the viewed item removed afterwards, so
        // equipItems and itemDataList both lose it at once.
        itemDataList = DataManager.I.currData.equipItems;
        viewedIndex = DataManager.I.currData.equipItems.IndexOf(itemData);
        if (viewedIndex != -1)
        {
            itemDataList.RemoveAt(viewedIndex);
        }

        // Grade 5 is the highest, so upgrading is hidden; level 12 is the cap that ChangeEquipInfo
        // also enforces, so enhancing is hidden too.
        if(itemData.grade >= 5)
        {
            btn_upgrade.gameObject.SetActive(false);
        }
        if(itemData.lv >= 12)
        {
            btn_qianghua.gameObject.SetActive(false);
        }

        item = MonoSingleton<ItemManager>.Instance.GetItem(itemData.hashId);
        lab_name.text = item.GetName() + " - " + Localization.Get(gradeList[itemData.grade - 1]);
        // Exactly two entries in indexList give the purple background; any other count gives the
        // plain one.
        if(itemData.indexList.Count == 2)
        {
            spr_itemBg.spriteName = "ee- itemBg_purple";
        }else{
            spr_itemBg.spriteName = "ee- itemBg";
        }
        spr_item.spriteName = item.database.icon;
        lab_des.text = item.GetDesc();

        lab_lv.text = itemData.lv.ToString();
        // exp restarts from the stored experience, so materials confirmed in an earlier
        // enhancement view no longer count.
        exp = itemData.exp;
        // Progress is shown against the cumulative threshold, not against the current level alone:
        // at level 1 with 5000 exp it reads 5000/7500 and fills to about 0.67.
        lab_lvExp.text = itemData.exp.ToString() + "/" + GetNeedExp(itemData.lv);
        slider.fillAmount = (float)itemData.exp / GetNeedExp(itemData.lv);
        //属性类型
        for (int i = 0; i < lab_attType.Count; i++)
        {
            // Positions listed in indexList get key k1865 and all others k1866; with any other
            // indexList count the labels keep whatever text they had.
            if (itemData.indexList.Count == 1)
            {
                if (i == itemData.indexList[0])
                {
                    lab_attType[i].text = Localization.Get("k1865");
                }
                else
                {
                    lab_attType[i].text = Localization.Get("k1866");
                }
            }
            else if (itemData.indexList.Count == 2)
            {
                if (i == itemData.indexList[0] || i == itemData.indexList[1])
                {
                    lab_attType[i].text = Localization.Get("k1865");
                }
                else
                {
                    lab_attType[i].text = Localization.Get("k1866");
                }
            }
        }
        //百分比
        lab_ability[0].text = itemData.abilityList[0].ToString();
        lab_ability[1].text = itemData.abilityList[1].ToString();
        lab_ability[2].text = itemData.abilityList[2].ToString();
        lab_ability[3].text = itemData.abilityList[3].ToString();
        lab_ability[4].text = itemData.abilityList[4].ToString();
        lab_ability[5].text = itemData.abilityList[5].ToString();
        // abilityList needs at least six entries; the total label shows their sum, so values 3, 0,
        // 0, 2, 0 and 1 give +6.
        lab_allAbility.text = Localization.Get("k1864") + " +" + (itemData.abilityList[0] + itemData.abilityList[1] +
            itemData.abilityList[2] + itemData.abilityList[3] + itemData.abilityList[4] + itemData.abilityList[5]);
        //特殊属性
        string propertyText = string.Empty;
        // Scans the whole property table; when several rows share the item id the last one wins,
        // and with no matching row the label is left empty.
        for(int i = 0; i < ExclusiveEquipmentPropertyDataMgr.Instance.database.Count; i++)
        {
            if(itemData.hashId == ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].itemId)
            {
                string propertyFormat = ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_des;
                if(itemData.grade == 1)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_1);
                }else if(itemData.grade == 2)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_2);
                }
                else if (itemData.grade == 3)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_3);
                }
                else if (itemData.grade == 4)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_4);
                }
                else if (itemData.grade == 5)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_5);
                }
            }
        }
        lab_result.text = propertyText;

        // The first grade stars get the filled sprite: grade 3 fills stars 0 to 2 and leaves the
        // rest empty.
        for (int i = 0; i < spr_star.Count; i++)
        {
            if (i < itemData.grade)
            {
                spr_star[i].spriteName = "ee- star1";
            }
            else
            {
                spr_star[i].spriteName = "ee- star2";
            }
        }
    }

    private void ClickQianghuaBtn(GameObject go)
    {
        audioMgr.PlaySound(SoundType.Click);
        // Set so the return button goes back to go1 instead of closing the panel.
        isClickQianghuaBtn = true;
        ChangeQianghua();
        InitItem();
        SetQianghuaBtn2();
        // Handlers are assigned with =, not +=, so repeated clicks replace them instead of
        // stacking calls.
        UIEventListener.Get(qianghuaBtn2.gameObject).onClick = ClickQianghuaBtn2;
        foreach(UISprite s in chooseBtn)
        {
            UIEventListener.Get(s.gameObject).onClick = ClickChooseBtn;
        }
        foreach(ExclusiveEquipmentItem e in equipItemList)
        {
            UIEventListener.Get(e.gameObject).onClick = ClickEquipItem;
        }
    }

    //强化按钮
    private void ClickQianghuaBtn2(GameObject go)
    {
        audioMgr.PlaySound(SoundType.Click);
        // Reset first, so the SetQianghuaBtn2 call at the end of ChangeEquipInfo draws the button
        // gray after an enhancement.
        chooseCount = 0;
        //金币消耗
        int goldCost = GetNeedGold(exp - itemData.exp);
        // Only the added experience is charged: with itemData.exp at 2000 and exp at 3200 the cost
        // is 1200 * 2 = 2400 gold.
        if (DataManager.I.currData.GetGold() >= goldCost)
        {
            //可以进行强化
            DataManager.I.currData.ChangeGold(-goldCost);
        }else{
            //金币不足
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k4005"), null);
            // On failure only the message box appears; gold, exp, itemData and the chosen
            // materials stay untouched.
            return;
        }
        ChangeEquipInfo();
    }

    /// <summary>
    /// 装备信息变化
    /// </summary>
    private void ChangeEquipInfo()
    {
        Debug.Log("exp = " + exp);
        // Written before the level check, since GetNeedExp is compared with the stored value and
        // not with the field.
        itemData.exp = exp;
        // Because the thresholds are cumulative, exp stays as it is when the level rises. The
        // recursive call levels up again while the total still reaches the next threshold. For
        // example, 14000 exp at level 0 passes 3000, 7500 and 13500, then stops below 21000 at
        // level 3. The innermost call also consumes the chosen materials and clears isUseItemData,
        // so the outer passes find nothing left to remove. Level 12 is the highest.
        if(itemData.exp >= GetNeedExp(itemData.lv) && itemData.lv < 12)
        {
            itemData.lv++;
            // Abilities are recalculated once per level gained, so a jump of three levels calls
            // this three times.
            itemData.ChangeEquipAbility();
            ChangeEquipInfo();
        }
        // Runs again as each recursive call returns, ending with the final level and threshold.
        lab_lv.text = itemData.lv.ToString();
        lab_lvExp.text = itemData.exp.ToString() + "/" + GetNeedExp(itemData.lv);
        slider.fillAmount = (float)itemData.exp / GetNeedExp(itemData.lv);
        ChangeQianghua();

        foreach (KeyValuePair<int, bool> choice in isUseItemData)
        {
            if (choice.Value)
            {
                Debug.Log(choice.Key);
                // Only entries marked true are consumed; keys marked false are dropped by the
                // Clear below without removing anything.
                chosenIndexes.Add(choice.Key);
            } 
        }
        /* 排序：判断数组大小：大的右移 */
        for (int pass = 0; pass < chosenIndexes.Count; pass++)
        {
            // Each pass moves the largest remaining index to the end, so after Count passes the
            // list is in ascending order.
            for (int i = 0; i < chosenIndexes.Count - 1; i++)
            {
                if (chosenIndexes[i] > chosenIndexes[i + 1])
                {
                    int larger = chosenIndexes[i];
                    chosenIndexes[i] = chosenIndexes[i + 1];
                    chosenIndexes[i + 1] = larger;
                }
            }
        }
        // Removing from the highest index down keeps the lower indexes valid: keys 5 and 2 are
        // sorted to 2, 5, then index 5 is removed before 2, so the second removal still hits the
        // intended item.
        for (int i = chosenIndexes.Count - 1; i >= 0; i--)
        {
            itemDataList.RemoveAt(chosenIndexes[i]);
        }
        // Emptied so the next enhancement starts with no choices carried over.
        isUseItemData.Clear();
        chosenIndexes.Clear();
        // The grid is rebuilt from the shortened list, so the consumed materials disappear from it
        // at once.
        InitItem();
        SetQianghuaBtn2();
    }

    /// <summary>
    /// 改变强化界面(强化前面板改变为强化后面板)
    /// </summary>
    private void ChangeQianghua()
    {
        // Swaps to the enhancement view and refreshes its labels from itemData; ChangeEquipInfo
        // calls it again so abilities changed by a level-up are shown.
        go1.SetActive(false);
        go2.SetActive(true);
        for (int i = 0; i < lab_attType2.Count; i++)
        {
            if (itemData.indexList.Count == 1)
            {
                if (i == itemData.indexList[0])
                {
                    lab_attType2[i].text = Localization.Get("k1865");
                }
                else
                {
                    lab_attType2[i].text = Localization.Get("k1866");
                }
            }
            else if (itemData.indexList.Count == 2)
            {
                if (i == itemData.indexList[0] || i == itemData.indexList[1])
                {
                    lab_attType2[i].text = Localization.Get("k1865");
                }
                else
                {
                    lab_attType2[i].text = Localization.Get("k1866");
                }
            }
        }
        //百分比
        lab_ability2[0].text = itemData.abilityList[0].ToString();
        // Same six-entry layout as the go1 view, but written to the go2 labels.
        lab_ability2[1].text = itemData.abilityList[1].ToString();
        lab_ability2[2].text = itemData.abilityList[2].ToString();
        lab_ability2[3].text = itemData.abilityList[3].ToString();
        lab_ability2[4].text = itemData.abilityList[4].ToString();
        lab_ability2[5].text = itemData.abilityList[5].ToString();
        lab_allAbility2.text = Localization.Get("k1864") + " +" + (itemData.abilityList[0] + itemData.abilityList[1] +
            itemData.abilityList[2] + itemData.abilityList[3] + itemData.abilityList[4] + itemData.abilityList[5]);
        //属性箭头
        arrows[itemData.indexList[0]].SetActive(true);
        // Arrows are only switched on here, never off; indexList must hold at least one valid
        // index into arrows.
        if (itemData.indexList.Count == 2)
        {
            arrows[itemData.indexList[1]].SetActive(true);
        }
    }

    /// <summary>
    /// 初始化装备选择界面
    /// </summary>
    private void InitItem()
    {
         // With nothing to offer, the tip replaces the scroll view and no nodes are touched.
         if (itemDataList.Count == 0)
        {
            lab_tips.SetActive(true);
            sv.gameObject.SetActive(false);
        }
        else
        {
            lab_tips.SetActive(false);
            sv.gameObject.SetActive(true);
            int dataLength = itemDataList.Count;
            // The pool is sized before filling; node i shows itemDataList[i] and surplus nodes are
            // hidden, so 5 items on 9 nodes hide nodes 5 to 8.
            AdjustNodes(dataLength);
            int nodeCount = equipItemList.Count;
            for (int i = 0; i < nodeCount; i++)
            {
                ExclusiveEquipmentItem node = equipItemList[i];
                if (i < dataLength)
                {
                    node.Show(itemDataList[i]);
                }
                else
                {
                    node.Hide();
                }
            }
        }
    }

    /// <summary>
    /// 调整节点(数量为9个.大于9个增加节点,小于9个把之前的节点删除)
    /// </summary>
    /// <param name="num">开启节点数量</param>
    private void AdjustNodes(int num)
    {
        var nodeCount = equipItemList.Count;
        var extraNodes = new List<ExclusiveEquipmentItem>();

        // Above nine items the pool grows or shrinks to exactly num nodes; at nine or fewer, nodes
        // past the ninth are destroyed and InitItem hides the rest. With 12 items and 9 nodes,
        // nodes 9 to 11 are created; if the list then drops to 7, those three are destroyed. A
        // pool smaller than nine is never topped up here.
        if (num > 9)
        {
            int distvalue = num - nodeCount;
            if (distvalue > 0)
            {
                //当前显示的数量 小于 需要显示的数量
                for (int i = nodeCount; i < num; i++)
                {
                    equipItemList.Add(CreateNode(i));
                }
            }
            else if (distvalue < 0)
            {
                //删除多余的item
                for (int i = num; i < nodeCount; i++)
                {
                    extraNodes.Add(equipItemList[i]);
                }

                // Removal runs in a second loop, so the index loop above reads equipItemList
                // before it starts to shrink.
                for (int i = 0; i < extraNodes.Count; i++)
                {
                    equipItemList.Remove(extraNodes[i]);
                    Destroy(extraNodes[i].gameObject);
                }
            }
        }
        else
        {
            for (int i = 9; i < nodeCount; i++)
            {
                extraNodes.Add(equipItemList[i]);
            }
            for (int i = 0; i < extraNodes.Count; i++)
            {
                equipItemList.Remove(extraNodes[i]);
                Destroy(extraNodes[i].gameObject);
            }
            extraNodes.Clear();
        }

        // A SpringPanel on the view is disabled so it stops moving the view; without one the
        // position cached in Start is put back. ResetPosition and the table Reposition then lay
        // out the new node count.
        if (sv.GetComponent<SpringPanel>() != null)
        {
            sv.GetComponent<SpringPanel>().enabled = false;
        }
        else
        {
            sv.transform.position = scrollPosition;
            sv.GetComponent<UIPanel>().clipOffset = scrollClipOffset;
        }
        sv.ResetPosition();
        tb.GetComponent<UITable>().Reposition();
    }

    ExclusiveEquipmentItem CreateNode(int index)
    {
        // The first node is the template; after reparenting under tb the scale is reset to one and
        // the clone is named after its item index.
        Transform node = Instantiate(equipItemList[0].transform);
        node.parent = tb;
        node.localScale = Vector3.one;
        node.gameObject.name = index.ToString();
        // Each clone gets its own click handler here, and it is shown with its item at once.
        UIEventListener.Get(node.gameObject).onClick = ClickEquipItem;
        node.GetComponent<ExclusiveEquipmentItem>().Show(itemDataList[index]);
        return node.GetComponent<ExclusiveEquipmentItem>();
    }

    /// <summary>
    /// 点击道具
    /// </summary>
    /// <param name="go">按钮</param>
    private void ClickEquipItem(GameObject go)
    {
        audioMgr.PlaySound(SoundType.Click);
        // The node's place in equipItemList is the index of its item in itemDataList, because
        // InitItem fills node i from entry i.
        int index = equipItemList.IndexOf(go.GetComponent<ExclusiveEquipmentItem>());
        ShowEquipPanel(itemDataList[index], index);
    }

    /// <summary>
    /// 展示装备面板
    /// </summary>
    /// <param name="itemData">物品信息</param>
    private void ShowEquipPanel(ItemData itemData, int index)
    {
        // Shows one candidate material in panel2 with the same layout as UpdateInfomation; the
        // local itemData and item here leave the panel's own fields unchanged.
        panel1.SetActive(false);
        panel2.SetActive(true);
        Item item = MonoSingleton<ItemManager>.Instance.GetItem(itemData.hashId);
        lab_name_choose.text = item.GetName() + " - " + Localization.Get(gradeList[itemData.grade - 1]);
        if (itemData.indexList.Count == 2)
        {
            spr_itemBg_choose.spriteName = "ee- itemBg_purple";
        }
        else
        {
            spr_itemBg_choose.spriteName = "ee- itemBg";
        }
        spr_item_choose.spriteName = item.database.icon;
        lab_lv_choose.text = itemData.lv.ToString();
        lab_lvExp_choose.text = itemData.exp.ToString() + "/" + GetNeedExp(itemData.lv);
        slider_choose.fillAmount = (float)itemData.exp / GetNeedExp(itemData.lv);
        lab_des_choose.text = item.GetDesc();
        //属性类型
        for (int i = 0; i < lab_attType_choose.Count; i++)
        {
            if (itemData.indexList.Count == 1)
            {
                if (i == itemData.indexList[0])
                {
                    lab_attType_choose[i].text = Localization.Get("k1865");
                }
                else
                {
                    lab_attType_choose[i].text = Localization.Get("k1866");
                }
            }
            else if (itemData.indexList.Count == 2)
            {
                if (i == itemData.indexList[0] || i == itemData.indexList[1])
                {
                    lab_attType_choose[i].text = Localization.Get("k1865");
                }
                else
                {
                    lab_attType_choose[i].text = Localization.Get("k1866");
                }
            }
        }
        //百分比
        lab_ability_choose[0].text = itemData.abilityList[0].ToString();
        lab_ability_choose[1].text = itemData.abilityList[1].ToString();
        lab_ability_choose[2].text = itemData.abilityList[2].ToString();
        lab_ability_choose[3].text = itemData.abilityList[3].ToString();
        lab_ability_choose[4].text = itemData.abilityList[4].ToString();
        lab_ability_choose[5].text = itemData.abilityList[5].ToString();
        lab_allAbility_choose.text = Localization.Get("k1864") + " +" + (itemData.abilityList[0] + itemData.abilityList[1] +
            itemData.abilityList[2] + itemData.abilityList[3] + itemData.abilityList[4] + itemData.abilityList[5]);
        //特殊属性
        string propertyText = string.Empty;
        // Same table scan as in UpdateInfomation: last matching row wins, and no match leaves the
        // label empty.
        for (int i = 0; i < ExclusiveEquipmentPropertyDataMgr.Instance.database.Count; i++)
        {
            if (itemData.hashId == ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].itemId)
            {
                string propertyFormat = ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_des;
                if (itemData.grade == 1)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_1);
                }
                else if (itemData.grade == 2)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_2);
                }
                else if (itemData.grade == 3)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_3);
                }
                else if (itemData.grade == 4)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_4);
                }
                else if (itemData.grade == 5)
                {
                    propertyText = string.Format(propertyFormat, ExclusiveEquipmentPropertyDataMgr.Instance.GetDataBase()[i].property_5);
                }
            }
        }
        lab_result_choose.text = propertyText;

        for (int i = 0; i < spr_star_choose.Count; i++)
        {
            if (i < itemData.grade)
            {
                spr_star_choose[i].spriteName = "ee- star1";
            }
            else
            {
                spr_star_choose[i].spriteName = "ee- star2";
            }
        }
        
        //选择按钮点击事件
        UIEventListener.Get(chooseBtn_choose).onClick = go =>
        {
            // The handler is reassigned on every open, so confirming acts only on the index shown
            // last. SetConfirmHide's return value is added to exp, which later sets both the
            // experience applied and the gold cost.
            audioMgr.PlaySound(SoundType.Click);
            panel1.SetActive(true);
            panel2.SetActive(false);
            exp += equipItemList[index].SetConfirmHide(index);
            Debug.Log("111exp = " + exp);
            SetQianghuaBtn2();
        };
    }

    private void ClickChooseBtn(GameObject go)
    {
        audioMgr.PlaySound(SoundType.Click);
        // Works like radio buttons: the tapped sprite gets the chosen look and all others the
        // unchosen one. A sender that is not in chooseBtn gives index -1 and clears them all.
        int index = chooseBtn.IndexOf(go.GetComponent<UISprite>());
        for (int i = 0; i < chooseBtn.Count; i++)
        {
            if (i == index)
            {
                chooseBtn[i].spriteName = "ee- choose";
            }
            else
            {
                chooseBtn[i].spriteName = "ee- unchoose";
            }
        }
    }

    /// <summary>
    /// 获取升级所需经验的总值
    /// </summary>
    /// <param name="level">当前等级</param>
    /// <returns>每一级所消耗的经验</returns>
    public int GetNeedExp(int level)
    {
        // Sums 3000 + 1500 * k for k from 0 to level, so the result is the total experience needed
        // to pass that level: level 0 gives 3000, level 1 7500, level 2 13500, level 11 135000.
        // itemData.exp is compared with this total directly and is never reduced on a level-up.
        int result = 0;
        level = level + 1;
        while (level > 0)
        {
            level--;
            result += 3000 + 1500 * level;
        }
        return result;
    }

    /// <summary>
    /// 金币消耗=强化增加经验x2。
    /// </summary>
    /// <returns></returns>
    public int GetNeedGold(int exp)
    {
        // The argument is the experience added; adding 1500 exp costs 3000 gold.
        return exp * 2;
    }
    private void SetQianghuaBtn2()
    {
        // At zero or below the collider is disabled, so the gray button cannot be tapped. The
        // outline colors are 0 to 255 RGB values divided down to Unity's 0 to 1 range.
        if (chooseCount <= 0)
        {
            qianghuaBtn2.spriteName = "ee- btn_gray";
            qianghuaBtn2.GetComponentInChildren<UILabel>().effectColor = new Color(140.0f / 255, 140.0f / 255, 140.0f / 255);
            qianghuaBtn2.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            qianghuaBtn2.spriteName = "ee- btn_green";
            qianghuaBtn2.GetComponentInChildren<UILabel>().effectColor = new Color(98.0f / 255, 153.0f / 255, 26.0f / 255);
            qianghuaBtn2.GetComponent<BoxCollider>().enabled = true;
        }
    }
}
