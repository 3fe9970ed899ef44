/*
 * Tests the map by driving the running game frame by frame and checking where the player stands,
 * which area is current, which NPCs exist and which missions have finished. Each test calls
 * Boot.Start first, then moves through a few helpers. Step presses one direction and plays frames
 * until both the move and any transfer have ended. Travel fast-travels and waits for the arrival
 * callback. Go turns a letter string into steps, and TalkThrough clicks the dialog on until a
 * condition holds. All state lives in singletons such as PlayerControl, DataManager,
 * TransferManager, RoleManager and MapManager, so tests that change shared tables put them back.
 */
using System.Collections.Generic;
using Framework.RPGMap;
using UnityEngine;
using Xunit;

/// <summary>
/// The map (issue 5): the player walks from the start's room, the areas' NPCs come and go with the
/// transfers, scripted moves, fast travel, the "!" mark, the operation tutorial, the tile helpers;
/// (issue 21) the crossings from town to town, and the NPCs that story scripts place, on foot;
/// (issue 28) the machinery town beyond M_54_2's walk, and the fighting town's two rooms.
/// </summary>
public class MapTests
{
    /// <summary>
    /// Player, Data and Area read their singletons again on every access, so after a second
    /// Boot.Start they return the new instances.
    /// </summary>
    static PlayerControl Player { get { return PlayerControl.Instance; } }
    static GameData Data { get { return DataManager.I.currData; } }
    static GameAreaType Area { get { return TransferManager.Instance.currGameArea; } }

    /// <summary>A press of a direction: the step (and any transfer it starts) runs to its end.</summary>
    static bool Step(RoleDir dir)
    {
        // The tests treat a false result as a blocked step: a wall, an NPC, a rock or a door press
        // that moves the player into another area.
        bool set = Player.Move(dir);
        // The result of RunUntil is ignored here, so a move that never ends shows up only in the
        // caller's assertions. Waiting on bTransfering as well keeps a step onto stairs or a door
        // from returning halfway through the transfer.
        EngineLoop.RunUntil(() => !Player.bMoving && !TransferManager.Instance.bTransfering, 300);
        // One more frame is played after both flags clear, so the assertions that follow read the
        // state after that frame.
        EngineLoop.Frame();
        return set;
    }

    internal static void Travel(GameAreaType area, int x, int y, RoleDir dir = RoleDir.down)
    {
        bool done = false;
        // The map area comes from MapDataMgr's entry for the game area, so callers give only the
        // game area. No finish callback is passed; only arrival is awaited.
        MapManager.Instance.FastTravel(new FastTravelPoint { mapArea = MapDataMgr.Instance.GetArea(area).mapArea, gameArea = area, x = x, y = y, roleDir = dir }, () => done = true, null);
        // Unlike Step, Travel fails the test if the arrival callback has not run within the limit.
        Assert.True(EngineLoop.RunUntil(() => done, 300));
        EngineLoop.Run(2);
    }

    /// <summary>Presses of the cross key, one a letter (L, R, U, D); spaces only group them.</summary>
    static void Go(string keys)
    {
        // Spaces are removed first. Any letter other than L, R or U becomes down, so "LU R" is
        // three steps: left, up, right.
        foreach (char k in keys.Replace(" ", ""))
            Step(k == 'L' ? RoleDir.left : k == 'R' ? RoleDir.right : k == 'U' ? RoleDir.up : RoleDir.down);
    }

    /// <summary>Plays frames, clicking through the dialogs, until done.</summary>
    static void TalkThrough(System.Func<bool> done)
    {
        // Each round plays 5 frames, at most 100 rounds. The next button is clicked only while the
        // dialog is open, so frames between dialogs just play.
        for (int i = 0; i < 100 && !done(); i++)
        {
            EngineLoop.Run(5);
            if (UIDialogMenu.Instance.opening)
                EngineLoop.Click(UIDialogMenu.Instance.transform.Find("btnNext").gameObject);
        }
        Assert.True(done());
    }

    static void AssertAt(int x, int y)
    {
        // Comparing tuples lets a failure report both coordinates at once.
        Assert.Equal((x, y), (Player.tX, Player.tY));
    }

    static void Walk(MoveCtrlNode node, RoleBase role)
    {
        bool done = false;
        // The callback runs when the role has worked through every entry of the node.
        role.StartMove(node, () => done = true);
        Assert.True(EngineLoop.RunUntil(() => done, 300));
    }

