using System;
using System.Collections.Generic;
using Framework.RPGMap;
using UnityEngine;
using Xunit;

/// <summary>
/// Missions (issue 7): registration, stories started by a map tile and by an NPC, counters, save and
/// restore, awards, queries, the mission menu, the task title and banner, area events and save
/// upgrades; one story script of each kind; then the rules of the state scale.
/// </summary>
public class MissionTests
{
    private static MissionManager Mgr { get { return MissionManager.Instance; } }

    /// <summary>
    /// A new game moved into the fire area, where the story NPCs named stand (their load data placed
    /// there), with one strong creature in the party.
    /// </summary>
    private static GameData InFireArea(params string[] npcs)
    {
        Boot.Start();
        GameData gd = DataManager.I.currData;
        gd.pokemons.Add(PokemonData.Create(10001, 60));
        foreach (string k in npcs)
        {
            NPCLoadData ld = gd.GetTaskNPCLoadData(k);
            ld.areaType = GameAreaType.FI_T1;
            ld.loadState = LoadState.LoadAndActive;
        }
        bool there = false;
        TransferManager.Instance.Transfer(new FastTravelPoint { mapArea = MapAreaType.TM_Fire, gameArea = GameAreaType.FI_T1, x = 132, y = 52, roleDir = RoleDir.down }, false, () => there = true);
        EngineLoop.RunUntil(() => there);
        return gd;
    }

