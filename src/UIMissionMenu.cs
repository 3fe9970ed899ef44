/*
 * Builds the mission screen from two parts: a left list of main and side missions in two foldable
 * tables, and a right pane for the selected mission. The pane shows the mission's target, issuing
 * NPC and awards. UpdatePanel fills both tables from MissionManager, lays out the left list, then
 * refreshes the right pane. If nothing is selected, the right pane falls back to the first main
 * row, else the first side row. Clicking a title moves the highlight between rows. The back button
 * clears the selection and sprite references, deletes the panel and hides the money panel.
 */
using UnityEngine;
using System.Collections.Generic;

// 任务界面.
public class UIMissionMenu : UISingleton<UIMissionMenu>
{
    [SerializeField]
    private UIScrollView sv;
    [SerializeField]
    private UITable tabMissions;
    [SerializeField]
    private UITable tabAwards;
    [SerializeField]
    private UILabel labTarget;
    [SerializeField]
    private UILabel labPickUpNPC;
    [SerializeField]
    private UISprite spPickUp;
    [SerializeField]
    private UITexture texPickUp;
    [SerializeField]
    private UIMissionTable tabMain;
    [SerializeField]
    private UIMissionTable tabSide;
    [SerializeField]
    private GameObject btnBack;
    [SerializeField]
    private GameObject titlePrefab;
    [SerializeField]
    private GameObject awardPrefab;
    [SerializeField]
    private UIAtlas atlasNPC;

    /// <summary>
    /// The highlighted row. It stays null until a title is clicked or UpdatePanelRight picks a
    /// default, and Release sets it back to null.
    /// </summary>
    private UIMissionItem selected;

    // 点击任务页签
    public void ClickMissionTab(UIMissionTable ui)
    {
        // Folding a table only changes which rows are active, so the list is repositioned and the
        // scroll view reset.
        UpdatePanelLeft();
    }
    // 点击任务标题
    public void ClickMissionTitle(UIMissionItem ui)
    {
        // Clicking the title that is already selected does nothing, so its award rows are not
        // rebuilt.
        if (selected == ui)
        {
            return;
        }

        // 恢复原来选择
        if (selected != null && selected != ui)
        {
            selected.SetSelect(false);
        }

        selected = ui;
        selected.SetSelect(true);
        UpdatePanelRight();
    }



    // 更新右侧信息面板
    private void UpdatePanelRight()
    {
        if (selected == null)
        {
            // Default choice: with no main rows and two side rows, the first side row is selected.
            if (tabMain != null && tabMain.items.Count != 0)
            {
                selected = tabMain.items[0];
            }
            else if (tabSide != null && tabSide.items.Count != 0)
            {
                selected = tabSide.items[0];
            }
        }

        // Both tables empty: the right pane is cleared and nothing is highlighted.
        if (selected == null)
        {
            ResetMissionInfo();
            return;
        }
        
        selected.SetSelect(true);
        // The row holds only an id. The data comes from MissionManager, and an unknown id clears
        // the pane and logs a warning.
        Mission mission = MonoSingleton<MissionManager>.Instance.GetMission(selected.missionId);
        if (mission == null)
        {
            ResetMissionInfo();
            Debug.LogWarning("[Error] id = " + selected.missionId);
            return;
        }

        // Old award rows go first, or each refresh would add another set under tabAwards.
        ResetAwardInfo();

        // 目标描述
        if (labTarget != null)
        {
            labTarget.text = mission.GetTargetDesc();
        }

        // 发布者名称
        if (labPickUpNPC != null)
        {
            labPickUpNPC.text = mission.GetPickUpNPCName();
        }

        // 发布者图标
        if (spPickUp != null)
        {
            spPickUp.atlas = atlasNPC;
            spPickUp.spriteName = mission.GetPickUpIconName();
        }

        // 奖励
        for (int i = 0, max = mission.awards.Count; i < max; i++)
        {
            // awards and awardsAmount are read at the same index, so awardsAmount must have at
            // least as many entries as awards.
            UIAwardItem ui = NGUITools.AddChild(tabAwards.gameObject, awardPrefab).GetComponent<UIAwardItem>();
            if (ui != null)
            {
                ui.UpdatePanel(mission.awards[i], mission.awardsAmount[i]);
            }
        }

        // Destroy only takes effect at the end of the frame, so the layout is also flagged to run
        // again once the old rows are gone.
        tabAwards.Reposition();
        tabAwards.repositionNow = true;
    }