    // ---- One test a job ----

    [Fact]
    public void ThePlayerWalksTheStartRoomAndTheStairsTakeHimDown()
    {
        Boot.Start();
        // Each manual step uses up one no-encounter count, as the drop from 5 to 4 after a single
        // step shows.
        Data.noEncountCount = 5;

        Assert.True(Step(RoleDir.left));
        // The start room begins at (164,37), and one step left lands on (163,37).
        AssertAt(163, 37);
        Assert.Equal(4, Data.noEncountCount);

        Step(RoleDir.up);
        Step(RoleDir.right);
        Step(RoleDir.right);
        Step(RoleDir.right);

        // The stairs update both TransferManager's current area and the saved areaType in
        // GameData.
        Assert.Equal(GameAreaType.WO_T1_H4_L1, Area);
        AssertAt(177, 38);
        Assert.Equal(GameAreaType.WO_T1_H4_L1, Data.areaType);
    }

    [Fact]
    public void AnAreasNPCsComeWithItAndGoWithIt()
    {
        Boot.Start();
        Travel(GameAreaType.WO_T1_H4_L1, 173, 37, RoleDir.left);
        NPCBase mom = RoleManager.Instance.GetNPCByNameKey("k10001");
        Assert.Equal((172, 37), (mom.tX, mom.tY));
        // The player stands at (173,37) facing left, with k10001 at (172,37). Pressing A makes her
        // face right, toward him, and three frames later control returns.
        EngineLoop.Click(Panel_Control.Instance.btnA);
        EngineLoop.Run(3);
        Assert.Equal(RoleDir.right, mom.roleDir);
        Assert.True(GameUIControl.Instance.IsAllowControl());

        Travel(GameAreaType.WO_T1, 110, 64);

        // Unity's overloaded == makes a destroyed object equal null, so this shows the transfer
        // destroyed the NPC's object.
        Assert.True(mom == null);
        Assert.Null(RoleManager.Instance.GetNPCByNameKey("k10001"));
        NPCBase fighter = RoleManager.Instance.GetNPCByNameKey("k10003");
        NPCCData data = RoleManager.Instance.GetNPCDataInCurrArea("k10003");
        // NPC and data point at each other: fixedData leads to the data and target leads back to
        // the NPC.
        Assert.Same(data, fighter.fixedData);
        Assert.Same(fighter, data.target);
        Assert.Equal("k10003", data.GetNPCName());
        Assert.Empty(data.GetMissions());
        Assert.Empty(data.GetFunctions());
        bool talked = false;
        data.PlayDialog(NPCDialogType.Default, () => talked = true);
        EngineLoop.Run(3);
        Assert.True(talked);

        List<NPCSavData> points = RoleManager.Instance.GetAreaNPCPoints(MapAreaType.TM_Wood, GameAreaType.WO_T1);
        fighter.SetRolePoint(119, 70);
        // The points were read while the fighter stood at (118,66). Applying them after the move
        // to (119,70) puts him back on that tile, where he also blocks the player.
        RoleManager.Instance.SetAreaNPCPoints(MapAreaType.TM_Wood, GameAreaType.WO_T1, points);
        Assert.Equal((118, 66), (fighter.tX, fighter.tY));
        Assert.True(RoleManager.Instance.CheckRoleCollision(Player, 118, 66));

        fighter.SetRolePoint(106, 67);
        // At (106,67) the check hands the fighter to the grass effect, which records him as its
        // last role.
        RoleManager.Instance.CheckRolesEvent();
        Assert.Same(fighter, MapManager.Instance.GetGrassEffect().lastRole);
    }

