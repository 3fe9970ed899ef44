/*
 * Drives the mission system through a running game loop and checks mission states, NPC load data
 * and the mission UI. Helpers build a new game at a map point with chosen story NPCs placed there,
 * then play frames while clicking through battles, bubbles, confirmations and dialogs. The tests
 * share the MissionManager singleton and DataManager's current game data, so each one boots first,
 * either directly or through InArea, before it touches a mission. A story usually begins with
 * SetState on a group and then a trigger: a tile callback, an NPC's dialog, a PickItem param or a
 * step on the map. The state numbers compared are the ones the manager reports: 2 after Accepted,
 * 3 for a completed step and 4 for a finished group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// <summary>
    /// Read on every use rather than kept in a field, so each test sees whatever instance exists
    /// after its own boot.
    /// </summary>
    private static MissionManager Mgr { get { return MissionManager.Instance; } }

    /// <summary>
    /// The fire town spot FI_T1 at 132,52, facing down, where most story tests start; the NPC keys
    /// are passed on unchanged to InArea.
    /// </summary>
    private static GameData InFireArea(params string[] npcs)
    {
        return InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Fire, gameArea = GameAreaType.FI_T1, x = 132, y = 52, roleDir = RoleDir.down }, npcs);
    }

    /// <summary>
    /// A new game moved to the point given, in whose area the story NPCs named stand (their load
    /// data placed there), with one strong creature in the party.
    /// </summary>
    private static GameData InArea(FastTravelPoint at, params string[] npcs)
    {
        // Boots before anything else, so the party, NPC data and transfer below all act on the new
        // game's current data.
        Boot.Start();
        GameData gd = DataManager.I.currData;
        // The party is reduced to this single creature, so every battle in a test depends on it
        // alone.
        gd.pokemons.Clear();
        gd.pokemons.Add(PokemonData.Create(10001, 60));
        foreach (string k in npcs)
        {
            // Each NPC's load data is edited before the transfer, so arriving in the area finds it
            // placed there and active.
            NPCLoadData ld = gd.GetTaskNPCLoadData(k);
            ld.areaType = at.gameArea;
            ld.loadState = LoadState.LoadAndActive;
        }
        // The transfer reports arrival through its callback; the test waits on this flag so that
        // nothing runs while the old area is still loaded.
        bool there = false;
        TransferManager.Instance.Transfer(at, false, () => there = true);
        EngineLoop.RunUntil(() => there);
        return gd;
    }

    /// <summary>Plays frames, clicking through dialogs and confirmations, until done.</summary>
    internal static void PlayUntil(Func<bool> done)
    {
        // At most 400 rounds of 5 frames each. The condition is checked before every round, so a
        // condition that already holds plays no frames.
        for (int i = 0; i < 400 && !done(); i++)
        {
            EngineLoop.Run(5);
            // During a battle it always picks the Fight tab and the first item in its list. The
            // continue skips the dialog clicks below until the battle ends.
            if (BattleMgr.Instance.battling && Panel_Fighting.Instance != null)
            {
                Panel_Fighting ui = Panel_Fighting.Instance;
                // The tab is clicked only when it is not already current and its button is
                // enabled; the list item is clicked either way.
                if (ui.currentTab != FSelectType.Fight && ui.IsSelectBtnEnabled(FSelectType.Fight))
                    EngineLoop.Click(ui.GetSelectBtn(FSelectType.Fight));
                EngineLoop.Click(ui.GetListItem(FSelectType.Fight, 0));
                continue;
            }
            // Only one click is made per round, in this order of priority: an active speech
            // bubble, then the confirmation box's OK, then the dialog's Next.
            UIBubbing bubbles = UnityEngine.Object.FindObjectOfType<UIBubbing>();
            if (bubbles != null && bubbles.transform.Find("bubble").gameObject.activeSelf)
                EngineLoop.Click(bubbles.transform.Find("bubble").gameObject);
            else if (UIConfirmationBox.Instance != null && UIConfirmationBox.Instance.showing)
                EngineLoop.Click(UIConfirmationBox.Instance.transform.Find("btnOk").gameObject);
            else if (UIDialogMenu.Instance.opening)
                EngineLoop.Click(UIDialogMenu.Instance.transform.Find("btnNext").gameObject);
        }
        // Fails the test when all 400 rounds pass without the condition holding.
        Assert.True(done());
    }

    /// <summary>Takes the group up and completes its first step, which opens the second.</summary>
    private static void TakeUpPastFirstStep(int group)
    {
        // The order matters: accepting the group opens its first step, and completing childs[0]
        // then opens the second step.
        Mgr.GetMission(group).SetState(Mission.State.Accepted);
        Mgr.GetMission(group).childs[0].SetState(Mission.State.Completed);
    }

    internal static bool Free()
    {
        // The player has control back and no story is running. Most waits pair a mission state
        // with this check, so that the next move or click does not land in the middle of a story.
        return GameUIControl.Instance.IsAllowControl() && Mission.storying == null;
    }

    /// <summary>Talks to the NPC ahead and clicks the mission's title in his menu.</summary>
    private static void ClickTitleInTalk(int id)
    {
        // btnA talks to the NPC the player faces. After 5 frames the menu holds one UIDialogTask
        // per listed mission, and the one whose labTitle equals the mission's underlined title is
        // clicked. First throws when no title matches.
        EngineLoop.Click(Panel_Control.Instance.btnA);
        EngineLoop.Run(5);
        Transform title = UIDialogMenu.Instance.GetComponentsInChildren<UIDialogTask>().Select(t => t.transform.Find("labTitle"))
            .First(t => t.GetComponent<UILabel>().text == Mgr.GetMission(id).GetTitleWithUnderLine());
        EngineLoop.Click(title.gameObject);
    }

    /// <summary>
    /// Steps to and fro on the fire town's grass until a creature of the kind comes out (others are
    /// beaten), then clicks the choice (Catch or Fight) until it is caught or beaten: Fight while the
    /// party's creature sleeps, since only a skill's click wakes it, and away when it is low.
    /// </summary>
    private static void MeetInTheGrass(int kind, FSelectType choice)
    {
        GameData gd = DataManager.I.currData;
        // The walk starts at 137,52 facing right, then alternates right and left steps across the
        // same tiles.
        MapTests.Travel(GameAreaType.FI_T1, 137, 52, RoleDir.right);
        for (int i = 0; i < 500; i++)
        {
            PlayerControl.Instance.Move(i % 2 == 0 ? RoleDir.right : RoleDir.left);
            // Each step waits up to 100 frames for the move to end or for a battle to begin,
            // whichever comes first.
            EngineLoop.RunUntil(() => BattleMgr.Instance.battling || !PlayerControl.Instance.bMoving, 100);
            if (!BattleMgr.Instance.battling)
                continue;
            EngineLoop.RunUntil(() => BattleMgr.Instance.GetOpponent(true) != null, 100);
            // wanted is true when the wild opponent's hashId equals kind. had counts party plus
            // store, so that a catch shows up as a larger total.
            bool wanted = BattleMgr.Instance.GetOpponent(true).hashId == kind;
            int had = gd.pokemons.Count + gd.store.Count;
            // At most 300 turns per battle, and each turn waits up to 600 frames for the current
            // action to be applied.
            for (int k = 0; k < 300 && BattleMgr.Instance.battling; k++)
            {
                EngineLoop.RunUntil(() => BattleMgr.Instance.phase != BattlePhase.ApplyAction, 600);
                Panel_Fighting ui = Panel_Fighting.Instance;
                BattlePkm mine = BattleMgr.Instance.GetOpponent(false);
                // A missing fighting panel means the battle UI has closed, so the turn loop stops.
                if (ui == null)
                    break;
                // The tab is picked in this order: no own creature out gives Elves; an unwanted
                // opponent gives Fight; own health under 60 gives Runaway; a creature able to act
                // gives the choice; anything else gives Fight. For example, wanted 10031 with
                // Catch, own health 80 and actionAble false gives Fight.
                FSelectType tab = mine == null ? FSelectType.Elves : !wanted ? FSelectType.Fight : mine.health < 60 ? FSelectType.Runaway : mine.actionAble ? choice : FSelectType.Fight;
                if (ui.currentTab != tab)
                    EngineLoop.Click(ui.GetSelectBtn(tab));
                // Runaway needs no list item. Elves sends out the first creature in elvesList that
                // is not deaded; every other tab takes item 0.
                if (tab != FSelectType.Runaway)
                    EngineLoop.Click(ui.GetListItem(tab, tab == FSelectType.Elves ? ui.elvesList.FindIndex(p => !p.deaded) : 0));
            }
            // Waits for control to come back after the battle, so the next step is not cut off by
            // the battle's exit.
            EngineLoop.RunUntil(Free, 100);
            // Returns after a wanted opponent when fighting, however that battle ended, or when a
            // catch raised the total. For example, had 1 and 2 afterwards means a catch. Running
            // away or a failed throw keeps it walking.
            if (wanted && (choice == FSelectType.Fight || gd.pokemons.Count + gd.store.Count > had))
                return;
        }
        // Reached only when 500 steps pass without the wanted kind being met and settled.
        Assert.Fail("no " + kind);
    }

    #region Jobs
    /// <summary>
    /// Booting registers every mission with its script class and links each step to its group;
    /// childs keeps the steps of a group in order.
    /// </summary>
    [Fact]
    public void TheStartRegistersTheScriptsAndLinksEachStepToItsGroup()
    {
        Boot.Start();
        Mission m = Mgr.GetMission(2131);
        Assert.IsType<Mission_M_57_1>(m);
        Assert.Same(Mgr.GetMission(1057), m.parent);
        Assert.Equal(new[] { Mgr.GetMission(2132), Mgr.GetMission(2133) }, Mgr.GetMission(1058).childs);
    }

    /// <summary>
    /// The tile callback receives the mission ids on a tile. It returns true only when it starts
    /// one of them, and the story then runs to the end of the group.
    /// </summary>
    [Fact]
    public void AStoryTileRunsTheScriptOfTheMissionInProgress()
    {
        GameData gd = InFireArea("k10069");
        Mgr.GetMission(1060).SetState(Mission.State.Accepted);
        // Accepting group 1060 alone has already put its first step, 2136, in progress.
        Assert.Equal(2, Mgr.GetMission(2136).state);

        // The first call starts 2136 from a list that also holds 2137, which is not yet in
        // progress. The second call returns false because a story is already running.
        Assert.True(MapManager.Instance.taskEventDataCB(new List<int> { 2137, 2136 }));
        Assert.False(MapManager.Instance.taskEventDataCB(new List<int> { 2136 }));
        PlayUntil(() => Mgr.GetMission(1060).state == 4 && Free());

        // The player walked beside the fisher, whose dialog then ran the next step's talk.
        Assert.Equal(3, Mgr.GetMission(2136).state);
        // The story's walk leaves the player on tile 136,56.
        Assert.Equal(136, PlayerControl.Instance.tX);
        Assert.Equal(56, PlayerControl.Instance.tY);
        NPCLoadData fisher = gd.GetTaskNPCLoadData("k10069");
        // After the talk the fisher's data points to 2137 with DoNotBattle, so talking to him
        // again sends nothing.
        Assert.Equal(2137, fisher.missionId);
        Assert.Equal(NPCBattleState.DoNotBattle, fisher.battleState);
        Assert.Equal(3, Mgr.GetMission(2137).state);
    }

    /// <summary>
    /// An NPC set to BattleAndSendMissionParam runs its mission's talk when its dialog opens.
    /// Finishing the group applies its awards and opens the next group's first step.
    /// </summary>
    [Fact]
    public void AnNPCSendingItsMissionRunsTheTalkAndFinishesTheGroupWithItsAwards()
    {
        GameData gd = InFireArea("k10069");
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10069");
        npc.loadData.missionId = 2131;
        // Set directly on the NPC's live load data, as a preceding script would leave it.
        npc.loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
        Mgr.GetMission(1057).SetState(Mission.State.Accepted);
        // The gold is read before the talk so the award of 300 can be checked as a difference.
        int gold = gd.GetGold();

        UIDialogMenu.Instance.Open(npc, null);
        PlayUntil(() => Mgr.GetMission(1057).state == 4 && Free());

        Assert.Equal(3, Mgr.GetMission(2131).state);
        // The NPC is reset to DoNotBattle, so opening his dialog again does not resend 2131.
        Assert.Equal(NPCBattleState.DoNotBattle, npc.loadData.battleState);
        Assert.Equal(gold + 300, gd.GetGold());
        Assert.Equal(3, gd.GetItemAmount(3001, false));
        // The main line goes on with the first step of the next group.
        Assert.Equal(2, Mgr.GetMission(2132).state);
    }

    [Fact]
    public void StepOnATaskItemAndItsPickUpScriptRuns()
    {
        // The token of 2084 lies by k10030, its giver, once the step is in progress.
        GameData gd = InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Fire, gameArea = GameAreaType.FI_T1, x = 136, y = 54, roleDir = RoleDir.down });
        // Accepting the group opens step 2084, and that places its token one tile below the start
        // point.
        Mgr.GetMission(1037).SetState(Mission.State.Accepted);

        PlayerControl.Instance.Move(RoleDir.down);
        // Also waits for the confirmation box to close, because the script places the next NPC
        // only once the player confirms.
        PlayUntil(() => Mgr.GetMission(2084).state == 3 && Free() && !UIConfirmationBox.Instance.showing);

        // M_37_2 took the token, and on confirmation sent the player to the NPC of the next step.
        Assert.Null(GameObject.Find("TaskItem"));
        NPCLoadData ld = gd.GetTaskNPCLoadData("k10030");
        Assert.Equal(2085, ld.missionId);
        Assert.Equal(NPCBattleState.BattleAndSendMissionParam, ld.battleState);
    }

    [Fact]
    public void APickUpStepShowsItsObjectsInTheGiversRoomAndWalkingOntoThemFinishesIt()
    {
        GameData gd = InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Wind, gameArea = GameAreaType.WI_T2_H5_L1, x = 37, y = 10, roleDir = RoleDir.up });
        // No task objects exist before the step opens; once the first step of 3015 is done, three
        // of them appear in the room.
        Assert.Null(GameObject.Find("TaskItem"));
        TakeUpPastFirstStep(3015);
        Assert.Equal(3, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "TaskItem"));
        // Each of the three moves lands on one object. Move returns true when the step begins, and
        // each wait covers the pick-up's confirmation.
        foreach (RoleDir dir in new[] { RoleDir.up, RoleDir.left, RoleDir.left })
        {
            Assert.True(PlayerControl.Instance.Move(dir));
            PlayUntil(() => !PlayerControl.Instance.bMoving && Free() && !UIConfirmationBox.Instance.showing);
        }
        Assert.Equal(3, Mgr.GetMission(30052).state);
        Assert.Equal(2, Mgr.GetMission(30053).state);
        // Once the pick-ups are all done, the giver's sign switches to AcceptS and the next step,
        // 30053, is already in progress.
        Assert.Equal(TaskSignType.AcceptS, gd.GetTaskNPCLoadData("k10044").taskSignType);
        Assert.Null(GameObject.Find("TaskItem"));
    }

    [Fact]
    public void TheTalkOfM67ShowsTheStarSandThatM68PicksUp()
    {
        InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Soil, gameArea = GameAreaType.SO_F1_A1, x = 10, y = 12, roleDir = RoleDir.right }, "k10074");
        NPCBase alimu = RoleManager.Instance.GetNPCByNameKey("k10074");
        alimu.loadData.missionId = 2146;
        // k10074 is set to send 2146, whose talk puts 2147 in progress and shows three StarSand
        // objects.
        alimu.loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
        Mgr.GetMission(1067).SetState(Mission.State.Accepted);
        UIDialogMenu.Instance.Open(alimu, null);
        PlayUntil(() => Mgr.GetMission(2147).state == 2 && Free());
        Assert.Equal(3, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "StarSand"));

        // Walks right over x 11, 12 and 13, one StarSand per tile, and waits for each tile to be
        // reached before the next move.
        for (int x = 11; x <= 13; x++)
        {
            Assert.True(PlayerControl.Instance.Move(RoleDir.right));
            PlayUntil(() => PlayerControl.Instance.tX == x && !PlayerControl.Instance.bMoving && Free() && !UIConfirmationBox.Instance.showing);
        }
        Assert.Equal(3, Mgr.GetMission(2147).state);
        Assert.Equal(2, Mgr.GetMission(2148).state);
        Assert.Null(GameObject.Find("StarSand"));
    }

    /// <summary>
    /// CollectItem and DefeatedPkm return true only on the call that completes a counted mission in
    /// progress. Calls made while no mission counts, or for another item, return false and change
    /// nothing.
    /// </summary>
    [Fact]
    public void CountersCompleteAMissionInProgressWhenTheCountIsReached()
    {
        InFireArea();
        Mission collect = Mgr.GetMission(30084);
        // False before group 3024 is accepted, so this item is not counted. After accepting: 10031
        // counts 1, 3001 is ignored, 10031 counts 2, and the third 10031 completes 30084.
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
        // The first two defeats return false and the third completes 2093.
        Assert.False(Mgr.DefeatedPkm(10004));
        Assert.False(Mgr.DefeatedPkm(10004));
        Assert.True(Mgr.DefeatedPkm(10004));
        Assert.Equal(3, Mgr.GetMission(2093).state);
        Assert.Equal(2094, DataManager.I.currData.GetTaskNPCLoadData("k10053").missionId);
    }

    [Fact]
    public void ProgressAndTheWaitingStorySurviveASaveAndLoad()
    {
        // A new folder keeps this save apart from other tests, and both boots load from it.
        string folder = Boot.NewSaveFolder();
        Boot.Start(folder);
        Mgr.GetMission(1060).SetState(Mission.State.Accepted);
        Mgr.GetMission(2136).SetState(Mission.State.Completed);
        Mgr.GetMission(3024).SetState(Mission.State.Accepted);
        // Two counts leave 30084 one short of its target, so the restored step count can be
        // checked.
        Mgr.GetMission(30084).AddStep(2);
        // 2137 is marked as the story waiting to run, and this mark must survive the save.
        Mgr.SetStoryingMission(Mgr.GetMission(2137));
        // The reload below is meaningful only if the save reports success.
        Assert.True(DataManager.I.SaveData("m"));

        Boot.Start(folder);

        Assert.Equal(3, Mgr.GetMission(2136).state);
        Assert.Equal(2, Mgr.GetMission(2137).state);
        Assert.Equal(2, Mgr.GetMission(1060).state);
        // The group's target moved to 2137 when 2136 was completed before the save.
        Assert.Equal(2137, Mgr.GetMission(1060).target);
        Assert.Equal(2, Mgr.GetMission(30084).GetCurentStep());
        Assert.Same(Mgr.GetMission(2137), Mgr.GetStoryingMission());
        // While a story waits, no other mission in progress starts from a tile.
        Mgr.GetMission(3008).SetState(Mission.State.Accepted);
        // 3008's step 30026 is in progress, yet its tile is refused while 2137 waits as the story.
        Assert.False(MapManager.Instance.taskEventDataCB(new List<int> { 30026 }));
    }

    [Fact]
    public void AwardsReachTheGameData()
    {
        Boot.Start();
        GameData gd = DataManager.I.currData;
        int gold = gd.GetGold();
        int party = gd.pokemons.Count + gd.store.Count;

        // Ids and amounts pair up by position. Award 1 with 50 raises gold by 50, 3 with 2 adds
        // two of item 3008, and the single-value overload with 4 and 1 adds one creature. Id 99
        // makes the call return false.
        Assert.True(Mgr.ApplyAwards(new List<int> { 1, 3 }, new List<int> { 50, 2 }));
        Assert.True(Mgr.ApplyAwards(4, 1));
        Assert.False(Mgr.ApplyAwards(new List<int> { 99 }, new List<int> { 1 }));

        // The amounts match the two accepted calls only, so the rejected call added nothing that
        // is checked here.
        Assert.Equal(gold + 50, gd.GetGold());
        Assert.Equal(2, gd.GetItemAmount(3008, false));
        Assert.Equal(party + 1, gd.pokemons.Count + gd.store.Count);
    }

    [Fact]
    public void QueriesFindTheGroupOnTheMainPanelAndListByKind()
    {
        Boot.Start();
        // Before any group is taken up there is no mission on the main panel, and the result is
        // null.
        Assert.Null(Mgr.GetCurrentMissionOnMainPanel());
        Mgr.GetMission(3008).SetState(Mission.State.Accepted);
        Mgr.GetMission(1061).SetState(Mission.State.Ready);
        Mgr.GetMission(1060).SetState(Mission.State.Accepted);

        // 1060 is returned although side group 3008 was accepted earlier and main group 1061 is
        // only Ready.
        Assert.Same(Mgr.GetMission(1060), Mgr.GetCurrentMissionOnMainPanel());
        // The second argument keeps only missions shown in the panel; every entry is of the Side
        // kind, and 3008 comes first.
        List<Mission> side = Mgr.GetMissions(MainType.Side, true);
        Assert.Same(Mgr.GetMission(3008), side[0]);
        Assert.All(side, m => Assert.True(m.showInPanel && m.mainType == MainType.Side));
        // The generic query selects by script type: 30028 runs a DialogMission, and 2131 runs a
        // script of another type.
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
        // The menu prefab is loaded from Resources and activated before UpdatePanel, so its tables
        // and labels exist.
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIMissionMenu", typeof(GameObject)));
        go.SetActive(true);
        UIMissionMenu menu = go.GetComponent<UIMissionMenu>();

        menu.UpdatePanel();

        UIMissionTable main = go.transform.Find("tabMain").GetComponent<UIMissionTable>();
        UIMissionTable side = go.transform.Find("tabSide").GetComponent<UIMissionTable>();
        // The main tab lists 1060 then 1061, and the side tab lists 3008. The first main entry
        // starts out selected, so the target label shows 2136, the step 1060 is on, and the awards
        // tab shows two items.
        Assert.Equal(new[] { 1060, 1061 }, main.items.ConvertAll(i => i.missionId));
        Assert.Equal(new[] { 3008 }, side.items.ConvertAll(i => i.missionId));
        Assert.True(main.items[0].selected);
        Assert.Equal(Mgr.GetMission(2136).GetTargetDesc(), go.transform.Find("labTarget").GetComponent<UILabel>().text);
        Assert.Equal(2, go.transform.Find("tabAwards").GetComponentsInChildren<UIAwardItem>().Length);

        // Selecting a side entry clears the main selection and shows the target of 30026, 3008's
        // current step.
        EngineLoop.Click(side.items[0].gameObject);
        Assert.True(side.items[0].selected);
        Assert.False(main.items[0].selected);
        Assert.Equal(Mgr.GetMission(30026).GetTargetDesc(), go.transform.Find("labTarget").GetComponent<UILabel>().text);

        // Clicking the table itself folds the tab and hides its entries.
        EngineLoop.Click(main.gameObject);
        Assert.False(main.items[0].gameObject.activeSelf);
    }

    [Fact]
    public void TheMissionMenuShowsTheNPCOfEachGroup()
    {
        Boot.Start();
        Mgr.GetMission(1021).SetState(Mission.State.Accepted);
        Mgr.GetMission(3008).SetState(Mission.State.Accepted);
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIMissionMenu", typeof(GameObject)));
        go.SetActive(true);
        go.GetComponent<UIMissionMenu>().UpdatePanel();
        // The label holds the giver's key and the sprite is named icon_ plus that key; here it is
        // k10036 for 1021, then k10020 once side group 3008 is selected.
        Assert.Equal("k10036", go.transform.Find("labPickUpNPC").GetComponent<UILabel>().text);
        Assert.Equal("icon_k10036", go.transform.Find("spPickUp").GetComponent<UISprite>().spriteName);

        EngineLoop.Click(go.transform.Find("tabSide").GetComponent<UIMissionTable>().items[0].gameObject);
        Assert.Equal("k10020", go.transform.Find("labPickUpNPC").GetComponent<UILabel>().text);
        Assert.Equal("icon_k10020", go.transform.Find("spPickUp").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void ATaskTitleCallsBackWithItsIdAndTheBannerRemovesItself()
    {
        Boot.Start();
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIDialogTask", typeof(GameObject)));
        go.SetActive(true);
        int clicked = -1;
        // UpdatePanel takes the id, the title text and the callback; a click on labTitle passes
        // the same id back.
        go.GetComponent<UIDialogTask>().UpdatePanel(2131, Mgr.GetMission(2131).GetTitleWithUnderLine(), id => clicked = id);
        EngineLoop.Click(go.transform.Find("labTitle").gameObject);
        Assert.Equal(2131, clicked);

        // The banner shows the one picture asked for.
        Func<(bool, bool)> pictures = () =>
        {
            Transform tip = UIDialogMenu.Instance.GetComponentInChildren<UIMissionTipAnim>().transform;
            return (tip.Find("pickup").gameObject.activeSelf, tip.Find("finish").gameObject.activeSelf);
        };
        // PlayTaskTips(true) shows only the pickup picture and false shows only finish. After 90
        // frames the tip object has removed itself from the menu.
        UIDialogMenu.Instance.PlayTaskTips(true);
        Assert.Equal((true, false), pictures());
        EngineLoop.Run(90);
        Assert.Null(UIDialogMenu.Instance.GetComponentInChildren<UIMissionTipAnim>());
        UIDialogMenu.Instance.PlayTaskTips(false);
        Assert.Equal((false, true), pictures());
    }

    [Fact]
    public void AnAreaEventRunsOnlyWhenItsCrossingMatches()
    {
        List<int> opened = new List<int>();
        // Add takes a predicate over the crossing and a handler that must call next to let the
        // change go on. HasEvent matches only a move from area 1 to area 2, so the handler runs
        // once. The arrival callback runs for both crossings.
        AreaEventMgr.Add((from, to) => AreaEventMgr.HasEvent(from, to, new List<int> { 1 }, new List<int> { 2 }), next => { opened.Add(2); next(); });
        int arrived = 0;
        AreaEventMgr.OnChange((GameAreaType)1, (GameAreaType)2, () => arrived++);
        AreaEventMgr.OnChange((GameAreaType)2, (GameAreaType)1, () => arrived++);
        Assert.Equal(new[] { 2 }, opened);
        Assert.Equal(2, arrived);
    }

    [Fact]
    public void TalkingToAGiverPicksUpItsOpenStepWithTheBannerAndTheStepsGoOn()
    {
        // k10055 stands in the machinery town with the first step of his group open.
        InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Machinery, gameArea = GameAreaType.MA_T1, x = 98, y = 97, roleDir = RoleDir.up }, "k10055");
        // 30084 is Ready. While its group is open, the giver's exchange stays off his function
        // list.
        Mgr.GetMission(30084).SetState(Mission.State.Ready);
        NPCCData giver = RoleManager.Instance.GetNPCDataInCurrArea("k10055");
        // His exchange waits until his group is done.
        Assert.Empty(giver.GetFunctions());

        // Talking to the giver takes up the Ready step: the pickup banner plays, and both the step
        // and its group go to 2.
        EngineLoop.Click(Panel_Control.Instance.btnA);
        PlayUntil(() => UIDialogMenu.Instance.GetComponentInChildren<UIMissionTipAnim>() != null);
        Assert.True(UIDialogMenu.Instance.GetComponentInChildren<UIMissionTipAnim>().transform.Find("pickup").gameObject.activeSelf);
        Assert.Equal(2, Mgr.GetMission(30084).state);
        Assert.Equal(2, Mgr.GetMission(3024).state);

        // Three collections complete 30084 and open 30085, which leaves 30084 to be handed in.
        for (int i = 0; i < 3; i++)
            Mgr.CollectItem(10031);
        Assert.Equal(2, Mgr.GetMission(30085).state);

        // Now he lists the step to hand in and the next one; the first title hands it in.
        EngineLoop.Click(Panel_Control.Instance.btnA);
        EngineLoop.Run(5);
        UIDialogTask[] titles = UIDialogMenu.Instance.GetComponentsInChildren<UIDialogTask>();
        Assert.Equal(new[] { Mgr.GetMission(30084).GetTitleWithUnderLine(), Mgr.GetMission(30085).GetTitleWithUnderLine() },
            titles.Select(t => t.transform.Find("labTitle").GetComponent<UILabel>().text));
        EngineLoop.Click(titles[0].transform.Find("labTitle").gameObject);
        PlayUntil(() => Mgr.GetMission(30084).state == 4 && Free());
    }

    [Fact]
    public void AStepOntoAStoryTileStartsTheStepInProgress()
    {
        InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Fire, gameArea = GameAreaType.FI_T1, x = 131, y = 52, roleDir = RoleDir.right }, "k10069");
        Mgr.GetMission(1060).SetState(Mission.State.Accepted);

        // One step right lands on the story tile at 132, and the story is marked as running before
        // the step's walk is over.
        Assert.True(PlayerControl.Instance.Move(RoleDir.right));
        Assert.True(EngineLoop.RunUntil(() => Mission.storying != null, 100));
        Assert.Same(Mgr.GetMission(2136), Mission.storying);
        PlayUntil(() => Mgr.GetMission(2136).state == 3 && Free());
        // The story's walk ends at x 136, the same place as when the tile callback is called
        // directly.
        Assert.Equal(136, PlayerControl.Instance.tX);
    }

    [Fact]
    public void After2045TheMasterIsFoundUpstairsInHisHouseAndPlays2046()
    {
        GameData gd = InFireArea("k10036");
        NPCBase elder = RoleManager.Instance.GetNPCByNameKey("k10036");
        elder.loadData.missionId = 2045;
        elder.loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
        Mgr.GetMission(1021).SetState(Mission.State.Accepted);
        // Opening the elder's dialog runs 2045, which moves the master into house 9's upper floor.
        UIDialogMenu.Instance.Open(elder, null);
        PlayUntil(() => Mgr.GetMission(2045).state == 3 && Free());

        // Through the fire town's third door, and up the stairs of house 9.
        bool there = false;
        // The transfer starts the player at 138,58 below the third door. Each of the four moves
        // waits for both the walk and any transfer to end, since the door and the stairs both
        // change area.
        TransferManager.Instance.Transfer(new FastTravelPoint { mapArea = MapAreaType.TM_Fire, gameArea = GameAreaType.FI_T1, x = 138, y = 58, roleDir = RoleDir.up }, false, () => there = true);
        EngineLoop.RunUntil(() => there);
        foreach (RoleDir dir in new[] { RoleDir.up, RoleDir.right, RoleDir.right, RoleDir.up })
        {
            PlayerControl.Instance.Move(dir);
            PlayUntil(() => !PlayerControl.Instance.bMoving && !TransferManager.Instance.bTransfering);
        }
        Assert.Equal(GameAreaType.FI_T1_H9_L2, TransferManager.Instance.currGameArea);
        NPCBase master = RoleManager.Instance.GetNPCByNameKey("k10017");
        // The master stands at 162,73 in FI_T1_H9_L2, where talking to him plays 2046 and moves
        // k10019 to FI_T1_H3_L1.
        Assert.Equal((162, 73), (master.tX, master.tY));

        EngineLoop.Click(Panel_Control.Instance.btnA);
        PlayUntil(() => Mgr.GetMission(2046).state == 3 && Free());
        Assert.Equal(GameAreaType.FI_T1_H3_L1, gd.GetTaskNPCLoadData("k10019").areaType);
    }

    [Fact]
    public void TheElderOffers3006AndItsEndPutsTheOwnerInTheWaterHouse()
    {
        GameData gd = InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Fire, gameArea = GameAreaType.FI_T1, x = 133, y = 55, roleDir = RoleDir.up }, "k10036");
        // The first talk with the elder offers 3006 and puts it in progress. A second talk
        // finishes it, and that hands 30026 to k10020.
        EngineLoop.Click(Panel_Control.Instance.btnA);
        PlayUntil(() => Mgr.GetMission(3006).state == 2 && Free());
        EngineLoop.Click(Panel_Control.Instance.btnA);
        PlayUntil(() => Mgr.GetMission(3006).state == 4 && Free());
        Assert.Equal(30026, gd.GetTaskNPCLoadData("k10020").missionId);

        // Out of the fire town to the north and west along FI_T2 to the water house.
        foreach (RoleDir dir in new[] { RoleDir.down, RoleDir.down, RoleDir.down, RoleDir.down, RoleDir.right, RoleDir.down,
            RoleDir.down, RoleDir.down, RoleDir.down, RoleDir.left, RoleDir.left, RoleDir.left, RoleDir.left })
        {
            Assert.True(PlayerControl.Instance.Move(dir));
            PlayUntil(() => !PlayerControl.Instance.bMoving && !TransferManager.Instance.bTransfering);
        }
        Assert.Equal(GameAreaType.WA_T1_H4_L1, TransferManager.Instance.currGameArea);
        NPCBase owner = RoleManager.Instance.GetNPCByNameKey("k10020");
        Assert.Equal((143, 73), (owner.tX, owner.tY));

        // His talk takes up 3008 past 30026; its pick-ups lie below him.
        foreach (RoleDir dir in new[] { RoleDir.right, RoleDir.right, RoleDir.up })
        {
            PlayerControl.Instance.Move(dir);
            PlayUntil(() => !PlayerControl.Instance.bMoving);
        }
        EngineLoop.Click(Panel_Control.Instance.btnA);
        // The owner's talk takes up 3008 past 30026, so 30027, the pick-up step, goes in progress.
        PlayUntil(() => Mgr.GetMission(30027).state == 2 && Free());
        // Four moves cross the pick-ups below him; each wait also covers the confirmation that
        // follows a pick-up.
        foreach (RoleDir dir in new[] { RoleDir.down, RoleDir.left, RoleDir.right, RoleDir.right })
        {
            Assert.True(PlayerControl.Instance.Move(dir));
            PlayUntil(() => !PlayerControl.Instance.bMoving && Free() && !UIConfirmationBox.Instance.showing);
        }
        Assert.Equal(3, Mgr.GetMission(30027).state);
    }

    [Fact]
    public void After2050The1024StepsPlayOnTheFireTownTileAndItsEndOpens30103()
    {
        InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Fire, gameArea = GameAreaType.FI_T1, x = 131, y = 52, roleDir = RoleDir.right });
        // With the first step of 1022 done, step 2054 is already in progress, as asserted next.
        TakeUpPastFirstStep(1022);
        Assert.Equal(2, Mgr.GetMission(2054).state);
        // Each round steps right onto the tile, which plays step 2054 + i, and then steps back
        // left so the next round enters the tile again: i 0 plays 2054, 1 plays 2055 and 2 plays
        // 2056.
        for (int i = 0; i < 3; i++)
        {
            Assert.True(PlayerControl.Instance.Move(RoleDir.right));
            PlayUntil(() => Mgr.GetMission(2054 + i).state == 3 && !PlayerControl.Instance.bMoving && Free());
            Assert.True(PlayerControl.Instance.Move(RoleDir.left));
            PlayUntil(() => !PlayerControl.Instance.bMoving);
        }
        // Finishing the third step finishes group 1024. This leaves 30103 at 1 and 2084 in
        // progress.
        Assert.Equal(4, Mgr.GetMission(1024).state);
        Assert.Equal(1, Mgr.GetMission(30103).state);
        Assert.Equal(2, Mgr.GetMission(2084).state);
    }

    [Fact]
    public void OpponentsBeatenInBattleCountForTheDefeatMission()
    {
        InFireArea();
        Mgr.GetMission(1041).SetState(Mission.State.Accepted);
        // A battle against three 10029 is started directly, and PlayUntil fights it out with the
        // Fight tab. Each opponent beaten counts toward 2093, which needs three.
        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateAIPlayer(new List<int> { 10029, 10029, 10029 }));
        BattleMgr.Instance.StartBattle(BattleMode.FieldMonster, FightSceneType.Default, null);
        PlayUntil(() => !BattleMgr.Instance.battling);
        Assert.Equal(3, Mgr.GetMission(2093).state);
    }

    [Fact]
    public void AnItemPickedUpOnTheMapCountsForACollectMission()
    {
        GameData gd = InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1, x = 113, y = 61, roleDir = RoleDir.right });
        Mgr.GetMission(3024).SetState(Mission.State.Accepted);
        // One step right onto the map item picks it up: the mission's step count and the inventory
        // both become 1, and the item manager has an entry for 10031.
        PlayerControl.Instance.Move(RoleDir.right);
        EngineLoop.RunUntil(() => !PlayerControl.Instance.bMoving, 100);
        Assert.Equal(1, Mgr.GetMission(30084).step);
        Assert.Equal(1, gd.GetItemAmount(10031, false));
        Assert.NotNull(MonoSingleton<ItemManager>.Instance.GetItem(10031));
    }

    [Fact]
    public void AfterM52KaerTakesUpTheMuseumGroupAndKarenOffersHers()
    {
        GameData gd = InFireArea("k10059", "k10061", "k10062");
        NPCBase karen = RoleManager.Instance.GetNPCByNameKey("k10062");
        // k10062 offers nothing until group 1052 is finished.
        Assert.Empty(karen.fixedData.GetMissions());
        NPCBase manlin = RoleManager.Instance.GetNPCByNameKey("k10059");
        manlin.loadData.missionId = 2122;
        manlin.loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
        // 1052 is past its first step, and k10059 sends 2122, whose talk finishes the group.
        TakeUpPastFirstStep(1052);
        UIDialogMenu.Instance.Open(manlin, null);
        PlayUntil(() => Mgr.GetMission(1052).state == 4 && Free());

        // k10061's dialog then takes up 3028 with its first step, 30097, and leaves k10061 at
        // DoNotBattle.
        UIDialogMenu.Instance.Open(RoleManager.Instance.GetNPCByNameKey("k10061"), null);
        PlayUntil(() => Mgr.GetMission(3028).state == 2 && Free());
        Assert.Equal(2, Mgr.GetMission(30097).state);
        Assert.Equal(NPCBattleState.DoNotBattle, gd.GetTaskNPCLoadData("k10061").battleState);

        // k10062 now carries the AcceptS sign, and her dialog takes up 3029 with its first step,
        // 30100.
        Assert.Equal(TaskSignType.AcceptS, gd.GetTaskNPCLoadData("k10062").taskSignType);
        UIDialogMenu.Instance.Open(karen, null);
        PlayUntil(() => Mgr.GetMission(3029).state == 2 && Free());
        Assert.Equal(2, Mgr.GetMission(30100).state);
    }

    [Fact]
    public void K10055sGroupIsPlayedToItsEndAndHisTalkThenListsHisExchange()
    {
        // k10055 in the machinery town with his group open; a party that lasts through the throws.
        GameData gd = InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Machinery, gameArea = GameAreaType.MA_T1, x = 98, y = 97, roleDir = RoleDir.up }, "k10055");
        // A stronger creature and 99 of item 3001 let the party last through the throws. The fixed
        // seed makes the grass encounters repeat from run to run.
        gd.pokemons[0] = PokemonData.Create(10001, 100);
        gd.UpdateItemAmount(3001, 99);
        UnityEngine.Random.InitState(1);
        Mgr.GetMission(30084).SetState(Mission.State.Ready);
        EngineLoop.Click(Panel_Control.Instance.btnA);
        PlayUntil(() => Mgr.GetMission(30084).state == 2 && Free());

        // The wood town's three pick-ups, then three of 10031 caught in the fire town's grass.
        MapTests.Travel(GameAreaType.WO_T1, 113, 61, RoleDir.right);
        // Three steps right over x 114 to 116 pick up the wood town's items and complete 30084.
        for (int x = 114; x <= 116; x++)
        {
            PlayerControl.Instance.Move(RoleDir.right);
            PlayUntil(() => PlayerControl.Instance.tX == x && !PlayerControl.Instance.bMoving);
        }
        Assert.Equal(3, Mgr.GetMission(30084).state);
        // Three catches of 10031 complete 30085.
        for (int i = 0; i < 3; i++)
            MeetInTheGrass(10031, FSelectType.Catch);
        Assert.Equal(3, Mgr.GetMission(30085).state);

        // He is shown a 10037 only once one is in the party; that ends his group.
        MapTests.Travel(GameAreaType.MA_T1, 98, 97, RoleDir.up);
        // The first talk only takes up 30086. The second, made once a 10037 is in the party, ends
        // group 3024.
        ClickTitleInTalk(30086);
        PlayUntil(Free);
        Assert.Equal(2, Mgr.GetMission(30086).state);
        MeetInTheGrass(10037, FSelectType.Catch);
        MapTests.Travel(GameAreaType.MA_T1, 98, 97, RoleDir.up);
        ClickTitleInTalk(30086);
        PlayUntil(() => Mgr.GetMission(3024).state == 4 && Free());

        // With the group done, the talk lists exactly one function entry, his exchange.
        EngineLoop.Click(Panel_Control.Instance.btnA);
        EngineLoop.Run(5);
        Assert.Single(UIDialogMenu.Instance.GetComponentsInChildren<UIDialogFunc>());
    }

    [Fact]
    public void KaersGroupIsPlayedToItsEndAndHisTalkThenListsHisExchange()
    {
        // As M_52_2 leaves him in the machinery town, sending 30097.
        GameData gd = InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Machinery, gameArea = GameAreaType.MA_T1, x = 99, y = 101, roleDir = RoleDir.up }, "k10061");
        // The NPC's saved data is set to send 30097, as M_52_2 leaves it, before the transfer
        // loads him.
        gd.GetTaskNPCLoadData("k10061").missionId = 30097;
        gd.GetTaskNPCLoadData("k10061").battleState = NPCBattleState.BattleAndSendMissionParam;
        UnityEngine.Random.InitState(1);
        EngineLoop.Click(Panel_Control.Instance.btnA);
        PlayUntil(() => Mgr.GetMission(30097).state == 2 && Free());

        // A 10031 beaten in the grass, a talk with him, a 10037 beaten.
        MeetInTheGrass(10031, FSelectType.Fight);
        Assert.Equal(3, Mgr.GetMission(30097).state);
        MapTests.Travel(GameAreaType.MA_T1, 99, 101, RoleDir.up);
        ClickTitleInTalk(30098);
        PlayUntil(() => Mgr.GetMission(30098).state == 3 && Free());
        MeetInTheGrass(10037, FSelectType.Fight);
        Assert.Equal(4, Mgr.GetMission(3028).state);

        MapTests.Travel(GameAreaType.MA_T1, 99, 101, RoleDir.up);
        EngineLoop.Click(Panel_Control.Instance.btnA);
        EngineLoop.Run(5);
        Assert.Single(UIDialogMenu.Instance.GetComponentsInChildren<UIDialogFunc>());
    }

    [Fact]
    public void ATransferIntoANewAreaRunsItsAreaEventBeforeGoingOn()
    {
        InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1, x = 110, y = 64 });
        List<string> calls = new List<string>();
        // The event is registered for the crossing from WO_T1 to WO_F2_A1. The transfer's own
        // callback runs only after the handler calls next, so five frames later the log reads
        // event, then arrived.
        AreaEventMgr.Add((from, to) => AreaEventMgr.HasEvent(from, to, new List<int> { (int)GameAreaType.WO_T1 }, new List<int> { (int)GameAreaType.WO_F2_A1 }), next => { calls.Add("event"); next(); });
        TransferManager.Instance.Transfer(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_F2_A1, x = 42, y = 21 }, false, () => calls.Add("arrived"));
        EngineLoop.Run(5);
        Assert.Equal(new[] { "event", "arrived" }, calls);
    }
    #endregion

    #region Story scripts by kind
    [Fact]
    public void ABattleStoryWalksFightsAndHandsOnWhenWon()
    {
        GameData gd = InFireArea("k10067");
        // Accepting 1058 opens 2132, which the tile then starts. The story walks to x 136, fights,
        // and on a win hands 2133 to k10067 with the FinishM sign.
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
        // Three PickItem params complete 30027. PlayUntil clicks OK on the confirmation, and that
        // places k10020 in the water house with the FinishS sign.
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
        // The tile starts 2135, and its wind object appears within 300 frames. By the group's end
        // the object is gone and k10069 is placed at x 76 in PS_F1_A1 by position settings.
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

    /// <summary>
    /// Every other story script, from its trigger (an NPC sending its mission, a map tile, item
    /// pick-ups) to its end: control given back, the step's state and the saved data of the first NPC
    /// named (mission, area, load and battle state, task sign). The NPCs named stand in the fire area;
    /// M_80_1's on its tile in FT_T1, M_81_1's in the tower hall where it looks up the dancer's double.
    /// </summary>
    [Theory]
    // Talk and hand on
    [InlineData(2038, "k10069", "k10015 k10069", "3 2039 FI_T1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_18_1
    [InlineData(2039, "k10015", "k10015", "3 2040 FI_T1 LoadAndActive BattleAndSendMissionParam AcceptM")] // M_18_2
    [InlineData(2040, "k10069", "k10016 k10069", "3 2041 FI_T1 LoadAndActive BattleAndSendMissionParam ContinueM")] // M_19_1
    [InlineData(2042, "k10015", "k10015", "3 2043 FI_T1 LoadAndActive BattleAndSendMissionParam AcceptM")] // M_19_3
    [InlineData(2043, "k10069", "k10036 k10069", "3 2044 FI_T1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_20_1
    [InlineData(2044, "k10036", "k10036", "3 2045 FI_T1 LoadAndActive BattleAndSendMissionParam AcceptM")] // M_20_2
    [InlineData(2045, "k10036", "k10017 k10036", "3 2046 FI_T1_H9_L2 LoadAndActive BattleAndSendMissionParam ContinueM")] // M_21_1
    [InlineData(2046, "k10017", "k10019 k10017", "3 2047 FI_T1_H3_L1 LoadAndActive BattleAndSendMissionParam ContinueM")] // M_21_2
    [InlineData(2047, "k10019", "k10020 k10019", "3 2048 FI_T1_H7_L1 LoadAndActive BattleAndSendMissionParam ContinueM")] // M_21_3
    [InlineData(2048, "k10020", "k10036 k10020", "3 2049 FI_T1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_21_4
    [InlineData(2049, "k10036", "k10036", "3 2050 FI_T1 LoadAndActive BattleAndSendMissionParam AcceptM")] // M_21_5
    [InlineData(2133, "k10067", "k10068 k10067", "3 2134 PS_F3_A1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_58_2
    [InlineData(2134, "k10068", "k10068", "3 2134 FI_T1 LoadAndActive DoNotBattle None")] // M_59_1
    [InlineData(2140, "k10070", "k14015 k10070", "3 2141 TH_T1 LoadAndActive BattleAndSendMissionParam AcceptM")] // M_62_1
    [InlineData(2141, "k14015", "k14023 k14015", "3 2142 TH_T1_H2_L1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_63_1
    [InlineData(2144, "k10069", "k10043 k10069", "3 2145 WI_T2 LoadAndActive BattleAndSendMissionParam FinishM")] // M_65_1
    [InlineData(2145, "k10043", "k10074 k10043 k10007 k10075", "3 2146 SO_F1_A1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_66_1
    // Battles
    [InlineData(2041, "k10016", "k10015 k10016", "3 2042 FI_T1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_19_2
    [InlineData(2122, "k10059", "k10004 k10056 k10057 k10059 k10060 k10061 k10062", "3 2123 MA_T1 LoadAndActive BattleAndSendMissionParam AcceptM")] // M_52_2
    [InlineData(2123, "k10004", "k10004", "3 2125 FI_T1 LoadAndActive BattleAndSendMissionParam AcceptM")] // M_53_1
    [InlineData(2139, "tile", "k10070", "3 2140 PS_F1_A1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_61_2
    [InlineData(2142, "k14023", "k14023", "3 2143 FI_T1 LoadAndActive DoNotBattle None")] // M_63_2
    [InlineData(2148, "tile", "k10074 k10007", "3 2149 FI_T1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_68_2
    [InlineData(2170, "tile", "k10004 k16002 k16003 k16016", "3 2171 FT_T1_H3_L1 LoadAndActive BattleAndSendMissionParam None")] // M_83_1
    // Pick-ups
    [InlineData(2084, "pick", "k10030", "3 2085 FI_T1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_37_2
    [InlineData(2147, "pick", "", "3")] // M_68_1
    [InlineData(30038, "pick", "k10040", "3 0 WI_T1 LoadAndActive DoNotBattle AcceptS")] // S_11_2
    [InlineData(30052, "pick", "k10044", "3 0 WI_T2_H5_L1 LoadAndActive DoNotBattle AcceptS")] // S_15_2
    [InlineData(30068, "pick", "k10047", "3 0 FI_T1_H9_L1 LoadAndActive DoNotBattle AcceptS")] // S_19_2
    [InlineData(30077, "pick", "k12029", "3 0 FI_T2 LoadAndActive DoNotBattle AcceptS")] // S_22_2
    [InlineData(30095, "pick", "k10056", "3 0 MA_T1 LoadAndActive DoNotBattle AcceptS")] // S_27_2
    // Scripted walks and marks
    [InlineData(2118, "tile", "k10059 k10006 k10007", "3 2119 FI_T1 LoadAndActive DoNotBattle AcceptM")] // M_50_2
    [InlineData(2119, "k10059", "k10060 k10059", "3 2120 MA_T1_H5_L1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_51_1
    [InlineData(2120, "k10060", "k10059 k10060", "3 2122 MA_T1_H2_L1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_51_2
    [InlineData(2121, "k10060", "k10059 k10060", "3 2122 MA_T1_H2_L1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_52_1
    [InlineData(2125, "k10004", "k10062 k10004", "3 2127 MA_T1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_54_1
    [InlineData(2126, "k10004", "k10062 k10004", "3 2127 MA_T1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_54_2
    [InlineData(2126, "k10004", "k10004", "3 2126 FI_T1 LoadAndActive DoNotBattle None")] // M_54_2, Karen in another area
    [InlineData(2167, "tile", "k10004 k16001", "3 2168 FT_T1 LoadAndInactive BattleAndSendMissionParam ContinueM")] // M_79_2
    [InlineData(2168, "tile", "k16002 k10004", "3 2169 FT_T1_H4_L1 LoadAndActive BattleAndSendMissionParam ContinueM")] // M_80_1
    [InlineData(2169, "tile", "k16016 k10004 k16002 k16003", "3 2170 FT_T1_H3_L1 LoadAndActive BattleAndSendMissionParam None")] // M_81_1
    // A hand-over to the next step; talks ending in a save fix and in a task object
    [InlineData(2138, "tile", "k10070", "3 2140 PS_F1_A1 LoadAndActive BattleAndSendMissionParam FinishM")] // M_61_1
    [InlineData(2143, "k14023", "k14023", "3 2143 FI_T1 LoadAndActive DoNotBattle None")] // M_64_1
    [InlineData(2146, "k10074", "k10074", "3 2146 FI_T1 LoadAndActive DoNotBattle None")] // M_67_1
    public void EachStoryRunsFromItsTriggerToItsEnd(int id, string trigger, string npcs, string expected)
    {
        // An empty npcs string yields no keys; that row then compares only the mission's state.
        string[] keys = npcs.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // 2168 starts on its tile in FT_T1 at 123,100, 2169 in FT_T1_H4_L1 at 158,183, and every
        // other row in the fire area.
        GameData gd = id == 2168 ? InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Fighting, gameArea = GameAreaType.FT_T1, x = 123, y = 100, roleDir = RoleDir.down }, keys)
            : id != 2169 ? InFireArea(keys) : InArea(new FastTravelPoint { mapArea = MapAreaType.TM_Fighting, gameArea = GameAreaType.FT_T1_H4_L1, x = 158, y = 183, roleDir = RoleDir.left }, keys);
        UnityEngine.Random.InitState(1);    // the story battles roll the same each run
        Mission m = Mgr.GetMission(id);
        // The group is accepted and every earlier sibling is completed, so id becomes the step in
        // progress. For 2042 this completes 2040 and 2041; TakeWhile stops at id itself.
        m.parent.SetState(Mission.State.Accepted);
        foreach (Mission c in m.parent.childs.TakeWhile(c => c != m))
            c.SetState(Mission.State.Completed);
        // A tile row must be accepted by the callback, which starts the story at once.
        if (trigger == "tile")
            Assert.True(MapManager.Instance.taskEventDataCB(new List<int> { id }));
        // A pick row sends up to ten PickItem params of item 3001 and stops as soon as the step
        // reaches 3.
        for (int i = 0; i < 10 && trigger == "pick" && m.state < 3; i++)
            Mgr.SendParam(new PickItem { hashId = id, item_hashId = 3001 });
        // A row whose trigger starts with k names the NPC who sends the mission; opening his
        // dialog runs it.
        if (trigger.StartsWith("k"))
        {
            NPCBase sender = RoleManager.Instance.GetNPCByNameKey(trigger);
            sender.loadData.missionId = id;
            sender.loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
            UIDialogMenu.Instance.Open(sender, null);
        }
        // M_61_1 hands its start to M_61_2 and is done with its group.
        PlayUntil(() => m.state == 3 && Free() && !UIConfirmationBox.Instance.showing);
        if (id == 2138)   // M_61_2's walk ends on its target tile
            Assert.Equal((111, 64), (PlayerControl.Instance.tX, PlayerControl.Instance.tY));
        // A tile plays a story once.
        Assert.False(trigger == "tile" && MapManager.Instance.taskEventDataCB(new List<int> { id }));

        // The first key's saved data is compared as one space-joined string of state, missionId,
        // area, load state, battle state and sign. For 2038, "3 2039 FI_T1 LoadAndActive
        // BattleAndSendMissionParam FinishM" means the step is completed and k10069 now sends
        // 2039.
        NPCLoadData ld = keys.Length == 0 ? null : gd.GetTaskNPCLoadData(keys[0]);
        string actual = ld == null ? m.state.ToString() : string.Join(" ", m.state, ld.missionId, ld.areaType, ld.loadState, ld.battleState, ld.taskSignType);
        Assert.Equal(expected, actual);
    }
    #endregion

    #region Rules
    /// <summary>
    /// A step's state moves its group: accepting 2040 puts group 1019 at 2; completing it moves the
    /// group's target to 2041 and opens that step; completing 2042 sets the group to 4.
    /// </summary>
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

    /// <summary>
    /// AddStep counts only for a mission in progress with a target count. Four counts leave 30101
    /// at 2, and one more call completes it. 2131 was never accepted, so ten counts leave it at 0.
    /// </summary>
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
    public void OnlyAMissionInProgressCountsItsFloors()
    {
        Boot.Start();
        Mgr.SendParam(new STFloors { hashId = 30101, currentfloor = 5 });
        Assert.Equal((0, 0), (Mgr.GetMission(30101).step, Mgr.GetMission(3029).state));

        TakeUpPastFirstStep(3029);
        Mgr.SendParam(new STFloors { hashId = 30101, currentfloor = 5 });
        // Once 3029 is past its first step, the same param for floor 5 completes 30101.
        Assert.Equal(3, Mgr.GetMission(30101).state);
    }

    [Fact]
    public void CachedStatesAndSaveUpgradesWinOverTheLoadedSave()
    {
        Boot.Start();
        GameData gd = DataManager.I.currData;
        // The saved mission list is replaced with three records, so the load below starts from
        // known states.
        gd.missions = new List<MissionData>
        {
            new MissionData { hashId = 1062, state = 4 },
            new MissionData { hashId = 3031, state = 0 },
            new MissionData { hashId = 30026, state = 1 },
        };
        // The upgrade and the cached state are registered before SetData, which applies both on
        // top of the loaded records.
        Mission_M_62_1.Upgrade_2_5_0();
        Mgr.AddCacheState(new IdPairState { id = 30026, toState = Mission.State.Completed });

        Mgr.SetData(gd.missions, -1);

        // 3031 was saved at 0 but comes back at 1, and 30026 was saved at 1 but comes back
        // completed from the cache.
        Assert.Equal(1, Mgr.GetMission(3031).state);
        Assert.Equal(3, Mgr.GetMission(30026).state);
        // A cache is spent by the load that applies it.
        Mgr.SetData(gd.missions, -1);
        // A second load of the same records no longer finds the cache, so 30026 keeps its saved 1.
        Assert.Equal(1, Mgr.GetMission(30026).state);
    }
    #endregion
}
