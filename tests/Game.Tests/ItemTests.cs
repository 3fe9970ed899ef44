/*
 * Tests item behaviour end to end by driving the game's own UI and managers: experience machines,
 * CeleStones, the escape item, spring water, battle items, exclusive equipment, the item registry
 * and two list rows. Most tests first call Boot.Start and replace the party with one creature so
 * that the picker's first cell, pkm0, is that creature. Items enter the bag through Give, which
 * the tests then use from the backpack, and a test advances the game with EngineLoop.Run, Frame or
 * Click before asserting. All tests share the state reached through DataManager.I.currData, so
 * each one resets what it relies on rather than assuming an empty bag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests
{
    /// <summary>
    /// Read on every access, so after Boot.Start it points at whatever DataManager.I.currData is at
    /// that moment.
    /// </summary>
    static GameData Data { get { return DataManager.I.currData; } }

    /// <summary>
    /// Boots the game, then clears the party and adds one creature, so pkm0 in any creature picker
    /// always means the returned creature.
    /// </summary>
    static PokemonData StartWithCreature(int lv)
    {
        Boot.Start();
        PokemonData pd = PokemonData.Create(10001, lv);
        Data.pokemons.Clear();
        Data.pokemons.Add(pd);
        return pd;
    }

    /// <summary>
    /// Changes the stored amount through UpdateItemAmount and returns the first bag entry with that
    /// id, or null if there is none. An amount of 0 is used to fetch the existing entry without
    /// changing the count.
    /// </summary>
    static ItemData Give(int id, int amount)
    {
        Data.UpdateItemAmount(id, amount);
        return Data.items.Find(i => i.hashId == id);
    }

    /// <summary>
    /// LoadUI reports the panel through a callback, so the loop is run until the callback has
    /// filled bp, with 30 as the bound passed to RunUntil.
    /// </summary>
    static Panel_Backpack OpenBackpack()
    {
        Panel_Backpack bp = null;
        GameUIControl.Instance.LoadUI(GameUIType.Panel_Backpack, go => bp = go.GetComponent<Panel_Backpack>());
        EngineLoop.RunUntil(() => bp != null, 30);
        return bp;
    }

    /// <summary>Uses one of the item from the backpack and picks the first party creature.</summary>
    static void UseOnFirst(ItemData data)
    {
        // Use with a count of 1 opens the creature picker; the click on pkm0 chooses the party
        // creature set up by StartWithCreature, and three more steps let the result and its labels
        // appear.
        OpenBackpack().Use(data, 1);
        EngineLoop.Click(Panel_Backpack_SelectPanel.Instance.transform.Find("root/grid/pkm0").gameObject);
        EngineLoop.Run(3);
    }

    static bool Shown(string text)
    {
        // Matches the exact text of any UILabel in the scene, so a label is only found while its
        // object exists.
        return Object.FindObjectsOfType<UILabel>().Any(l => l.text == text);
    }

    static int Span(PokemonData pd)
    {
        // The experience between the next level and the current one; adding exactly this amount is
        // what lifts the creature by one level.
        return PokemonData.GetLevelExp(pd.lv + 1) - PokemonData.GetLevelExp(pd.lv);
    }

    // Job 1: a machine from the backpack, through the creature picker.
    [Fact]
    public void AnExpMachineGivesThePickedCreatureALevelsWorthOfExpAndIsSpent()
    {
        // Uses two machines so the count check can show exactly one was spent.
        PokemonData pd = StartWithCreature(5);
        int exp = pd.exp, span = Span(pd);
        UseOnFirst(Give(3105, 2));

        Assert.Equal(exp + span, pd.exp);
        Assert.Equal(6, pd.lv);
        Assert.Equal(1, Data.GetItemAmount(3105, false));
        Assert.True(Shown(pd.GetName() + " item3105"));
    }

    [Fact]
    public void TheOtherMachinesApplyTheirScalesAndNothingHappensWithoutTheMachine()
    {
        // Drives UseMachine directly: the picker is opened with a callback that returns an empty
        // string, and the click selects pkm0 as the target.
        PokemonData pd = StartWithCreature(10);
        Panel_Backpack_SelectPanel picker = OpenBackpack().GetComponentInChildren<Panel_Backpack_SelectPanel>();
        bool used = false;
        picker.ShowSelectPokemonPanel((p, c) => string.Empty);
        EngineLoop.Click(picker.transform.Find("root/grid/pkm0").gameObject);

        // With none of item 3108 in the bag, UseMachine returns an empty string and leaves used
        // false, and no experience is added.
        Assert.Equal(string.Empty, picker.UseMachine(ItemManager.Instance.GetItem(3108), ref used));
        Assert.False(used);

        int exp = pd.exp, span = Span(pd);
        Give(3108, 1);
        picker.UseMachine(ItemManager.Instance.GetItem(3108), ref used);
        Assert.True(used);
        // Half a level's span, rounded: with a span of 101 the creature gains
        // Mathf.RoundToInt(50.5) = 50.
        Assert.Equal(exp + Mathf.RoundToInt(span * 0.5f), pd.exp);

        // The test expects health 200 to end at 255 and attack 10 to end at 20 after item 3107.
        pd.struggling.health = 200;
        pd.struggling.attack = 10;
        Give(3107, 1);
        picker.UseMachine(ItemManager.Instance.GetItem(3107), ref used);
        Assert.Equal(255, pd.struggling.health);
        Assert.Equal(20, pd.struggling.attack);

        int gold = GameDataUtil.GetGold();
        Give(3106, 1);
        picker.UseMachine(ItemManager.Instance.GetItem(3106), ref used);
        // The creature is level 10, so the gold rises by 10 * GoldPerLevel * 2 and the single 3106
        // is removed from the bag.
        Assert.Equal(gold + pd.lv * Panel_Backpack_SelectPanel.GoldPerLevel * 2, GameDataUtil.GetGold());
        Assert.False(Data.HasItem(3106));
    }

    [Fact]
    public void AClosedPickerTakesNoClick()
    {
        PokemonData pd = StartWithCreature(10);
        int gold = GameDataUtil.GetGold();
        // Two items are given; after the first use closes the picker, the second click on pkm0
        // must change nothing, so the gold rises only once and one item remains.
        UseOnFirst(Give(3106, 2));
        EngineLoop.Click(Panel_Backpack_SelectPanel.Instance.transform.Find("root/grid/pkm0").gameObject);

        Assert.Equal(gold + pd.lv * Panel_Backpack_SelectPanel.GoldPerLevel * 2, GameDataUtil.GetGold());
        Assert.Equal(1, Data.GetItemAmount(3106, false));
    }

    // Job 2: the CeleStone, through the ability menu.
    [Fact]
    public void ACeleStoneRaisesThePickedCreaturesCapByOneUpTo30()
    {
        PokemonData pd = StartWithCreature(5);
        // Extra run steps let the ability menu open after the stone is used.
        UseOnFirst(Give(3109, 2));
        EngineLoop.Run(5);
        Assert.Equal(1, pd.individual.celeMaxSize);
        Assert.Equal(1, Data.GetItemAmount(3109, false));
        Assert.True(Shown("k1852"));
        // The ability menu label is expected to show the individual health over 32 once the cap
        // has been raised by one.
        Assert.Equal(pd.individual.health + "/32", UIAbilityMenu.Instance.transform.Find("root/lab2[0]").GetComponent<UILabel>().text);

        // At the cap of 30 the stone must not raise it further; Give with 0 only fetches the
        // existing entry, and the count staying at 1 shows the stone was not spent.
        pd.individual.celeMaxSize = 30;
        UseOnFirst(Give(3109, 0));
        EngineLoop.Run(5);
        Assert.Equal(30, pd.individual.celeMaxSize);
        Assert.Equal(1, Data.GetItemAmount(3109, false));
        Assert.True(Shown("k1854"));
    }

    [Fact]
    public void BackAfterACeleStoneClosesTheAbilityMenuWithoutTheDetailsPanel()
    {
        StartWithCreature(5);
        UseOnFirst(Give(3109, 1));
        EngineLoop.Run(5);
        EngineLoop.Click(UIAbilityMenu.Instance.transform.Find("root/btnBack").gameObject);
        EngineLoop.Run(5);

        Assert.True(UIAbilityMenu.Instance == null);
        Assert.Null(Object.FindObjectOfType<Panel_Details>());
        // Leaving the menu must also clear the isUseCeleStone flag, and no details panel may be
        // opened in its place.
        Assert.False(Data.isUseCeleStone);
    }

    // Job 3: the escape item, used in the cave area WO_F2_A1.
    static void EscapeFromCave(FastTravelPoint saved)
    {
        StartWithCreature(5);
        // The player is moved into the cave area first; the saved point is set only afterwards so
        // that it replaces any return point recorded when the cave was entered.
        TransferManager.Instance.Transfer(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_F2_A1, x = 42, y = 21 }, false, null);
        Data.quickRetuenPos = saved;
        // Two items, so the count shows whether exactly one was spent.
        OpenBackpack().Use(Give(3110, 2), 1);
        EngineLoop.Run(10);
    }

    [Fact]
    public void AnEscapeItemInACaveIsSpentClosesTheBackpackAndReturnsToTheSavedPoint()
    {
        EscapeFromCave(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1, x = 102, y = 62 });

        Assert.Equal(1, Data.GetItemAmount(3110, false));
        Assert.Null(Panel_Backpack.Instance);
        Assert.Equal(GameAreaType.WO_T1, TransferManager.Instance.currGameArea);
        Assert.Equal(102, PlayerControl.Instance.tX);
    }

    [Fact]
    public void AnEscapeItemWithNoSavedPointGoesToTheBornPointAndOutsideACaveOnlyAsks()
    {
        // With no saved point the player lands at the born point, WO_T1_H4_L2 at x 164.
        EscapeFromCave(null);
        Assert.Equal(GameAreaType.WO_T1_H4_L2, TransferManager.Instance.currGameArea);
        Assert.Equal(164, PlayerControl.Instance.tX);

        // Now outside the cave, a further use only opens a confirmation box: the backpack stays
        // open and the count stays at 1.
        OpenBackpack().Use(Give(3110, 0), 1);
        EngineLoop.Run(3);
        Assert.Equal(1, Data.GetItemAmount(3110, false));
        Assert.NotNull(Panel_Backpack.Instance);
        Assert.True(UISingleton<UIConfirmationBox>.Instance.showing);
        Assert.True(Shown("k111019"));
    }

    [Fact]
    public void AnEscapeItemReturnsToThePointLeftWhenTheCaveWasEntered()
    {
        StartWithCreature(5);
        StandOn(104);
        // Entering the cave from x 104 records that point; the second move inside the cave must
        // not overwrite it, so the escape returns to (104, 62).
        TransferManager.Instance.Transfer(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_F2_A1, x = 42, y = 21 }, false, null);
        TransferManager.Instance.Transfer(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_F2_A1, x = 43, y = 21 }, false, null);
        OpenBackpack().Use(Give(3110, 1), 1);
        EngineLoop.Run(10);

        Assert.Equal(GameAreaType.WO_T1, TransferManager.Instance.currGameArea);
        Assert.Equal((104, 62), (PlayerControl.Instance.tX, PlayerControl.Instance.tY));
    }

    // Job 4: spring water on the farm plot the player stands on (plots at x 102 and, locked, 103).
    static ItemData UseWaterAt(int x, int amount)
    {
        StartWithCreature(5);
        StandOn(x);
        ItemData water = Give(3111, amount);
        OpenBackpack();
        UseAgain(water);
        return water;
    }

    static void StandOn(int x)
    {
        // Every plot test stands in WO_T1 on row 62, and only x changes between plots.
        TransferManager.Instance.Transfer(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1, x = x, y = 62 }, false, null);
        EngineLoop.Run(3);
    }

    static void UseAgain(ItemData data)
    {
        Panel_Backpack.Instance.Use(data, 1);
        EngineLoop.Run(3);
    }

    [Fact]
    public void SpringWaterWetsThePlotUnderThePlayerUntil4000()
    {
        ItemData water = UseWaterAt(102, 3);
        FruitLandData land;
        Assert.True(FruitLandMgr.FindFruitLandData(out land));
        // One use leaves the plot at 3500 and the second at 4500, a rise of 1000 per use. The
        // third use adds nothing because the plot is already above 4000; the count stays at 1 and
        // label k251 is shown instead.
        Assert.Equal(3500, land.humidity);
        Assert.Equal(2, Data.GetItemAmount(3111, false));

        UseAgain(water);
        Assert.Equal(4500, land.humidity);
        UseAgain(water);
        Assert.Equal(4500, land.humidity);
        Assert.Equal(1, Data.GetItemAmount(3111, false));
        Assert.True(Shown("k251"));
    }

    [Fact]
    public void SpringWaterOnALockedPlotOnlyTellsAndWithNoPlotClosesTheBackpackForDialog6006()
    {
        ItemData water = UseWaterAt(103, 1);
        // A locked plot only shows label k230 and keeps the water.
        Assert.True(Shown("k230"));
        Assert.Equal(1, Data.GetItemAmount(3111, false));

        // Off any plot the backpack closes so the dialog can open, and the water is still not
        // spent.
        StandOn(104);
        UseAgain(water);
        Assert.Null(Panel_Backpack.Instance);
        Assert.True(UIDialogMenu.Instance.opening);
        Assert.Equal(1, Data.GetItemAmount(3111, false));
    }

    // Job 5: items in battle.
    [Fact]
    public void BattleItemsRestoreHpAndPpAndCureStatesAndSaySo()
    {
        PokemonData pd = StartWithCreature(10);
        BattlePkm bp = BattlePkm.GeneratePokemons(new List<PokemonData> { pd }, true)[0];
        bp.Init(0);
        // The creature is damaged, has skill 0 emptied and is poisoned, so each item's effect can
        // be checked on its own.
        bp.ChangeHealth(-10);
        bp.skills[0].times = 0;
        bp.ChangeAbnormal(AbnormalState.Poisoning);
        ItemManager items = ItemManager.Instance;

        Assert.True(items.ApplyUsingInBattle(3008, bp));
        Assert.Equal(bp.maxHealth, bp.health);
        Assert.True(items.ApplyUsingInBattle(3010, bp));
        // The restored count is 5, or the skill's maximum if that is lower.
        Assert.Equal(System.Math.Min(5, bp.skills[0].MaxTimes()), bp.skills[0].times);
        Assert.True(items.ApplyUsingInBattle(3014, bp));
        // Item 3014 is accepted but leaves poisoning in place, while 3018 cures it; an unknown id
        // returns false.
        Assert.Equal(AbnormalState.Poisoning, bp.abnormal);
        Assert.True(items.ApplyUsingInBattle(3018, bp));
        Assert.Equal(AbnormalState.None, bp.abnormal);
        Assert.False(items.ApplyUsingInBattle(9999, bp));

        // The LAN battle creature is checked separately: item 3609 takes health from 1 to 51 out
        // of 100.
        LBattlePkm lp = new LBattlePkm { data = pd, health = 1, maxHealth = 100 };
        Assert.True(items.ApplyUsingInBattle(3609, lp));
        Assert.Equal(51, lp.health);
        Assert.False(items.ApplyUsingInBattle(9999, lp));
    }

    // Exclusive equipment from the backpack.
    [Fact]
    public void ExclusiveEquipmentFromTheBackpackGoesOnThePickedCreatureAndTheOldOneBack()
    {
        PokemonData pd = StartWithCreature(5);
        // worn is put on the creature; e goes into the equipment bag and is then used on the
        // creature from the backpack.
        ItemData worn = Equip(1, 0), e = Equip(2, 1);
        pd.EquipItem_equip(worn);
        Data.equipItems.Add(e);
        UseOnFirst(e);

        Assert.Same(e, pd.GetEquipItemData_equip());
        // After the swap the bag holds only the item that was taken off.
        Assert.Equal(new List<ItemData> { worn }, Data.equipItems);
    }

    // Held items: the list opens with a creature holding a bag item and a later one holding a
    // copy that is not the bag's own entry (as after loading a save).
    [Fact]
    public void TheHeldItemListOpensWhileTwoCreaturesHoldItems()
    {
        StartWithCreature(5);
        // Two equal bag entries: the first stays free and the second is held by creature a, while
        // creature b holds a separate copy that is not in the bag.
        ItemData free = new ItemData { hashId = 4101, amount = 1 }, held = new ItemData { hashId = 4101, amount = 1 };
        Data.items.AddRange(new[] { free, held });
        PokemonData a = PokemonData.Create(10004, 5), b = PokemonData.Create(10007, 5);
        a.EquipItem(held);
        b.EquipItem(new ItemData { hashId = 4101, amount = 1 });
        // A creature without an item sits between a and b in the store, so b comes later in the
        // list.
        Data.store.AddRange(new[] { a, PokemonData.Create(10004, 3), b });
        GameObject details = null;
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_Details, go => details = go);
        EngineLoop.RunUntil(() => details != null, 30);
        // One frame is run after the panel reports itself, before its equip button is clicked.
        EngineLoop.Frame();
        Transform equip = details.transform.Find("equip");
        EngineLoop.Click(equip.Find("equipbtn[0]").gameObject);
        EngineLoop.Run(3);
        // Only the free entry is listed; neither held item adds a row.
        Assert.Equal(1, equip.Find("equip_table").childCount);
    }

    // Job 6: exclusive equipment stats.
    static ItemData Equip(int lv, params int[] index)
    {
        // Builds equipment with item id 4101 with all six stats at zero and indexList holding the
        // chosen stat slots, so ChangeEquipAbility's additions can be read straight from
        // abilityList.
        return new ItemData { hashId = 4101, lv = lv, abilityList = new List<int> { 0, 0, 0, 0, 0, 0 }, indexList = index.ToList() };
    }

    [Fact]
    public void EquipmentLevelBandsAddToTheChosenStats()
    {
        // The test expects each chosen slot to get 4 at level 3, 5 at level 7, and 6 and 5 at
        // level 11. At level 0 the single slot gets 6 to 10, and the sum check shows no other slot
        // changed.
        ItemData e = Equip(3, 1, 4);
        e.ChangeEquipAbility();
        Assert.Equal(new List<int> { 0, 4, 0, 0, 4, 0 }, e.abilityList);
        e = Equip(7, 2);
        e.ChangeEquipAbility();
        Assert.Equal(5, e.abilityList[2]);
        e = Equip(11, 0, 5);
        e.ChangeEquipAbility();
        Assert.Equal(new List<int> { 6, 0, 0, 0, 0, 5 }, e.abilityList);
        e = Equip(0, 3);
        e.ChangeEquipAbility();
        Assert.InRange(e.abilityList[3], 6, 10);
        Assert.Equal(e.abilityList[3], e.abilityList.Sum());
    }

    [Fact]
    public void StrengtheningStopsAtLevel12()
    {
        Boot.Start();
        ItemData gear = Equip(11, 0), material = Equip(5, 0);
        gear.grade = material.grade = 1;
        gear.exp = 134000;
        material.exp = 1;
        Data.equipItems.AddRange(new[] { gear, material });
        // Sets the balance to exactly 100000 by adding the difference from the current gold.
        Data.ChangeGold(100000 - Data.GetGold());
        Panel_ExclusiveEquipment panel = null;
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ExclusiveEquipment, go => (panel = go.GetComponent<Panel_ExclusiveEquipment>()).UpdateInfomation(gear));
        EngineLoop.RunUntil(() => panel != null, 30);
        // The buttons are clicked in this order, with one frame before each click so the panel can
        // update after the previous step.
        foreach (string button in new[] { "btn_qianghua", "equipItemList[0]", "chooseBtn_choose", "qianghuaBtn2" })
        {
            EngineLoop.Frame();
            EngineLoop.Click(panel.transform.Find(button).gameObject);
        }
        // 24000 exp from the level 5 material passes 135000 (level 12) and 156000.
        Assert.Equal(158000, gear.exp);
        Assert.Equal(12, gear.lv);
    }

    [Fact]
    public void EvenLevelsAddThreeToAnotherSlotThanTheSingleChosenOne()
    {
        // Twenty seeds fix Random to different draws; every one must leave slot 2 at 4 and a total
        // of 7, so the extra 3 always lands in one of the other slots.
        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            ItemData e = Equip(2, 2);
            e.ChangeEquipAbility();
            Assert.Equal(4, e.abilityList[2]);
            Assert.Equal(7, e.abilityList.Sum());
        }
    }

    [Fact]
    public void TheForgeRollGivesTwoStatsOnlyOnTheDrawnAttempt()
    {
        Boot.Start();
        // Equipment starts with no chosen stats, so each RandomNum call fills indexList anew.
        ItemData e = Equip(0);
        int twos = 0;
        for (int i = 1; i <= 4; i++)
        {
            if (e.RandomNum())
            {
                twos++;
                // Of four attempts exactly one gives two stats, and it is the attempt recorded in
                // Data.randomTimes; its two slots come in ascending order.
                Assert.Equal(i, Data.randomTimes);
                Assert.Equal(2, e.indexList.Count);
                Assert.True(e.indexList[0] < e.indexList[1]);
            }
            else
            {
                Assert.Single(e.indexList);
            }
        }
        Assert.Equal(1, twos);
        // dazaoTimes holds the numbers of all four attempts in order.
        Assert.Equal(new List<int> { 1, 2, 3, 4 }, Data.dazaoTimes);
    }

    // Job 7: lookups.
    [Fact]
    public void TheRegistryFindsItemsByIdKindAndTypeAndTheirIcons()
    {
        Boot.Start();
        ItemManager items = ItemManager.Instance;
        Assert.IsType<ExpMachine>(items.GetItem(3105));
        Assert.Equal(2f, ((ExpMachine)items.GetItem(3105)).expScale);
        Assert.Equal(new[] { 3010, 3011, 3012 }, items.GetItems<PPMedicine>().Select(i => i.hashId));
        // Checks lookups by class, by item type and by a list of ids; the unknown id 9999 is
        // skipped, so three ids give two items.
        Assert.Equal(4, items.GetItems(ItemType.Machine).Count);
        Assert.Equal(new List<string> { "icon_item_3001", "icon_item_3002" }, items.GetItemIconAssetNames(ItemType.Ball));
        Assert.Equal(2, items.GetItems(new List<int> { 3001, 9999, 3105 }).Count);
        Assert.Equal("item3104", Resources.Load<ItemDataMgr>("ItemDataMgr").GetData(3104).name);
        Assert.Null(Resources.Load<ItemDataMgr>("ItemDataMgr").GetData(9999));

        ItemCompositionDataMgr recipes = ItemCompositionDataMgr.Instance;
        // InitList is called before the recipe lists are read.
        recipes.InitList();
        Assert.Equal(3105, recipes.GetItemComData()[0].hashId);
        Assert.Equal(new[] { 5 }, recipes.GetMaterialsAmount());
        Assert.Equal(3104, recipes.GetInData(3105).ItemID1);
        Assert.Equal(new[] { 10001, 10004 }, LotteryV2DataMgr.Instance.GetDataBase_Diamond().Where(d => d.itemKu == 5).Select(d => d.itemId));

        List<ItemData> bag = new List<ItemData> { new ItemData { hashId = 3105 }, new ItemData { hashId = 3001 } };
        // SortItemData puts 3001 ahead of 3105.
        bag.Sort(new SortItemData());
        Assert.Equal(3001, bag[0].hashId);
    }

    // Job 8: box cell and item row.
    [Fact]
    public void ClickingABoxCellSelectsItsCreature()
    {
        StartWithCreature(5);
        Data.store.Add(PokemonData.Create(10004, 3));
        Data.store.Add(PokemonData.Create(10007, 3));
        // The store menu object is activated before UpdatePanel fills its grid with the store
        // creatures.
        GameObject box = (GameObject)Serialization.Placeholder("UIStoreMenu");
        box.SetActive(true);
        UISingleton<UIStoreMenu>.Instance.UpdatePanel();

        // Grid child 1 is expected to map to store[1].
        EngineLoop.Click(box.transform.Find("grid").GetChild(1).gameObject);

        Assert.Same(Data.store[1], UIStoreMenu.selected);
    }

    [Fact]
    public void AnItemRowsUseButtonUsesItsItemInTheLanBattle()
    {
        PokemonData pd = StartWithCreature(5);
        GameObject lan = (GameObject)Serialization.Placeholder("UILanSystem");
        lan.SetActive(true);
        LBattlePkm lp = new LBattlePkm { data = pd, health = 1, maxHealth = 100 };
        UISingleton<UILanSystem>.Instance.current = lp;
        GameObject row = (GameObject)Serialization.Placeholder("UIItemNode");
        row.SetActive(true);
        // Shows item 3008 in the row and gives one into the bag, so the row's use button has
        // exactly one to spend.
        row.GetComponent<UIItemNode>().UpdatePanel(3008, null, "item3008", 1, string.Empty);
        Give(3008, 1);

        EngineLoop.Click(row.transform.Find("btnUse").gameObject);
        // Clicking twice with one item: health rises from 1 to 21 once only, and the bag ends with
        // no 3008.
        EngineLoop.Click(row.transform.Find("btnUse").gameObject);

        Assert.Equal(21, lp.health);
        Assert.False(Data.HasItem(3008));
    }
}