    [Fact]
    public void AScriptedMoveWalksItsNodeAndACompanionFollows()
    {
        Boot.Start();
        MoveCtrlNode node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 2));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 0));
        // A count of 0 only turns. A count of -1 moves one tile against the given direction. From
        // (164,37) the node goes left 2 to (162,37), turns up, then moves to (162,38), and the
        // player ends facing up.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, -1));

        Walk(node, Player);
        AssertAt(162, 38);
        Assert.Equal(RoleDir.up, Player.roleDir);

        Travel(GameAreaType.WO_T1_H4_L1, 174, 37, RoleDir.left);
        NPCBase mom = RoleManager.Instance.GetNPCByNameKey("k10001");
        // The player is at (174,37), to the right of k10001, so she turns right.
        mom.TowardToRole(Player);
        Assert.Equal(RoleDir.right, mom.roleDir);

        Step(RoleDir.left);
        Player.SetHenchman(mom);
        // The companion steps onto the tile the player just left: player 173 to 174, companion to
        // (173,37).
        Step(RoleDir.right);
        Assert.Equal((173, 37), (mom.tX, mom.tY));
        // Stepping into the companion's tile succeeds and the two swap places: player at 173,
        // companion at 174.
        Assert.True(Step(RoleDir.left));
        AssertAt(173, 37);
        Assert.Equal((174, 37), (mom.tX, mom.tY));
    }

    static int Copies(string key)
    {
        // Counts every NPCBase in the scene with the key, so a duplicate spawned by a transfer or
        // a load shows up as a count above 1.
        return System.Array.FindAll(Object.FindObjectsOfType<NPCBase>(), n => n.nameKey == key).Length;
    }

    [Fact]
    public void ACompanionGoesThroughADoorWithThePlayerAndComesBackAlone()
    {
        Boot.Start();
        Travel(GameAreaType.WO_T1_H4_L1, 174, 37, RoleDir.left);
        NPCBase mom = RoleManager.Instance.GetNPCByNameKey("k10001");
        Player.SetHenchman(mom);

        Travel(GameAreaType.WO_T1, 110, 64);
        // A companion is carried across the transfer rather than destroyed. The same object
        // arrives on the player's tile, (110,64).
        Assert.False(mom == null);
        Assert.Same(mom, RoleManager.Instance.GetNPCByNameKey("k10001"));
        Assert.Equal((110, 64), (mom.tX, mom.tY));
        Travel(GameAreaType.WO_T1_H4_L1, 174, 37);
        Assert.Same(mom, Player.henchman);
        // Back in k10001's own area, the area load does not add a second copy beside the
        // companion.
        Assert.Equal(1, Copies("k10001"));
    }

    [Fact]
    public void ALoadedSaveWithACompanionHasItOnce()
    {
        string folder = Boot.NewSaveFolder();
        Boot.Start(folder);
        Travel(GameAreaType.WO_T1_H4_L1, 174, 37, RoleDir.left);
        Player.SetHenchman(RoleManager.Instance.GetNPCByNameKey("k10001"));
        Travel(GameAreaType.WO_T1, 110, 64);
        DataManager.I.SaveData("outside");
        // A second Boot.Start on the same folder loads the save just written, so the companion
        // must come back from saved data by its key.
        Boot.Start(folder);
        Assert.Equal("k10001", Player.henchman.nameKey);
        Assert.Equal(1, Copies("k10001"));

        Travel(GameAreaType.WO_T1_H4_L1, 174, 37);
        DataManager.I.SaveData("home");
        Boot.Start(folder);
        // When the save is made in the companion's own area, the reloaded area NPC and the
        // henchman are one and the same object.
        Assert.Same(RoleManager.Instance.GetNPCByNameKey("k10001"), Player.henchman);
        Assert.Equal(1, Copies("k10001"));
    }

    [Fact]
    public void FastTravelPutsThePlayerOnThePointAndTheBornPointBringsHimHome()
    {
        Boot.Start();
        List<string> calls = new List<string>();
        MapManager.Instance.FastTravel(new FastTravelPoint { mapArea = MapAreaType.TM_Fire, gameArea = GameAreaType.FI_T1, x = 132, y = 53, roleDir = RoleDir.left },
            () => calls.Add("arrive"), () => calls.Add("finish"));
        // The arrive callback runs before finish; the list fills in that order.
        EngineLoop.RunUntil(() => calls.Count == 2, 300);

        Assert.Equal(new[] { "arrive", "finish" }, calls);
        // Fast travel switches the whole map, not only the game area, here to TM_Fire.
        Assert.Equal(MapAreaType.TM_Fire, MapManager.Instance.currMap.mapArea);
        Assert.Equal(GameAreaType.FI_T1, Area);
        AssertAt(132, 53);
        Assert.Equal(RoleDir.left, Player.roleDir);
        Assert.True(Step(RoleDir.left));

        bool home = false;
        MapManager.Instance.ForceToBornPoint(() => home = true);
        EngineLoop.RunUntil(() => home, 300);
        // The born point is (164,37) in WO_T1_H4_L2, the same tile the first test starts on.
        Assert.Equal(GameAreaType.WO_T1_H4_L2, Area);
        AssertAt(164, 37);
    }

    [Fact]
    public void TheMarkShowsOverTheRoleThenGoesAndCallsBack()
    {
        Boot.Start();
        bool called = false;
        ExcalmatoryMark mark = MapManager.Instance.GetExcalmatoryMark();
        mark.Play(Player, () => called = true);
        EngineLoop.Run(10);

        // After 10 frames the mark is parented to the role's transform and its callback has not
        // yet run.
        Assert.Same(Player.transform, mark.transform.parent);
        Assert.False(called);
        Assert.True(EngineLoop.RunUntil(() => called, 100));
        // Once the callback has run, the mark's object is destroyed, and Unity's == reports it as
        // null.
        Assert.True(mark == null);
    }

    [Fact]
    public void ANewSaveInTheStartRoomRunsTheOperationTutorialThenTheCaptureTip()
    {
        Boot.Start();
        // A new game begins with the start's first creature, and in the start room the main
        // screen's tutorial comes in with its opener and shows its first page.
        PokemonData first = Data.GetPokemon(0);
        UIOperationTutorial tutorial = UISingleton<UIOperationTutorial>.Instance;
        // A fresh game holds creature 10001 first, and the tutorial opens on page 0 with that page
        // active.
        Assert.Equal(new object[] { 10001, 0, true }, new object[] { first.hashId, tutorial.pageIndex, tutorial.pages[0].activeSelf });
        // One click of next per page runs past the last page, which closes the tutorial.
        for (int i = 0; i < tutorial.pages.Count; i++) EngineLoop.Click(tutorial.btnNext);
        EngineLoop.Run(3);

        Assert.Null(UISingleton<UIOperationTutorial>.Instance);
        Assert.Null(Object.FindObjectOfType<Open_Operation_tutorial>());
        UICapturedTip tip = Object.FindObjectOfType<UICapturedTip>();
        Assert.Equal(first.hashId, tip.pokemon.hashId);
        // The tip shows a creature with the same hashId but a different object from the one in the
        // party.
        Assert.NotSame(first, tip.pokemon);
    }

    [Fact]
    public void TheTileHelpersPlaceTilesAndTheMapButtonsRunTheirActions()
    {
        Boot.Start();
        tk2dTileMap events = MapManager.Instance.currMap.eventMap;
        // With its default layers, the event map puts tile (3,4) of layer 1 at (3,4,-10).
        Assert.Equal(new Vector3(3, 4, -10), events.GetTilePosition(3, 4, 1));
        // The three layers' z values are set here, and GetTileBound's result for layer 2 depends
        // on them.
        events.data.Layers[0].z = 0.1f;
        events.data.Layers[1].z = 0.2f;
        events.data.Layers[2].z = 0.4f;
        Assert.Equal(-0.3f, events.GetTileBound(3, 4, 2)[0].z, 4);
        int x, y;
        // A world point at (3.2,3.7) maps back to tile (3,4).
        Assert.True(events.GetTileAtPosition2(new Vector3(3.2f, 3.7f, 0), out x, out y));
        Assert.Equal((3, 4), (x, y));

        GameObject button = new GameObject("button");
        int clicks = 0;
        ClickIt.Set(button, () => clicks++);
        EngineLoop.Click(button);
        Assert.Equal(1, clicks);

        Panel_Main main = Panel_Main.Instance;
        main.TryFolding(true);
        Assert.True(main.IsFolding());
        Panel_Control pad = Panel_Control.Instance;
        bool forced = false;
        // The forced action replaces btnA's own until ResetBtnAEvent. The reset comes before the
        // assertion, so a failure here still leaves the pad as it was.
        pad.ForceSetupBtnAEvent(() => forced = true);
        EngineLoop.Click(pad.btnA);
        pad.ResetBtnAEvent();
        Assert.True(forced);
    }

    [Fact]
    public void TheDoorAtTheTopOfTheTownLeadsIntoTheCaveAndBackOut()
    {
        Boot.Start();
        Travel(GameAreaType.WO_T1, 118, 69);

        Step(RoleDir.up);
        Step(RoleDir.up);
        Assert.Equal(GameAreaType.WO_F2_A1, Area);
        // IsInCave reports the cave area WO_F2_A1, reached by two steps up from (118,69).
        Assert.True(TransferManager.Instance.IsInCave());
        AssertAt(42, 21);

        Step(RoleDir.left);
        Step(RoleDir.down);
        Assert.Equal(GameAreaType.WO_T1, Area);
        // Leaving the cave puts the player back on the same town tile he left from.
        AssertAt(118, 69);
    }

    [Fact]
    public void OnFootTheStartReachesTheFireTownTheTowerLobbyAndTheFightingTownsRival()
    {
        Boot.Start();
        // A count of 1000 keeps wild battles from interrupting the long walks below.
        Data.noEncountCount = 1000;
        NPCLoadData rival = Data.GetTaskNPCLoadData("k10004");
        // The rival's task load data is moved to FT_T1 and made active, so he is spawned when that
        // area loads.
        rival.areaType = GameAreaType.FT_T1;
        rival.loadState = LoadState.LoadAndActive;
        // The start room, its stairs, the house's door, the wood town to its crossing.
        Go("LURRR LLLDDDD RRRRURRRU");
        Assert.Equal((MapAreaType.TM_Fire, GameAreaType.FI_T1), (MapManager.Instance.currMap.mapArea, Area));
        AssertAt(131, 53);

        Go("RRRRRRR");
        Assert.False(Step(RoleDir.right));       // a wall
        Go("UUR");
        Assert.Equal(GameAreaType.MA_T1, Area);
        AssertAt(97, 99);
        Assert.True(Step(RoleDir.right));        // off a crossing
        Go("RRU");
        Assert.Equal(GameAreaType.MA_T1, Area);
        Assert.False(Step(RoleDir.up));
        // Pressing up at that spot is refused as a step but opens the pnl_timespace panel. Its
        // close button is clicked before walking on.
        Assert.NotNull(GameUIControl.Instance.panels.Find("pnl_timespace"));

        EngineLoop.Click(UITimeSpace.Instance.transform.Find("root/btnClose").gameObject);
        EngineLoop.Run(2);
        Go("DLLLL");
        Assert.Equal(GameAreaType.FI_T1, Area);
        AssertAt(138, 55);
        Go("DDLLLLDDD DDD RRRRR");
        Assert.Equal(GameAreaType.FT_T1, Area);
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10004");
        // The rival stands at (123,80), and exactly one copy exists after all the transfers.
        Assert.Equal((123, 80, 1), (npc.tX, npc.tY, Copies("k10004")));
    }

    [Fact]
    public void AnNPCThatAStoryScriptPlacesStandsWhereThePlayerWalksToHim()
    {
        Boot.Start();
        Data.noEncountCount = 1000;
        MissionManager missions = MissionManager.Instance;
        Mission m = missions.GetMission(2119);
        // The mission's parent is accepted, and k10059's load data is pointed at MA_T1_H2_L1 with
        // mission 2119, so he spawns there ready to run it.
        m.parent.SetState(Mission.State.Accepted);
        NPCLoadData kim = Data.GetTaskNPCLoadData("k10059");
        kim.areaType = GameAreaType.MA_T1_H2_L1;
        kim.loadState = LoadState.LoadAndActive;
        kim.missionId = 2119;
        kim.battleState = NPCBattleState.BattleAndSendMissionParam;
        Travel(GameAreaType.MA_T1, 97, 98);

        // Kim's room, and a talk with him: Mission_M_51_1 puts k10060 in the other room.
        Go("DD R");
        Assert.Equal(GameAreaType.MA_T1_H2_L1, Area);
        EngineLoop.Click(Panel_Control.Instance.btnA);
        // The talk ends only when mission 2119 reaches state 3 and the map gives control back.
        TalkThrough(() => m.state == 3 && GameUIControl.Instance.IsAllowControl());
        Assert.Equal(GameAreaType.MA_T1_H5_L1, Data.GetTaskNPCLoadData("k10060").areaType);

        Go("LUU RRRRRR DD");
        Assert.Equal(GameAreaType.MA_T1_H5_L1, Area);
        // The refused step right leaves the player facing the next tile, where the following A
        // press starts the talk for 2120.
        Assert.False(Step(RoleDir.right));
        EngineLoop.Click(Panel_Control.Instance.btnA);
        TalkThrough(() => missions.GetMission(2120).state == 3 && GameUIControl.Instance.IsAllowControl());
    }

    [Fact]
    public void TheTownsVillagerGivesTheEscapeItemOnceThenOnlyTalks()
    {
        Boot.Start();
        Travel(GameAreaType.WO_T1, 110, 64);
        NPCBase villager = RoleManager.Instance.GetNPCByNameKey("k10002");
        // The same talk runs twice. The item count stays at 1 after each, so only the first talk
        // gives item 3110.
        for (int talk = 0; talk < 2; talk++)
        {
            bool done = false;
            UIDialogMenu.Instance.Open(villager, t => done = true);
            for (int i = 0; i < 20 && !done; i++)
            {
                EngineLoop.Run(5);
                EngineLoop.Click(UIDialogMenu.Instance.transform.Find("btnNext").gameObject);
            }
            Assert.True(done);
            Assert.Equal(1, Data.GetItemAmount(3110, false));
        }
        // presentedsBool stays set on the villager's load data after the gift.
        Assert.True(villager.loadData.presentedsBool);
    }

    [Fact]
    public void AfterM54ThePlayerWalksOnFromTheGreenBeltToKarenFor2127()
    {
        Boot.Start();
        // The party's first creature is replaced, and Random.InitState(1) fixes Unity's random
        // sequence, so the battles in this story play the same way on every run.
        Data.pokemons[0] = PokemonData.Create(10001, 60);
        Random.InitState(1);
        MissionManager missions = MissionManager.Instance;
        // As M_52_2 leaves the town: its NPCs loaded there, the rival with 2123.
        UnifiedChange.FixNPCLoadState_2122();
        NPCLoadData rival = Data.GetTaskNPCLoadData("k10004");
        rival.missionId = 2123;
        rival.battleState = NPCBattleState.BattleAndSendMissionParam;
        missions.GetMission(1053).SetState(Mission.State.Accepted);
        Travel(GameAreaType.MA_T1, 97, 101, RoleDir.up);

        // M_53_1 walks both out of the town; M_54_1 and M_54_2 follow the next talk.
        EngineLoop.Click(Panel_Control.Instance.btnA);
        // The first A press runs mission 2123 to state 3.
        MissionTests.PlayUntil(() => missions.GetMission(2123).state == 3 && MissionTests.Free());
        // Down is blocked by the rival, so the step only turns the player toward him for the next
        // press.
        Step(RoleDir.down);                      // turns to the rival below
        EngineLoop.Click(Panel_Control.Instance.btnA);
        MissionTests.PlayUntil(() => missions.GetMission(2126).state == 3 && MissionTests.Free());
        AssertAt(80, 103);

        // Into the town, out at its crossing and back: Karen now stands where M_54_2 put her.
        Go("DD" + new string('R', 17) + "DDL");
        Assert.Equal(GameAreaType.FI_T1, Area);
        Go("R UU LL UUU" + new string('R', 45) + new string('U', 18));
        // Walking into the fire town and back leaves the player at (140,122), beside the NPC that
        // M_54_2 placed.
        AssertAt(140, 122);
        EngineLoop.Click(Panel_Control.Instance.btnA);
        TalkThrough(() => missions.GetMission(2127).state == 3 && GameUIControl.Instance.IsAllowControl());
    }

    [Fact]
    public void TheFightingTownsDoorsLeadIntoItsTwoRoomsWhere2169And2170Play()
    {
        Boot.Start();
        Data.pokemons[0] = PokemonData.Create(10001, 60);
        Random.InitState(1);
        MissionManager missions = MissionManager.Instance;
        // As M_80_1 leaves it: the dancer waits in FT_T1_H4_L1 with 2169.
        missions.GetMission(1081).SetState(Mission.State.Accepted);
        NPCLoadData dancer = Data.GetTaskNPCLoadData("k16002");
        dancer.areaType = GameAreaType.FT_T1_H4_L1;
        dancer.loadState = LoadState.LoadAndActive;
        Travel(GameAreaType.FT_T1, 125, 101);

        // Entering FT_T1_H4_L1 starts 2169 with no button press, so the loop only plays frames
        // until it ends.
        Go("UUU");
        Assert.Equal(GameAreaType.FT_T1_H4_L1, Area);
        MissionTests.PlayUntil(() => missions.GetMission(2169).state == 3 && MissionTests.Free());
        Go("DDDDDD RRRRRRRR D");
        Assert.Equal(GameAreaType.FT_T1, Area);
        Go("LLLLL UU R");
        Assert.Equal(GameAreaType.FT_T1_H3_L1, Area);
        // 2170's story battle is fought against the rival, by his row in this room.
        MissionTests.PlayUntil(() => BattleMgr.Instance.battling);
        // GetCurrentPlayer(false) gives the opposing side. The assertion checks it is the NPC
        // k10004 with its own icon.
        BattlePlayer foe = BattleMgr.Instance.GetCurrentPlayer(false);
        Assert.Equal((PlayerMode.NPC, "k10004", "icon_k10004"), (foe.mode, foe.npcKey, foe.icon));
        MissionTests.PlayUntil(() => missions.GetMission(2170).state == 3 && MissionTests.Free());
    }

    // ---- The rules the jobs rest on ----

    [Fact]
    public void ALoadedSaveSkipsTheTutorial()
    {
        string folder = Boot.NewSaveFolder();
        Boot.Start(folder);
        // The added creature makes the saved game not a new one, so the reload below counts as a
        // loaded save.
        Data.GetPokemons().Add(PokemonData.Create(10001, 5));
        DataManager.I.SaveData("first");
        Boot.Start(folder);

        GameObject[] scene = EngineLoop.LoadScene("UIOperationTutorial", "Open_Operation_tutorial");
        // In a loaded save the tutorial starts at page -1 and removes itself and its opener within
        // three frames without showing a page.
        Assert.Equal(-1, scene[0].GetComponent<UIOperationTutorial>().pageIndex);
        EngineLoop.Run(3);
        Assert.True(scene[0] == null && scene[1] == null);
        // With no tutorial, no capture tip follows.
        Assert.Null(Object.FindObjectOfType<UICapturedTip>());
    }

    [Fact]
    public void EachMovementCheckStopsTheStep()
    {
        Boot.Start();
        Data.noEncountCount = 1000;
        Travel(GameAreaType.WO_T1, 111, 62, RoleDir.down);

        // Every blocked step returns false and leaves the player on his tile. Each case is set up
        // by moving the player straight onto its tile with SetRolePoint.
        Assert.False(Step(RoleDir.right));       // a rock (map object)
        AssertAt(111, 62);
        Player.SetRolePoint(117, 66);
        Assert.False(Step(RoleDir.right));       // an NPC
        AssertAt(117, 66);
        Player.SetRolePoint(101, 64);
        Assert.False(Step(RoleDir.up));          // a ledge climbed the wrong way
        Player.SetRolePoint(101, 61);
        Assert.False(Step(RoleDir.left));        // a wall
        Player.SetRolePoint(117, 64);
        Assert.False(Step(RoleDir.up));          // a closed restriction point
        // A closed restriction point also records the tip key it shows, here k20005.
        Assert.Equal("k20005", MapManager.Instance.shownTipKey);
        Player.SetRolePoint(105, 64);
        Assert.True(Step(RoleDir.down));
        // From (105,63), beneath the bridge, sideways steps are refused.
        Assert.False(Step(RoleDir.left));        // under a bridge only across it
        AssertAt(105, 63);

        Player.SetRolePoint(101, 66);
        // Going down a ledge lands two tiles away, from y 66 to y 64.
        Assert.True(Step(RoleDir.down));         // a ledge jumps two tiles
        AssertAt(101, 64);
        Player.SetRolePoint(112, 66);
        // Stepping into water from (112,66) puts the player on (113,66) with both bSwim and the
        // swim play state set.
        Step(RoleDir.right);                     // water: the player hops in and swims
        AssertAt(113, 66);
        Assert.True(Player.bSwim);
        Assert.Equal(PlayState.swim, Player.playState);
        // Opening restriction 1 lets the same step up from (117,64) through.
        Data.areaRestrict.Open(1);
        Player.SetRolePoint(117, 64);
        Assert.True(Step(RoleDir.up));
    }

    [Fact]
    public void AManualStepInGrassMeetsAWildCreatureOnceTheNoEncounterCountIsUsedUp()
    {
        Boot.Start();
        Data.GetPokemons().Add(PokemonData.Create(10001, 5));
        // With one count left, the first grass step uses it up and only the second can meet a
        // creature.
        Data.noEncountCount = 1;
        Travel(GameAreaType.WO_T1, 104, 67, RoleDir.right);
        FightData fight = MapDataMgr.Instance.GetFight(1);
        float rate = fight.rate;
        // Rate 1 makes the second step's encounter certain. The finally block restores the rate
        // because the fight data lives in the MapDataMgr singleton shared by every test.
        fight.rate = 1f;
        try
        {
            Step(RoleDir.right);
            Assert.False(MonoSingleton<BattleMgr>.Instance.battling);
            Step(RoleDir.right);
            Assert.True(MonoSingleton<BattleMgr>.Instance.battling);
            Assert.Equal(BattleMode.FieldMonster, MonoSingleton<BattleMgr>.Instance.mode);
            // The battle holds the map until it ends.
            Assert.False(GameUIControl.Instance.IsAllowControl());
            // During the battle the player runs under automation and the map refuses control; both
            // return once the battle ends.
            Assert.True(Player.bAutomation);
            for (int i = 0; i < 300 && BattleMgr.Instance.battling; i++)
                EngineLoop.Click(Panel_Fighting.Instance.GetSelectBtn(FSelectType.Runaway));
            EngineLoop.Run(3);
            Assert.False(BattleMgr.Instance.battling);
            Assert.True(GameUIControl.Instance.IsAllowControl());
            Assert.False(Player.bAutomation);
        }
        finally
        {
            fight.rate = rate;
        }
    }

    [Fact]
    public void PushingOnADoorTransfersOnlyTheDoorsWay()
    {
        Boot.Start();
        Travel(GameAreaType.WO_T1, 105, 69);

        Assert.True(Step(RoleDir.right));
        // Stepping right and back left beside the door keeps the player in WO_T1.
        Step(RoleDir.left);
        Assert.Equal(GameAreaType.WO_T1, Area);

        // Pressing up, the door's direction, makes no step in town and so returns false, yet it
        // transfers the player to (174,35) facing up, where the area's NPC k10001 is present.
        Assert.False(Step(RoleDir.up));
        Assert.Equal(GameAreaType.WO_T1_H4_L1, Area);
        AssertAt(174, 35);
        Assert.Equal(RoleDir.up, Player.roleDir);
        Assert.NotNull(RoleManager.Instance.GetNPCByNameKey("k10001"));
    }

    [Fact]
    public void NPCsSpawnByTheirLoadState()
    {
        Boot.Start();
        // LoadAndInactive spawns k10001 with an inactive object, which does not block her tile
        // (172,37).
        Data.GetTaskNPCLoadData("k10001").loadState = LoadState.LoadAndInactive;
        // DoNotLoad keeps k10003 out of WO_T1 entirely, while k10002 in the same area still loads.
        Data.GetNPCLoadData("k10003", GameAreaType.WO_T1).loadState = LoadState.DoNotLoad;

        Travel(GameAreaType.WO_T1_H4_L1, 174, 37, RoleDir.left);
        NPCBase mom = RoleManager.Instance.GetNPCByNameKey("k10001");
        Assert.False(mom.gameObject.activeSelf);
        Assert.False(RoleManager.Instance.CheckRoleCollision(Player, 172, 37));

        Travel(GameAreaType.WO_T1, 110, 64);
        Assert.Null(RoleManager.Instance.GetNPCByNameKey("k10003"));
        Assert.NotNull(RoleManager.Instance.GetNPCByNameKey("k10002"));
    }

    [Fact]
    public void AReversedNodeLeadsBackAndOneNodeServesTwoRoles()
    {
        Boot.Start();
        Travel(GameAreaType.WO_T1_H4_L1, 176, 38);
        NPCBase mom = RoleManager.Instance.GetNPCByNameKey("k10001");
        MoveCtrlNode node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 2));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, -1));

        int done = 0;
        Player.StartMove(node, () => done++);
        // One node drives two roles at once, and the wait ends only after both callbacks have run.
        mom.StartMove(node, () => done++);
        Assert.True(EngineLoop.RunUntil(() => done == 2, 300));
        AssertAt(175, 36);
        Assert.Equal((171, 35), (mom.tX, mom.tY));

        node.Reverse();
        // Reverse flips each entry's direction and the order of the entries: down, left, right
        // becomes left, right, up.
        Assert.Equal(new[] { RoleDir.left, RoleDir.right, RoleDir.up }, node.moveDatas.ConvertAll(d => d.dir));
        Walk(node, Player);
        // Walking the reversed node brings the player from (175,36) back to his starting tile,
        // (176,38).
        AssertAt(176, 38);
    }
}