    // 更新左侧任务列表
    private void UpdatePanelLeft()
    {
        tabMissions.Reposition();
        sv.ResetPosition();
    }

    public void UpdatePanel()
    {
        // Both tabs are filled first, because UpdatePanelLeft lays them out and UpdatePanelRight
        // reads their items for its default choice.
        UpdateTab(tabMain, MainType.Main);
        UpdateTab(tabSide, MainType.Side);
        UpdatePanelLeft();
        UpdatePanelRight();
    }

    // 返回按钮.
    private void ClickBtnBack(GameObject go)
    {
        // Release runs here and again in OnDestroy. On the second run, selected and spPickUp are
        // already null.
        Release();
        GameUIControl.Instance.DeletePanel(this.gameObject);
        UISingleton<Panel_Money>.Instance.Show(false);
    }

    // 更新一个页签
    private void UpdateTab(UIMissionTable tab, MainType type)
    {
        if (tab == null)
        {
            return;
        }
        // 获得任务列表，已经排序
        List<Mission> list = MonoSingleton<MissionManager>.Instance.GetMissions(type);
        // 不显示子任务
        Mission mission = null;
        // Walks backwards so RemoveAt never shifts entries not yet visited. Child missions and
        // those in Success or Init state are dropped, and the rest keep MissionManager's order.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            mission = list[i];
            if (mission.HasParentMission() || 
                mission.state == (int)MissionState.Success || 
                mission.state == (int)MissionState.Init)
            {
                list.RemoveAt(i);
            }
        }
        // 创建列表
        int num = list.Count;
        // Rows are matched to list by index below, so after this call tab.items needs at least num
        // entries.
        ModifyListSize<UIMissionItem>(num, 
            tab.items, tab.tab.gameObject, titlePrefab, 
            null, null);

        // 更新每个条目
        for (int i = 0; i < num; i++)
        {
            tab.items[i].UpdatePanel(list[i]);
        }

        // Rebuilds the table's items from its children and applies the fold state.
        tab.UpdatePanel();
    }

    // 重置奖励信息
    private void ResetAwardInfo()
    {
        Transform grid = tabAwards.transform;
        // Only children with a UIAwardItem are destroyed, so other children of the award table
        // stay.
        for (int i = grid.childCount - 1; i >= 0; i--)
        {
            UIAwardItem ui = grid.GetChild(i).GetComponent<UIAwardItem>();
            if (ui != null)
            {
                GameObject.Destroy(ui.gameObject);
            }
        }
    }

    // 重置单个任务信息
    private void ResetMissionInfo()
    {
        ResetAwardInfo();
        // 目标描述
        if (labTarget != null)
        {
            labTarget.text = string.Empty;
        }
    }

    private void Release()
    {
        if (selected != null)
        {
            selected.SetSelect(false);
            selected = null;
        }

        // Once spPickUp is null, later right-pane updates skip the NPC icon.
        atlasNPC = null;

        if (spPickUp != null)
        {
            if (spPickUp.atlas != null)
            {
                spPickUp.atlas = null;
            }
            spPickUp = null;
        }
        ResetMissionInfo();
    }

    private void OnDestroy()
    {
        Release();
        // Clears the static instance so later lookups do not find the destroyed menu.
        UISingleton<UIMissionMenu>._instance = null;
    }

    private void Awake()
    {
        if (spPickUp != null)
        {
            // Starts with no NPC icon until a mission is shown.
            spPickUp.spriteName = string.Empty;
        }
        UIEventListener.Get(btnBack).onClick = ClickBtnBack;
    }
}
