/*
 * Exercises the ability screens, the effort-value rules and the space-time tower by playing the
 * game through its own UI. Each test boots a fresh game with Boot.Start through OpenMenu or
 * EnterFloor, then presses widgets found by transform path and lets EngineLoop run frames so
 * panels, tips and scene changes take effect before anything is asserted. Game state is reached
 * through the current GameData (Data, TS) and the panels' static Instance singletons, all of which
 * are replaced at each boot. The helper that boots must therefore run first in every test, and a
 * test may set data directly only after that boot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The ability screens and the space-time tower (issue 9): the ability menu and its buttons,
/// moving effort values for crystals and diamonds, the result pop-up, the effort value rules, and
/// the tower's floors, battles, chests and revive.
/// </summary>
public class AbilityTests
{
    /// <summary>
    /// Item ids passed to UpdateItemAmount and GetItemAmount. Crystals pay for moved effort points,
    /// one each. A fruit is used up by a Plus button. TemperItem is used up by a nature change.
    /// </summary>
    private const int Crystal = 3104;
    private const int Fruit = 3112;
    private const int TemperItem = 3113;

    /// <summary>
    /// Read on every access rather than cached, so each test sees the GameData created by its own
    /// Boot.Start.
    /// </summary>
    private static GameData Data { get { return DataManager.I.currData; } }

    /// <summary>A child widget of a panel, found by the name of the field that holds it.</summary>
    private static T W<T>(Component panel, string name) where T : Component
    {
        // The name is a child path such as "root/btns[1]"; a path that does not exist makes Find
        // return null, and the test fails with a NullReferenceException on GetComponent.
        return panel.transform.Find(name).GetComponent<T>();
    }

    private static GameObject Go(Component panel, string name)
    {
        return panel.transform.Find(name).gameObject;
    }

    private static void Click(Component panel, string name)
    {
        EngineLoop.Click(Go(panel, name));
    }

    /// <summary>The text of the newest tip (GetAwardsManager.SetMallTips).</summary>
    private static string LastTip()
    {
        // Three frames let the tip spawned by the preceding click appear. Inactive tips are
        // included, and the newest one is taken to be the last child of Panel_GetAwards.
        EngineLoop.Run(3);
        UITips_panel tip = Panel_GetAwards.Instance.GetComponentsInChildren<UITips_panel>(true).Last();
        return W<UILabel>(tip, "labContent").text;
    }

    /// <summary>
    /// A started game with a creature in the party and the ability panel open on it (the creature
    /// details panel, not part of this project, opens it so).
    /// </summary>
    private static PokemonData OpenMenu()
    {
        // Resets the game, so each caller starts with fresh data and a fresh set of singletons.
        Boot.Start();
        // Kind 10001 at level 20; the result pop-up later names it "pkm10001".
        PokemonData pd = PokemonData.Create(10001, 20, null, 0);
        Data.pokemons.Add(pd);
        EngineLoop.LoadScene("UIAbilityMenu");
        // SetCurrent must come before UpdatePanel, which fills the labels from the current
        // creature.
        UIAbilityMenu.SetCurrent(pd);
        UIAbilityMenu.Instance.UpdatePanel();
        return pd;
    }

    private static UIAbilityMenu Menu { get { return UIAbilityMenu.Instance; } }

    #region The ability menu

    [Fact]
    public void TheMenuShowsStatsEffortIndividualValuesAndNatures()
    {
        // Label arrays are indexed by stat: 0 is health, 1 attack, 2 defence and 5 speed. lab0
        // holds the total stat, lab1 the effort value, lab2 the individual value over its cap, and
        // lab3 is a per-stat marker.
        PokemonData pd = OpenMenu();
        pd.individual.health = 20;
        pd.individual.celeMaxSize = 5;
        pd.struggling.attack = 8;
        Menu.UpdatePanel();

        Assert.Equal(pd.GetAbility().speed.ToString(), W<UILabel>(Menu, "root/lab0[5]").text);
        Assert.Equal("8", W<UILabel>(Menu, "root/lab1[1]").text);
        // The cap shown is 31 + celeMaxSize: with celeMaxSize 5, health 20 reads "20/36".
        Assert.Equal("20/36", W<UILabel>(Menu, "root/lab2[0]").text);
        Assert.True(Go(Menu, "root/lab3[3]").activeSelf);
        Assert.False(Go(Menu, "root/lab3[0]").activeSelf);
        Assert.Equal("temper0(temper0_desc)", W<UILabel>(Menu, "root/labTemper").text);
        // The recommended nature for kind 10001 is row 13; the current one starts at 0.
        Assert.Equal("temper13(temper13_desc)", W<UILabel>(Menu, "root/lab_Temper_tuijian").text);

        // A kind without a table row still fills the natures.
        pd.hashId = 99999;
        UIAbilityMenu.SetCurrent(pd);
        Menu.UpdatePanel();
        Assert.Equal("temper0(temper0_desc)", W<UILabel>(Menu, "root/lab_Temper_tuijian").text);
    }

    [Fact]
    public void PlusFeedsAFruitAndTheResultPopUpShowsTheGain()
    {
        PokemonData pd = OpenMenu();
        pd.individual.attack = 10;
        Data.UpdateItemAmount(Fruit, 1);

        // btns[1] is the attack Plus, matching the stat index; with a fruit in the bag it feeds
        // the fruit at once.
        Click(Menu, "root/btns[1]");

        int now = pd.individual.attack;
        // Each feed adds at least 1 and at most UIAbilityUp.MaxGain.
        Assert.InRange(now, 11, 10 + UIAbilityUp.MaxGain);
        Assert.Equal(0, Data.GetItemAmount(Fruit, false));
        UIAbilityResult result = UIAbilityResult.Instance;
        Assert.True(Go(result, "root").activeSelf);
        // The pop-up shows the old value 10, the new value and their difference, then accepting it
        // refreshes the menu label against the default cap of 31.
        Assert.Equal("k8049", W<UILabel>(result, "labTitle0").text);
        Assert.Equal("10", W<UILabel>(result, "labOld").text);
        Assert.Equal(now.ToString(), W<UILabel>(result, "labNew").text);
        Assert.Equal((now - 10).ToString(), W<UILabel>(result, "labUp").text);
        Click(result, "btnAccept");
        Assert.Equal(now + "/31", W<UILabel>(Menu, "root/lab2[1]").text);
    }

    [Fact]
    public void PlusWithoutAFruitOpensTheBuyPanelAndBuyingNeedsTheWholePrice()
    {
        // Defence is btns[2]. The value is set below 31 so the buy panel is offered; diamonds are
        // one short of UIBuyPanel.price.
        OpenMenu().individual.defence = 10;     // below the cap (a rolled 31 offers no purchase)
        Data.ChangeDiamond(UIBuyPanel.price - 1);
        Click(Menu, "root/btns[2]");
        UIBuyPanel buy = UIBuyPanel.Instance;
        Assert.True(Go(buy, "root").activeSelf);

        // With one diamond short, accepting shows tip k4006 and buys nothing.
        Click(buy, "btnAccept");
        Assert.Equal("k4006", LastTip());
        Assert.Equal(0, Data.GetItemAmount(Fruit, false));

        // With the exact price, accepting spends every diamond and adds UIAbilityMenu.BuyFruitNum
        // fruits.
        Data.ChangeDiamond(1);
        Click(Menu, "root/btns[2]");
        Click(buy, "btnAccept");
        Assert.Equal(0, Data.GetDiamond());
        Assert.Equal(UIAbilityMenu.BuyFruitNum, Data.GetItemAmount(Fruit, false));
    }

    [Fact]
    public void PlusAtTheCapRefusesWithTheCapOrATip()
    {
        PokemonData pd = OpenMenu();
        // 31 + 2 = 33, so speed is exactly at its cap.
        pd.individual.celeMaxSize = 2;
        pd.individual.speed = 33;

        // Without a fruit, the cap shows tip k4063 instead of opening the buy panel.
        Click(Menu, "root/btns[5]");
        Assert.Equal("k4063", LastTip());
        Assert.False(Go(UIBuyPanel.Instance, "root").activeSelf);

        Data.UpdateItemAmount(Fruit, 1);
        // With a fruit, the cap opens a confirmation box instead; neither the stat nor the fruit
        // changes.
        Click(Menu, "root/btns[5]");
        Assert.True(UIConfirmationBox.Instance.showing);
        Assert.Equal("k1853", W<UILabel>(UIConfirmationBox.Instance, "labContent").text);
        Assert.Equal(33, pd.individual.speed);
        Assert.Equal(1, Data.GetItemAmount(Fruit, false));
    }

    [Fact]
    public void TheTemperButtonPicksANatureWithATemperItem()
    {
        PokemonData pd = OpenMenu();
        Data.UpdateItemAmount(TemperItem, 1);

        Click(Menu, "root/btnTemper");
        UITemperBlock block = UITemperBlock.Instance;
        Assert.True(Go(block, "root").activeSelf);
        // blocks[13] picks nature 13, uses up the temper item and refreshes the current nature
        // label.
        Click(block, "blocks[13]");

        Assert.Equal(13, pd.temper);
        Assert.Equal(0, Data.GetItemAmount(TemperItem, false));
        Assert.Equal("temper13(temper13_desc)", W<UILabel>(Menu, "root/labTemper").text);
    }

    [Fact]
    public void TheTemperButtonWithoutATemperItemLeadsToTheMall()
    {
        OpenMenu();
        Click(Menu, "root/btnTemper");
        Assert.Equal("k8061", W<UILabel>(UIConfirmationBox.Instance, "labContent").text);

        // Confirming goes to the mall's Boutique group, and the five frames let it load. Leaving
        // also clears UIAbilityMenu.current.
        Click(UIConfirmationBox.Instance, "btnOk");
        EngineLoop.Run(5);

        Assert.True(Go(Panel_Money.Instance, "root").activeSelf);
        Assert.Equal(Mall.GroupType.Boutique, Panel_Mall.Instance.group);
        Assert.Null(UIAbilityMenu.current);
    }

    [Fact]
    public void ACeleStoneRaisesTheCapUpTo30()
    {
        PokemonData pd = OpenMenu();
        // Loads the backpack and the awards panel first; the awards panel is the parent LastTip
        // searches.
        GameUIControl.Instance.LoadUI(GameUIType.Panel_Backpack, null);
        GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, null);
        EngineLoop.Run(5);
        pd.individual.celeMaxSize = 29;

        // From 29 a stone lifts celeMaxSize to 30 with tip k1852. At 30 a second stone leaves it
        // at 30 and shows k1854.
        Menu.UseCeleStone(0);
        Assert.Equal(30, pd.individual.celeMaxSize);
        Assert.Equal("k1852", LastTip());
        Menu.UseCeleStone(0);
        Assert.Equal(30, pd.individual.celeMaxSize);
        Assert.Equal("k1854", LastTip());
    }
    #endregion

    #region Moving effort values

    /// <summary>Opens the move screen, takes n points from health and puts them on attack.</summary>
    private static UIAbilityChange MoveHealthToAttack(PokemonData pd, int n)
    {
        // Sets known effort values first, so the traced results do not depend on the new
        // creature's values.
        pd.struggling.health = 10;
        pd.struggling.attack = 4;
        EngineLoop.Run(1);
        UIAbilityChange ch = Menu.GetComponentInChildren<UIAbilityChange>();
        Assert.False(ch.root.activeSelf);
        // Opening the move screen hides the menu's root.
        Click(ch, "btn_show");
        Assert.False(Menu.root.activeSelf);
        // Each click on curObjs[0] takes a point from health, and each click on afterObjs[1]
        // places one on attack. btn_change then pays for the move.
        for (int i = 0; i < n; i++)
            Click(ch, "root/curObjs[0]");
        for (int i = 0; i < n; i++)
            Click(ch, "root/afterObjs[1]");
        Click(ch, "root/btn_change");
        return ch;
    }

    [Fact]
    public void MovedPointsCostACrystalEach()
    {
        PokemonData pd = OpenMenu();
        Data.UpdateItemAmount(Crystal, 5);

        // Moving 3 points: health 10 → 7, attack 4 → 7, crystals 5 → 2; the screen closes and the
        // menu shows the new attack.
        UIAbilityChange ch = MoveHealthToAttack(pd, 3);

        Assert.Equal(7, pd.struggling.health);
        Assert.Equal(7, pd.struggling.attack);
        Assert.Equal(2, Data.GetItemAmount(Crystal, false));
        Assert.False(Go(ch, "root").activeSelf);
        Assert.Equal("7", W<UILabel>(Menu, "root/lab1[1]").text);
    }

    [Fact]
    public void AShortfallIsBoughtWithDiamondsAtTheMallPrice()
    {
        PokemonData pd = OpenMenu();
        Data.UpdateItemAmount(Crystal, 1);
        // One crystal is held and three are needed, so the two missing are priced at the mall's
        // payAmount each.
        int price = 2 * MallManager.Instance.GetMallByItemId(Crystal).payAmount;
        Data.ChangeDiamond(price - 1);

        UIAbilityChange ch = MoveHealthToAttack(pd, 3);
        // The shortfall's diamond price is shown as "x" plus the amount. One diamond short is
        // refused with tip k4006 and leaves the effort values unchanged.
        Assert.Equal("x" + price, W<UILabel>(ch, "root/buytipsPan/lab_pay").text);
        Click(ch, "root/buytipsPan/btn_Confirm_tips");
        Assert.Equal("k4006", LastTip());
        Assert.Equal(10, pd.struggling.health);

        // With the exact amount, the diamonds and the single crystal are both spent and the move
        // goes through.
        Data.ChangeDiamond(1);
        Click(ch, "root/buytipsPan/btn_Confirm_tips");
        Assert.Equal(0, Data.GetDiamond());
        Assert.Equal(0, Data.GetItemAmount(Crystal, false));
        Assert.Equal(7, pd.struggling.attack);
    }

    [Fact]
    public void EveryPointTakenMustBePlacedBeforePaying()
    {
        PokemonData pd = OpenMenu();
        Data.UpdateItemAmount(Crystal, 5);
        pd.struggling.health = 10;
        EngineLoop.Run(1);
        UIAbilityChange ch = UIAbilityChange.Instance;
        Click(ch, "btn_show");
        // One point is taken but none placed, so the change is refused with tip k4057, and neither
        // the effort values nor the crystals change.
        Click(ch, "root/curObjs[0]");
        Click(ch, "root/btn_change");

        Assert.Equal("k4057", LastTip());
        Assert.Equal(10, pd.struggling.health);
        Assert.Equal(5, Data.GetItemAmount(Crystal, false));
    }

    [Fact]
    public void TheMoveScreenHidesTheMenusPageAndShowsItsNumbersOnlyWhenOpen()
    {
        PokemonData pd = OpenMenu();
        Data.UpdateItemAmount(Fruit, 1);
        EngineLoop.Run(1);
        UIAbilityChange ch = UIAbilityChange.Instance;
        Assert.False(Go(ch, "root/CurNumerial_list[0]").activeInHierarchy);

        // While the move screen is open, the menu's Plus does nothing: the fruit stays. The menu's
        // labels are hidden and the move screen's own numbers are shown.
        Click(ch, "btn_show");
        Click(Menu, "root/btns[1]");

        Assert.Equal(1, Data.GetItemAmount(Fruit, false));
        Assert.False(Go(Menu, "root/lab1[0]").activeInHierarchy);
        Assert.True(Go(ch, "root/CurNumerial_list[0]").activeInHierarchy);
    }
    #endregion

    #region Effort value rules

    [Fact]
    public void EffortValuesGetSetScaleAndClone()
    {
        PokemonAbility pa = new PokemonAbility { celeMaxSize = 3 };
        // Stats can be set by enum or by index; index 2 is the same field as Abilities.Defence.
        pa.SetAbilityParam(Abilities.SpecificDefence, 5);
        pa.SetAbilityParam(2, 9);
        Assert.Equal(5, pa.specificDefence);
        Assert.Equal(9, pa.GetAbilityParam(Abilities.Defence));
        // An index with no stat reads as 0.
        Assert.Equal(0, pa.GetAbilityParam(7));

        // Scale rounds down: 5 × 0.5 → 2 and 9 × 0.5 → 4.
        PokemonAbility half = pa.Scale(0.5f);
        Assert.Equal(2, half.specificDefence);
        Assert.Equal(4, half.defence);

        // The clone is independent of the original: changing its defence leaves the original at 9.
        // It does not carry celeMaxSize, which reads 0 on the copy.
        PokemonAbility copy = pa.Clone();
        copy.defence = 1;
        Assert.Equal(9, pa.defence);
        Assert.Equal(0, copy.celeMaxSize);
    }

    [Fact]
    public void AddStrugglingKeepsEachStatTo255AndTheTotalTo510()
    {
        // Trace of the caps: health 250 + 20 stops at 255, and attack 0 − 5 stops at 0. Defence
        // gets only 55 of 100, because 255 + 200 + 55 = 510 fills the total.
        PokemonAbility pa = new PokemonAbility { health = 250, speed = 200 };
        pa.AddStruggling(new PokemonAbility { health = 20, attack = -5, defence = 100 });
        Assert.Equal(255, pa.health);
        Assert.Equal(0, pa.attack);
        Assert.Equal(55, pa.defence);
        Assert.Equal(510, pa.Total());

        // At a total of 510 any further point is dropped, and no points remain allowed.
        pa.AddStruggling(new PokemonAbility { speed = 10 });
        Assert.Equal(200, pa.speed);
        Assert.Equal(0, pa.CanAllowStrugglingPoints());
    }
    #endregion

    #region The space-time tower

    private static TSLayerData TS { get { return Data.tsLayerData; } }

    /// <summary>
    /// Every travel lands in the TM_Machinery map at the given tile and direction, and runs ten
    /// frames for the scene to settle.
    /// </summary>
    private static void Travel(GameAreaType area, int x, int y, RoleDir dir)
    {
        MapManager.Instance.FastTravel(new FastTravelPoint { mapArea = MapAreaType.TM_Machinery, gameArea = area, x = x, y = y, roleDir = dir }, null, null);
        EngineLoop.Run(10);
    }

    /// <summary>
    /// A started game with the creature in the party, on the floor: the tower's floor menu in
    /// MA_T1 opens on event 71, and its floor button enters.
    /// </summary>
    private static PokemonData EnterFloor(int layer, int kind, int lv)
    {
        // Travelling onto the floor area first creates the tower state with maxLayer 1. Raising
        // maxLayer afterwards makes the floor menu list a button for the wanted floor.
        Boot.Start();
        PokemonData pd = PokemonData.Create(kind, lv, null, 0);
        Data.pokemons.Add(pd);
        Travel(GameAreaType.MA_T1_H8_L1, 20, 208, RoleDir.up);
        TS.maxLayer = layer;
        // Floor buttons are named "layer" plus the floor number under root/grid.
        Click(OpenFloorMenu(), "root/grid/layer" + layer);
        EngineLoop.Run(20);
        return pd;
    }

    /// <summary>The floor menu, opened from the lobby tile (event 71, facing up).</summary>
    private static UITimeSpace OpenFloorMenu()
    {
        // Stands on the lobby tile facing down, then steps up; that step opens the floor menu.
        Travel(GameAreaType.MA_T1, 100, 100, RoleDir.down);
        PlayerControl.Instance.Move(RoleDir.up);
        EngineLoop.Run(5);
        return UITimeSpace.Instance;
    }

    /// <summary>A in front of the floor's object in column x, and OK.</summary>
    private static void ClickObject(int x)
    {
        // Row 210 facing up puts the player in front of the floor's object in column x. The A
        // button asks for confirmation, and OK starts the object's battle or chest.
        PlayerControl.Instance.SetRolePoint(x, 210);
        PlayerControl.Instance.SetDirection(RoleDir.up);
        EngineLoop.Click(Panel_Control.Instance.btnA);
        Assert.True(UIConfirmationBox.Instance.showing);
        Click(UIConfirmationBox.Instance, "btnOk");
        EngineLoop.Run(5);
    }

    /// <summary>Plays the first skill (or the next living creature) until the battle ends.</summary>
    private static void Fight()
    {
        // Capped at 300 rounds. When the Fight tab is disabled, a fainted creature must be
        // replaced, so the first living one in the Elves list is picked; otherwise the first skill
        // is used.
        for (int i = 0; i < 300 && BattleMgr.Instance.battling; i++)
        {
            Panel_Fighting ui = Panel_Fighting.Instance;
            FSelectType tab = ui.IsSelectBtnEnabled(FSelectType.Fight) ? FSelectType.Fight : FSelectType.Elves;
            if (ui.currentTab != tab)
                EngineLoop.Click(ui.GetSelectBtn(tab));
            EngineLoop.Click(ui.GetListItem(tab, tab == FSelectType.Elves ? ui.elvesList.FindIndex(p => !p.deaded) : 0));
            EngineLoop.Run(10);
        }
        Assert.False(BattleMgr.Instance.battling);
        EngineLoop.Run(10);
    }

    [Fact]
    public void EnteringTheTowerCreatesItsState()
    {
        Boot.Start();
        Travel(GameAreaType.MA_T1_H8_L1, 20, 208, RoleDir.up);

        // A new tower state: top floor 1, no revives used, outside any floor. The label shows the
        // revives left, which is 3 minus reviveTimes.
        Assert.Equal(1, TS.maxLayer);
        Assert.Equal(0, TS.reviveTimes);
        Assert.Equal(0, TS.inLayer);
        Assert.Equal("3", UITimeSpaceLayer.Instance.lab_revive.text);
    }

    [Fact]
    public void TheResultPopUpNamesTheCreature()
    {
        OpenMenu().individual.attack = 10;
        Data.UpdateItemAmount(Fruit, 1);
        Click(Menu, "root/btns[1]");
        // The pop-up's name label carries the creature's kind key.
        Assert.Equal("pkm10001", W<UILabel>(UIAbilityResult.Instance, "labName").text);
    }

    [Fact]
    public void ANewGameEntersTheTowerFromTheFloorMenu()
    {
        Boot.Start();
        UITimeSpace menu = OpenFloorMenu();
        // While the floor menu is open, player control is off. A new game lists one floor, and
        // entering floor 2 above maxLayer is refused.
        Assert.False(GameUIControl.Instance.IsAllowControl());
        Assert.Equal(1, menu.transform.Find("root/grid").childCount);
        Assert.False(TSLayerDataMgr.Instance.EnterLayer(2));
        // Closing gives control back and removes the panel.
        Click(menu, "root/btnClose");
        EngineLoop.Run(2);
        Assert.True(GameUIControl.Instance.IsAllowControl());
        Assert.Null(GameUIControl.Instance.panels.Find("pnl_timespace"));

        // With maxLayer 3 the menu lists three floors. Entering floor 1 moves the player to the
        // floor area and closes the menu.
        TS.maxLayer = 3;
        menu = OpenFloorMenu();
        Assert.Equal(3, menu.transform.Find("root/grid").childCount);
        Click(menu, "root/grid/layer1");
        EngineLoop.Run(20);
        Assert.Equal(1, TS.inLayer);
        Assert.Equal(GameAreaType.MA_T1_H8_L1, TransferManager.Instance.currGameArea);
        Assert.Null(GameUIControl.Instance.panels.Find("pnl_timespace"));
        Assert.True(GameUIControl.Instance.IsAllowControl());
    }

    [Fact]
    public void EveryFloorUpTo30HasItsObjects()
    {
        EnterFloor(5, 10031, 100);
        // Marking each floor Clean lets the stairs at (20, 216) lead up at once. Climbing every
        // floor to MaxLayer checks that each one loads.
        for (int layer = 6; layer <= TSLayerDataMgr.MaxLayer; layer++)
        {
            TS.lockState = TSLayerDataMgr.Clean;
            PlayerControl.Instance.SetRolePoint(20, 216);
            PlayerControl.Instance.Move(RoleDir.up);
            EngineLoop.Run(10);
            Assert.Equal(layer, TS.inLayer);
        }
    }

    [Fact]
    public void AFloorsBattleLeadsWithThePickedOpponentScaled()
    {
        EnterFloor(2, 10031, 100);
        Assert.Equal(2, TS.inLayer);
        Assert.Equal("2", UITimeSpaceLayer.Instance.lab_layer.text);

        // The object on floor 2 is in column 22. Its battle brings three opponents, all at level
        // 8.
        ClickObject(22);

        Assert.True(MonoSingleton<BattleMgr>.Instance.battling);
        List<BattlePkm> enemies = BattlePkm.GetAll().Where(p => !p.teamLeft).ToList();
        Assert.Equal(new[] { 10001, 10010, 10025 }, enemies.Select(p => p.hashId));
        Assert.All(enemies, p => Assert.Equal(8, p.lv));
        Fight();
        Assert.True(TS.IsCleaned());
    }

    [Fact]
    public void AWonFloorUnlocksTheStairsUp()
    {
        EnterFloor(1, 10031, 100);
        // On an uncleared floor, the stairs up only show confirmation k5195.
        PlayerControl.Instance.SetRolePoint(20, 216);
        PlayerControl.Instance.Move(RoleDir.up);
        Assert.Equal("k5195", W<UILabel>(UIConfirmationBox.Instance, "labContent").text);
        Click(UIConfirmationBox.Instance, "btnOk");

        ClickObject(20);
        Fight();
        Assert.True(TS.IsCleaned());

        // After the win the stairs lead up: floor 2 becomes both the current floor and the new
        // top. The new floor starts uncleared, and the two missions checked stay untouched.
        PlayerControl.Instance.SetRolePoint(20, 216);
        PlayerControl.Instance.Move(RoleDir.up);
        EngineLoop.Run(10);
        Assert.Equal(2, TS.inLayer);
        Assert.Equal(2, TS.maxLayer);
        Assert.False(TS.IsCleaned());
        Assert.Equal(0, MissionManager.Instance.GetMission(30101).step);
        Assert.Equal(0, MissionManager.Instance.GetMission(3029).state);
    }

    [Fact]
    public void TheTopFloorIsThirty()
    {
        EnterFloor(1, 10031, 100);
        // Even when floor 30 is cleared, the stairs up refuse with k5194 and the player stays on
        // 30.
        TS.inLayer = 30;
        TS.lockState = TSLayerDataMgr.Clean;
        PlayerControl.Instance.SetRolePoint(20, 216);
        PlayerControl.Instance.Move(RoleDir.up);
        Assert.Equal("k5194", W<UILabel>(UIConfirmationBox.Instance, "labContent").text);
        Assert.Equal(30, TS.inLayer);
    }

    [Fact]
    public void AChestFloorGivesOneOfItsAwardSets()
    {
        EnterFloor(5, 10031, 100);
        // Counts creatures in both the party and the store, so a creature award shows up wherever
        // it is put.
        int creatures = Data.pokemons.Count + Data.store.Count;

        ClickObject(18);
        EngineLoop.Run(30);

        Assert.True(TS.IsCleaned());
        // Item 3008 gains and new creatures together must add up to 2.
        int gained = Data.GetItemAmount(3008, false) + Data.pokemons.Count + Data.store.Count - creatures;
        Assert.Equal(2, gained);
    }

    [Fact]
    public void ALostBattleOffersARevivalFor20Diamonds()
    {
        PokemonData pd = EnterFloor(1, 10001, 1);
        // A level-1 creature with 1 health loses, and exactly DiamondPay diamonds are held.
        pd.hp = 1;
        Data.ChangeDiamond(TSLayerDataMgr.DiamondPay);

        ClickObject(20);
        Fight();
        Assert.Equal("k5193", W<UILabel>(UIConfirmationBox.Instance, "labContent").text);
        // The floor's object is still there, found under the manager by its position's text.
        Assert.NotNull(TSLayerDataMgr.Instance.transform.Find(new Vector2(20, 214).ToString()));
        // Paying takes all the diamonds, counts one revive (leaving "2"), heals the creature fully
        // and keeps the player on floor 1.
        Click(UIConfirmationBox.Instance, "btnOk");
        EngineLoop.Run(1);

        Assert.Equal(0, Data.GetDiamond());
        Assert.Equal(1, TS.reviveTimes);
        Assert.Equal("2", UITimeSpaceLayer.Instance.lab_revive.text);
        Assert.Equal(pd.GetMaxHealth(), pd.hp);
        Assert.Equal(1, TS.inLayer);
    }

    [Fact]
    public void WithoutDiamondsALostBattleLeavesTheTowerHealed()
    {
        PokemonData pd = EnterFloor(1, 10001, 1);
        pd.hp = 1;
        // One diamond short: the loss sends the player back to the lobby area, heals the creature
        // and takes no diamonds.
        Data.ChangeDiamond(TSLayerDataMgr.DiamondPay - 1);

        ClickObject(20);
        Fight();

        Assert.Equal(0, TS.inLayer);
        Assert.Equal(GameAreaType.MA_T1, TransferManager.Instance.currGameArea);
        Assert.Equal(pd.GetMaxHealth(), pd.hp);
        Assert.Equal(TSLayerDataMgr.DiamondPay - 1, Data.GetDiamond());
    }

    [Fact]
    public void TheStairsDownLeaveTheTowerAndRefillTheRevives()
    {
        PokemonData pd = EnterFloor(1, 10001, 20);
        pd.hp = 1;
        TS.reviveTimes = 2;
        // Stepping down from (20, 208) asks k5192. Leaving resets inLayer and reviveTimes, heals
        // the creature and puts the player on lobby row 100.
        PlayerControl.Instance.SetRolePoint(20, 208);
        PlayerControl.Instance.Move(RoleDir.down);
        Assert.Equal("k5192", W<UILabel>(UIConfirmationBox.Instance, "labContent").text);
        Click(UIConfirmationBox.Instance, "btnOk");
        EngineLoop.Run(10);

        Assert.Equal(0, TS.inLayer);
        Assert.Equal(0, TS.reviveTimes);
        Assert.Equal(pd.GetMaxHealth(), pd.hp);
        Assert.Equal(100, PlayerControl.Instance.tY);
    }
    #endregion
}