    /// <summary>Plays frames, clicking through dialogs and confirmations, until done.</summary>
    private static void PlayUntil(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++)
        {
            EngineLoop.Run(5);
            if (BattleMgr.Instance.battling && Panel_Fighting.Instance != null)
            {
                Panel_Fighting ui = Panel_Fighting.Instance;
                if (ui.currentTab != FSelectType.Fight && ui.IsSelectBtnEnabled(FSelectType.Fight))
                    EngineLoop.Click(ui.GetSelectBtn(FSelectType.Fight));
                EngineLoop.Click(ui.GetListItem(FSelectType.Fight, 0));
                continue;
            }
            UIBubbing bubbles = UnityEngine.Object.FindObjectOfType<UIBubbing>();
            if (bubbles != null && bubbles.transform.Find("bubble").gameObject.activeSelf)
                EngineLoop.Click(bubbles.transform.Find("bubble").gameObject);
            else if (UIConfirmationBox.Instance != null && UIConfirmationBox.Instance.showing)
                EngineLoop.Click(UIConfirmationBox.Instance.transform.Find("btnOk").gameObject);
            else if (UIDialogMenu.Instance.opening)
                EngineLoop.Click(UIDialogMenu.Instance.transform.Find("btnNext").gameObject);
        }
        Assert.True(done());
    }

    /// <summary>Takes the group up and completes its first step, which opens the second.</summary>
    private static void TakeUpPastFirstStep(int group)
    {
        Mgr.GetMission(group).SetState(Mission.State.Accepted);
        Mgr.GetMission(group).childs[0].SetState(Mission.State.Completed);
    }

    private static bool Free()
    {
        return GameUIControl.Instance.IsAllowControl() && Mission.storying == null;
    }

    #region Jobs
    [Fact]
    public void TheStartRegistersTheScriptsAndLinksEachStepToItsGroup()
    {
        Boot.Start();
        Mission m = Mgr.GetMission(2131);
        Assert.IsType<Mission_M_57_1>(m);
        Assert.Same(Mgr.GetMission(1057), m.parent);
        Assert.Equal(new[] { Mgr.GetMission(2132), Mgr.GetMission(2133) }, Mgr.GetMission(1058).childs);
    }

    [Fact]
    public void AStoryTileRunsTheScriptOfTheMissionInProgress()
    {
        GameData gd = InFireArea("k10069");
        Mgr.GetMission(1060).SetState(Mission.State.Accepted);
        Assert.Equal(2, Mgr.GetMission(2136).state);

        Assert.True(MapManager.Instance.taskEventDataCB(new List<int> { 2137, 2136 }));
        Assert.False(MapManager.Instance.taskEventDataCB(new List<int> { 2136 }));
        PlayUntil(() => Mgr.GetMission(1060).state == 4 && Free());

        // The player walked beside the fisher, whose dialog then ran the next step's talk.
        Assert.Equal(3, Mgr.GetMission(2136).state);
        Assert.Equal(136, PlayerControl.Instance.tX);
        Assert.Equal(56, PlayerControl.Instance.tY);
        NPCLoadData fisher = gd.GetTaskNPCLoadData("k10069");
        Assert.Equal(2137, fisher.missionId);
        Assert.Equal(NPCBattleState.DoNotBattle, fisher.battleState);
        Assert.Equal(3, Mgr.GetMission(2137).state);
    }

    [Fact]
    public void AnNPCSendingItsMissionRunsTheTalkAndFinishesTheGroupWithItsAwards()
    {
        GameData gd = InFireArea("k10069");
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10069");
        npc.loadData.missionId = 2131;
        npc.loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
        Mgr.GetMission(1057).SetState(Mission.State.Accepted);
        int gold = gd.GetGold();

        UIDialogMenu.Instance.Open(npc, null);
        PlayUntil(() => Mgr.GetMission(1057).state == 4 && Free());

        Assert.Equal(3, Mgr.GetMission(2131).state);
        Assert.Equal(NPCBattleState.DoNotBattle, npc.loadData.battleState);
        Assert.Equal(gold + 300, gd.GetGold());
        Assert.Equal(3, gd.GetItemAmount(3001, false));
        // The main line goes on with the first step of the next group.
        Assert.Equal(2, Mgr.GetMission(2132).state);
    }

    [Fact]
    public void CountersCompleteAMissionInProgressWhenTheCountIsReached()
    {
        InFireArea();
        Mission collect = Mgr.GetMission(30084);
        Assert.False(Mgr.CollectItem(10031));
        Mgr.GetMission(3024).SetState(Mission.State.Accepted);
        Assert.False(Mgr.CollectItem(10031));
        Assert.False(Mgr.CollectItem(3001));
        Assert.False(Mgr.CollectItem(10031));
        Assert.True(Mgr.CollectItem(10031));
        Assert.Equal(3, collect.state);
        Assert.Equal(2, Mgr.GetMission(30085).state);

        // M_41_2 counts defeated creatures and then marks the NPC who hands the next step.
        Mgr.GetMission(1041).SetState(Mission.State.Accepted);
        Assert.False(Mgr.DefeatedPkm(10029));
        Assert.False(Mgr.DefeatedPkm(10029));
        Assert.True(Mgr.DefeatedPkm(10029));
        Assert.Equal(3, Mgr.GetMission(2093).state);
        Assert.Equal(2094, DataManager.I.currData.GetTaskNPCLoadData("k10053").missionId);
    }

    [Fact]
    public void ProgressAndTheWaitingStorySurviveASaveAndLoad()
    {
        string folder = Boot.NewSaveFolder();
        Boot.Start(folder);
        Mgr.GetMission(1060).SetState(Mission.State.Accepted);
        Mgr.GetMission(2136).SetState(Mission.State.Completed);
        Mgr.GetMission(30084).AddStep(2);
        Mgr.SetStoryingMission(Mgr.GetMission(2137));
        Assert.True(DataManager.I.SaveData("m"));

        Boot.Start(folder);

        Assert.Equal(3, Mgr.GetMission(2136).state);
        Assert.Equal(2, Mgr.GetMission(2137).state);
        Assert.Equal(2, Mgr.GetMission(1060).state);
        Assert.Equal(2137, Mgr.GetMission(1060).target);
        Assert.Equal(2, Mgr.GetMission(30084).GetCurentStep());
        Assert.Same(Mgr.GetMission(2137), Mgr.GetStoryingMission());
        // While a story waits, no other mission in progress starts from a tile.
        Mgr.GetMission(3008).SetState(Mission.State.Accepted);
        Assert.False(MapManager.Instance.taskEventDataCB(new List<int> { 30026 }));
    }

    [Fact]
    public void AwardsReachTheGameData()
    {
        Boot.Start();
        GameData gd = DataManager.I.currData;
        int gold = gd.GetGold();
        int party = gd.pokemons.Count + gd.store.Count;

        Assert.True(Mgr.ApplyAwards(new List<int> { 1, 3 }, new List<int> { 50, 2 }));
        Assert.True(Mgr.ApplyAwards(4, 1));
        Assert.False(Mgr.ApplyAwards(new List<int> { 99 }, new List<int> { 1 }));

        Assert.Equal(gold + 50, gd.GetGold());
        Assert.Equal(2, gd.GetItemAmount(3008, false));
        Assert.Equal(party + 1, gd.pokemons.Count + gd.store.Count);
    }

    [Fact]
    public void QueriesFindTheGroupOnTheMainPanelAndListByKind()
    {
        Boot.Start();
        Assert.Null(Mgr.GetCurrentMissionOnMainPanel());
        Mgr.GetMission(3008).SetState(Mission.State.Accepted);
        Mgr.GetMission(1061).SetState(Mission.State.Ready);
        Mgr.GetMission(1060).SetState(Mission.State.Accepted);

        Assert.Same(Mgr.GetMission(1060), Mgr.GetCurrentMissionOnMainPanel());
        List<Mission> side = Mgr.GetMissions(MainType.Side, true);
        Assert.Same(Mgr.GetMission(3008), side[0]);
        Assert.All(side, m => Assert.True(m.showInPanel && m.mainType == MainType.Side));
        Assert.Contains(Mgr.GetMission(30028), Mgr.GetMissions<DialogMission>());
        Assert.DoesNotContain(Mgr.GetMission(2131), Mgr.GetMissions<DialogMission>());
    }

    [Fact]
    public void TheMissionMenuListsTheOpenGroupsShowsOneAndFoldsATab()
    {
        Boot.Start();
        Mgr.GetMission(1060).SetState(Mission.State.Accepted);
        Mgr.GetMission(1061).SetState(Mission.State.Ready);
        Mgr.GetMission(3008).SetState(Mission.State.Accepted);
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIMissionMenu", typeof(GameObject)));
        go.SetActive(true);
        UIMissionMenu menu = go.GetComponent<UIMissionMenu>();

        menu.UpdatePanel();

        UIMissionTable main = go.transform.Find("tabMain").GetComponent<UIMissionTable>();
        UIMissionTable side = go.transform.Find("tabSide").GetComponent<UIMissionTable>();
        Assert.Equal(new[] { 1060, 1061 }, main.items.ConvertAll(i => i.missionId));
        Assert.Equal(new[] { 3008 }, side.items.ConvertAll(i => i.missionId));
        Assert.True(main.items[0].selected);
        Assert.Equal(Mgr.GetMission(2136).GetTargetDesc(), go.transform.Find("labTarget").GetComponent<UILabel>().text);
        Assert.Equal(2, go.transform.Find("tabAwards").GetComponentsInChildren<UIAwardItem>().Length);

        EngineLoop.Click(side.items[0].gameObject);
        Assert.True(side.items[0].selected);
        Assert.False(main.items[0].selected);
        Assert.Equal(Mgr.GetMission(30026).GetTargetDesc(), go.transform.Find("labTarget").GetComponent<UILabel>().text);

        EngineLoop.Click(main.gameObject);
        Assert.False(main.items[0].gameObject.activeSelf);
    }

    [Fact]
    public void ATaskTitleCallsBackWithItsIdAndTheBannerRemovesItself()
    {
        Boot.Start();
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIDialogTask", typeof(GameObject)));
        go.SetActive(true);
        int clicked = -1;
        go.GetComponent<UIDialogTask>().UpdatePanel(2131, Mgr.GetMission(2131).GetTitleWithUnderLine(), id => clicked = id);
        EngineLoop.Click(go.transform.Find("labTitle").gameObject);
        Assert.Equal(2131, clicked);

        UIDialogMenu.Instance.PlayTaskTips(true);
        UIMissionTipAnim tip = UIDialogMenu.Instance.GetComponentInChildren<UIMissionTipAnim>();
        Assert.True(tip.transform.Find("pickup").gameObject.activeSelf);
        EngineLoop.Run(90);
        Assert.Null(UIDialogMenu.Instance.GetComponentInChildren<UIMissionTipAnim>());
    }

    [Fact]
    public void AnAreaEventRunsOnlyWhenItsCrossingMatches()
    {
        List<int> opened = new List<int>();
        AreaEventMgr.Add((from, to) => AreaEventMgr.HasEvent(from, to, new List<int> { 1 }, new List<int> { 2 }), next => { opened.Add(2); next(); });
        int arrived = 0;
        AreaEventMgr.OnChange((GameAreaType)1, (GameAreaType)2, () => arrived++);
        AreaEventMgr.OnChange((GameAreaType)2, (GameAreaType)1, () => arrived++);
        Assert.Equal(new[] { 2 }, opened);
        Assert.Equal(2, arrived);
    }
    #endregion

    #region Story scripts by kind
    [Fact]
    public void ABattleStoryWalksFightsAndHandsOnWhenWon()
    {
        GameData gd = InFireArea("k10067");
        Mgr.GetMission(1058).SetState(Mission.State.Accepted);
        Assert.True(MapManager.Instance.taskEventDataCB(new List<int> { 2132 }));
        PlayUntil(() => Mgr.GetMission(2132).state == 3 && Free());

        Assert.Equal(136, PlayerControl.Instance.tX);
        NPCLoadData ld = gd.GetTaskNPCLoadData("k10067");
        Assert.Equal(2133, ld.missionId);
        Assert.Equal(NPCBattleState.BattleAndSendMissionParam, ld.battleState);
        Assert.Equal(TaskSignType.FinishM, ld.taskSignType);
    }

    [Fact]
    public void APickUpStoryCountsItemsThenPlacesTheNPCOnConfirmation()
    {
        GameData gd = InFireArea();
        TakeUpPastFirstStep(3008);
        for (int i = 0; i < 3; i++)
            Mgr.SendParam(new PickItem { hashId = 30027, item_hashId = 3001 });
        PlayUntil(() => !UIConfirmationBox.Instance.showing);

        Assert.Equal(3, Mgr.GetMission(30027).state);
        NPCLoadData ld = gd.GetTaskNPCLoadData("k10020");
        Assert.Equal(GameAreaType.WA_T1_H4_L1, ld.areaType);
        Assert.Equal(LoadState.LoadAndActive, ld.loadState);
        Assert.Equal(TaskSignType.FinishS, ld.taskSignType);
    }

    [Fact]
    public void ACutscenePlaysTheWindAndTheBubblesThenPlacesTheNPCForTheNextArea()
    {
        GameData gd = InFireArea();
        TakeUpPastFirstStep(1059);
        Assert.True(MapManager.Instance.taskEventDataCB(new List<int> { 2135 }));
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("wind_2135") != null, 300));
        PlayUntil(() => Mgr.GetMission(1059).state == 4 && Free());

        Assert.Null(GameObject.Find("wind_2135"));
        NPCLoadData ld = gd.GetTaskNPCLoadData("k10069");
        Assert.Equal(GameAreaType.PS_F1_A1, ld.areaType);
        Assert.Equal(LoadState.LoadAndActive, ld.loadState);
        Assert.True(ld.usePositionSettings);
        Assert.Equal(76, ld.x);
    }
    #endregion

    #region Rules
    [Fact]
    public void AStepsStateIsPassedToItsGroup()
    {
        Boot.Start();
        Mission group = Mgr.GetMission(1019);
        Mgr.GetMission(2040).SetState(Mission.State.Accepted);
        Assert.Equal(2, group.state);
        Mgr.GetMission(2040).SetState(Mission.State.Completed);
        Assert.Equal(2041, group.target);
        Assert.Equal(2, Mgr.GetMission(2041).state);
        Mgr.GetMission(2042).SetState(Mission.State.Completed);
        Assert.Equal(4, group.state);
    }

    [Fact]
    public void AddStepCompletesOnlyWhenTheTargetCountIsReached()
    {
        Boot.Start();
        Mission m = Mgr.GetMission(30101);
        m.SetState(Mission.State.Accepted);
        m.AddStep(4);
        Assert.Equal(2, m.state);
        m.AddStep();
        Assert.Equal(3, m.state);
        Mission noCount = Mgr.GetMission(2131);
        noCount.AddStep(10);
        Assert.Equal(0, noCount.state);
    }

    [Fact]
    public void CachedStatesAndSaveUpgradesWinOverTheLoadedSave()
    {
        Boot.Start();
        GameData gd = DataManager.I.currData;
        gd.missions = new List<MissionData>
        {
            new MissionData { hashId = 1062, state = 4 },
            new MissionData { hashId = 3031, state = 0 },
            new MissionData { hashId = 30026, state = 1 },
        };
        Mission_M_62_1.Upgrade_2_5_0();
        Mgr.AddCacheState(new IdPairState { id = 30026, toState = Mission.State.Completed });

        Mgr.SetData(gd.missions, -1);

        Assert.Equal(1, Mgr.GetMission(3031).state);
        Assert.Equal(3, Mgr.GetMission(30026).state);
        // A cache is spent by the load that applies it.
        Mgr.SetData(gd.missions, -1);
        Assert.Equal(1, Mgr.GetMission(30026).state);
    }
    #endregion
}
