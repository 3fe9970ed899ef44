/*
 * Drives the game's UI through its singletons, one scenario per fact: panels and the control lock,
 * dialogs, NPC menus, the party select menu, held and exclusive gear, rewards, skills, level-ups,
 * settings and the wind temple. Every fact calls Boot.Start first and then reads and changes the
 * live game data through Data. The helpers wrap EngineLoop. Load asks GameUIControl for a panel
 * and pumps frames until its callback fires. Scene activates a named object. Part finds a child by
 * its path. Click clicks that child and runs one frame, so its handlers have acted before the next
 * assertion.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UITests
{
    /// <summary>
    /// Reads currData on every access rather than caching it, so it always reflects the data of the
    /// latest Boot.Start.
    /// </summary>
    static GameData Data { get { return DataManager.I.currData; } }

    /// <summary>
    /// The panel stays null until LoadUINP's callback runs. RunUntil pumps at most 30 frames and
    /// its result is ignored, so a load that never completes returns null to the caller.
    /// </summary>
    static GameObject Load(GameUIType type)
    {
        GameObject panel = null;
        GameUIControl.Instance.LoadUINP(type, go => panel = go);
        EngineLoop.RunUntil(() => panel != null, 30);
        return panel;
    }

    /// <summary>
    /// The object is activated so that it is live in the scene before its components are used.
    /// </summary>
    static GameObject Scene(string name)
    {
        GameObject go = (GameObject)Serialization.Placeholder(name);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// The field is a Transform.Find path, so a name such as "pkms[0]" refers to a child literally
    /// called that. A missing child makes Find return null, and the GetComponent call then throws
    /// NullReferenceException.
    /// </summary>
    static T Part<T>(Component owner, string field) where T : Component
    {
        return owner.transform.Find(field).GetComponent<T>();
    }

    static void Click(Component owner, string field)
    {
        // The extra frame lets effects that land a frame after the click show up before the caller
        // asserts.
        EngineLoop.Click(owner.transform.Find(field).gameObject);
        EngineLoop.Frame();
    }

    // Job 1: panels, the control lock, the loading screen.
    [Fact]
    public void PanelsLoadUnderTheRootOnceAndTheLockHidesTheMainUI()
    {
        Boot.Start();
        GameUIControl ui = GameUIControl.Instance;

        GameObject setting = Load(GameUIType.Panel_SystemSetting);
        Assert.Equal("Panel_SystemSetting", setting.name);
        // Loaded panels are parented under ui.panels.
        Assert.Same(ui.panels, setting.transform.parent);
        GameObject again = null;
        // The second request for a loaded type hands back the same instance synchronously, with no
        // frames run in between.
        ui.LoadUI(GameUIType.Panel_SystemSetting, go => again = go);
        Assert.Same(setting, again);
        ui.DeletePanel(GameUIType.Panel_SystemSetting);
        // Unity destroys objects at the end of a frame, so the panel is gone from the root only
        // after this frame.
        EngineLoop.Frame();
        Assert.Null(ui.panels.Find("Panel_SystemSetting"));

        ui.NotAllowControl();
        Assert.False(Panel_Main.Instance.gameObject.activeSelf);
        Assert.False(Panel_Control.Instance.gameObject.activeSelf);
        Assert.True(PlayerControl.Instance.bAutomation);
        ui.AllowControl();
        Assert.True(Panel_Main.Instance.gameObject.activeSelf);
        Assert.False(PlayerControl.Instance.bAutomation);

        bool played = false;
        // The callback stores IsAllowControl at the moment it runs. RunUntil therefore succeeds
        // only if control has been handed back by the time the animation calls back, while three
        // frames in it is still locked.
        ui.PlayMutAnim(MutAnimType.fx_transfer, () => played = ui.IsAllowControl());
        EngineLoop.Run(3);
        Assert.False(ui.IsAllowControl());
        Assert.True(EngineLoop.RunUntil(() => played, 60));

        ui.ShowTips(true, "k1");
        Assert.Equal("k1", Part<UILabel>(ui, "labTips").text);

        ui.ShowLoading(true);
        // The bar moves toward 0.5 over frames. After 60 frames it must sit at 0.5 to three
        // decimals, with playback finished.
        ui.PlayLoading(0.5f);
        EngineLoop.Run(60);
        Assert.Equal(0.5f, ui.ldPanel.loadingCount.value, 3);
        Assert.False(ui.IsLdPlaying);
        Assert.Equal("k3000", Part<UILabel>(ui.ldPanel.playElvesImg, "showText").text.Substring(0, 5));
        ui.PlayLoading(0.9f);
        EngineLoop.Frame();
        // After one frame toward 0.9, a lower target of 0.2 leaves no playback running.
        ui.PlayLoading(0.2f);
        Assert.False(ui.IsLdPlaying);
        ui.ShowLoading(false);
        Assert.False(ui.ldPanel.gameObject.activeSelf);
    }

    // Job 2: a dialog types out, a click completes a line, the next advances, the last closes.
    [Fact]
    public void ADialogTypesOutAdvancesOnClicksAndCallsBackOnClose()
    {
        Boot.Start();
        UIDialogMenu menu = MonoSingleton<UIDialogMenu>.Instance;
        bool closed = false;
        menu.Open(20391, () => closed = true);
        // After three frames the line is only partly typed. It starts with the colour tag and "d2"
        // but is not yet the full text.
        EngineLoop.Run(3);
        UILabel left = Part<UILabel>(menu, "labLeftDialog");
        Assert.True(menu.opening);
        Assert.StartsWith("[3f2a2a]d2", left.text);
        Assert.NotEqual("[3f2a2a]d20391_1[-]", left.text);

        // While a line is still typing, the first click completes it instead of advancing.
        Click(menu, "btnNext");
        Assert.Equal("[3f2a2a]d20391_1[-]", left.text);
        Assert.Equal("k10015:", Part<UILabel>(menu, "labLeftName").text);
        // The first of these two clicks starts the second line, on the right side, and the second
        // click completes its typing.
        Click(menu, "btnNext");
        Click(menu, "btnNext");
        Assert.Equal("[3f2a2a]d20391_2[-]", Part<UILabel>(menu, "labRightDialog").text);
        Assert.False(closed);
        // A click on the last, fully typed line closes the menu and runs the close callback.
        Click(menu, "btnNext");

        Assert.True(closed);
        Assert.False(menu.opening);
    }

    /// <summary>
    /// Builds a bare NPC in the current area. The key is used as both the object name and nameKey,
    /// and the load data registered by each test uses the same key.
    /// </summary>
    static NPCBase Npc(string key, RoleFunType fun, NPCExtendData ext)
    {
        NPCBase npc = new GameObject(key).AddComponent<NPCBase>();
        npc.nameKey = key;
        npc.fixedData = new NPCCData { nameKey = key, roleFunType = fun, gameArea = Data.areaType, extendData = ext };
        return npc;
    }

    [Fact]
    public void TaskBattleAndGiftNPCsListMissionsSendTheirParameterAndGiveOnce()
    {
        Boot.Start();
        UIDialogMenu menu = MonoSingleton<UIDialogMenu>.Instance;
        Mission m2038 = MissionManager.Instance.GetMission(2038);
        m2038.SetState(MissionKind.Pickup);
        MissionManager.Instance.GetMission(2040).SetState(MissionKind.Pickup);
        // Missions 2038 and 2040 are both in Pickup and function 6 is listed, so the left tab
        // shows three entries: two missions, then "func6".
        NPCBase task = Npc("kT", RoleFunType.Task, new NPCExtendData { _default = 20381, _missions = { 2038, 2040 }, _functions = { 6 } });
        Data.SetTaskNPCLoadData(new NPCLoadData { key = "kT" });
        bool? talked = null;
        menu.Open(task, r => talked = r);
        EngineLoop.Run(3);
        Transform tab = menu.transform.Find("tabLeft");
        Assert.Equal(3, tab.childCount);
        Assert.Equal("func6", Part<UILabel>(tab.GetChild(2), "labName").text);
        EngineLoop.Click(tab.GetChild(0).Find("labTitle").gameObject);
        // Five clicks run the dialog for mission 2038 to its end. This accepts the mission and
        // reports true to the callback.
        for (int i = 0; i < 5; i++) Click(menu, "btnNext");
        Assert.True(talked);
        Assert.Equal(MissionKind.Accept, m2038.state);

        Mission m2050 = MissionManager.Instance.GetMission(2050);
        m2050.SetState(MissionKind.Accept);
        int step = m2050.step;
        NPCBase fighter = Npc("kB", RoleFunType.Task, new NPCExtendData());
        // With BattleAndSendMissionParam set, Open reports false at once without running any
        // frames and moves mission 2050 on by exactly one step.
        Data.SetTaskNPCLoadData(new NPCLoadData { key = "kB", missionId = 2050, battleState = NPCBattleState.BattleAndSendMissionParam });
        menu.Open(fighter, r => talked = r);
        Assert.False(talked);
        Assert.Equal(step + 1, m2050.step);

        NPCBase giver = Npc("kG", RoleFunType.Normal, new NPCExtendData { _default = 20381, _beforePresented = 20391, _presenteds = new List<HdData> { new HdData { hdID = 3001, hdDat = 2 } }, _afterTaskDats = new List<HdData>() });
        Data.SetNPCLoadData(new NPCLoadData { key = "kG", areaType = Data.areaType });
        int had = Data.GetItemAmount(3001, false);
        // The giver is visited twice, and each visit runs its dialog to the end. The bag must gain
        // 2 of item 3001 in total, not 4, so the gift is handed out only on the first visit.
        for (int n = 0; n < 2; n++)
        {
            talked = null;
            menu.Open(giver, r => talked = r);
            EngineLoop.Run(3);
            for (int i = 0; i < 4; i++) Click(menu, "btnNext");
            Assert.True(talked);
        }
        Assert.Equal(had + 2, Data.GetItemAmount(3001, false));
    }

    // Job 3: a party slot swapped with the creature picked in the box.
    [Fact]
    public void TheSelectMenuShowsTheSixSlotsAndSwapsTheChosenOneWithTheBox()
    {
        Boot.Start();
        Data.pokemons.Clear();
        Data.pokemons.Add(PokemonData.Create(10001, 5));
        Data.store.Add(PokemonData.Create(10004, 7));
        // UIStoreMenu is activated before the select menu, whose accept step swaps with
        // UIStoreMenu.selected.
        Scene("UIStoreMenu");
        UISelectMenu menu = Scene("UISelectMenu").GetComponent<UISelectMenu>();
        menu.OpenAndUpdatePanel();
        EngineLoop.Run(3);
        UISelectPkm first = Part<UISelectPkm>(menu, "pkms[0]");
        Assert.Equal("5", Part<UILabel>(first, "labLv").text);
        // The hp label is "current/max". An unused slot such as pkms[1] shows "-" as its name.
        Assert.Equal(Data.pokemons[0].hp + "/" + Data.pokemons[0].GetMaxHealth(), Part<UILabel>(first, "labHp").text);
        Assert.Equal("-", Part<UILabel>(menu.transform.Find("pkms[1]"), "labName").text);

        UIStoreMenu.selected = Data.store[0];
        // Clicking slot 0 and then Accept swaps that party creature with the stored one: 10004
        // joins the party, 10001 goes to the store and the menu root is hidden.
        EngineLoop.Click(first.gameObject);
        Click(menu, "btnAccept");

        Assert.Equal(10004, Data.pokemons[0].hashId);
        Assert.Equal(10001, Data.store[0].hashId);
        Assert.False(menu.root.activeSelf);
    }

    [Fact]
    public void ASelectSlotShowsTheKindsNameAndBattleAttribute()
    {
        Boot.Start();
        Data.pokemons.Clear();
        Data.pokemons.Add(PokemonData.Create(10004, 5));
        UISelectMenu menu = Scene("UISelectMenu").GetComponent<UISelectMenu>();
        menu.OpenAndUpdatePanel();
        EngineLoop.Run(3);
        UISelectPkm first = Part<UISelectPkm>(menu, "pkms[0]");
        Assert.Equal("pkm10004", Part<UILabel>(first, "labName").text);
        // The slot's sprite name is "attribute_" followed by the battleAttribute from the database
        // entry for the kind.
        Assert.Equal("attribute_" + PokemonMgr.Instance.GetPokemonDataInDB(10004).battleAttribute, Part<UISprite>(first, "spAttribute").spriteName);
    }

    [Fact]
    public void WithNoHeldItemsTheEquipButtonOffersTheMallsBoutique()
    {
        Boot.Start();
        // The party is not cleared here. The bag is expected to hold no held items, so the equip
        // button asks for confirmation, and OK opens the mall on its Boutique group.
        Data.pokemons.Add(PokemonData.Create(10001, 5));
        Panel_Equip equip = Load(GameUIType.Panel_Details).transform.Find("equip").GetComponent<Panel_Equip>();
        EngineLoop.Frame();
        Click(equip, "equipbtn[0]");
        Click(UIConfirmationBox.Instance, "btnOk");
        EngineLoop.RunUntil(() => Panel_Mall.Instance != null, 30);
        Assert.Equal(Mall.GroupType.Boutique, Panel_Mall.Instance.group);
    }

    // Job 4: the held item of the details page's creature.
    [Fact]
    public void AHeldItemIsEquippedFromTheBagListLessHeldOnesAndUnequipped()
    {
        Boot.Start();
        Data.pokemons.Clear();
        PokemonData pd = PokemonData.Create(10001, 5);
        Data.pokemons.Add(pd);
        ItemData free = new ItemData { hashId = 4101, amount = 1 };
        // There are two distinct instances with the same hashId. The held one is equipped on a
        // creature in the store, so the bag list must leave it out even though it is not in the
        // party.
        ItemData held = new ItemData { hashId = 4101, amount = 1 };
        Data.items.Add(free);
        Data.items.Add(held);
        PokemonData stored = PokemonData.Create(10004, 5);
        stored.EquipItem(held);
        Data.store.Add(stored);
        Panel_Equip equip = Load(GameUIType.Panel_Details).transform.Find("equip").GetComponent<Panel_Equip>();
        EngineLoop.Frame();

        Click(equip, "equipbtn[0]");
        EngineLoop.Run(3);
        Transform table = equip.transform.Find("equip_table");
        Assert.Equal(1, table.childCount);
        EngineLoop.Click(table.GetChild(0).Find("equip").gameObject);
        // Choosing the only row equips that exact instance, free, on the details page's creature.
        Assert.Same(free, pd.equipItem);

        Click(equip, "equipback_btn");
        Click(equip, "equipbtn[0]");
        // Now that an item is held, the same button opens nowequippanel instead of the bag list.
        // Unloading clears only pd, and the stored creature keeps its own item.
        Assert.True(equip.transform.Find("nowequippanel").gameObject.activeSelf);
        Click(equip, "nowequip_unload");
        Assert.False(pd.HasEquipItem());
        Assert.Same(held, stored.equipItem);
    }

    // Job 6: reward rows and tips, and the lottery's creature list.
    [Fact]
    public void RewardsAndTipsPopUpAndTheLotteryListPutsUnownedCreaturesFirst()
    {
        Boot.Start();
        MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(2, "icon_item_3001", "item3001");
        MonoSingleton<GetAwardsManager>.Instance.SetMallTips("k4006");
        EngineLoop.Run(5);
        Panel_GetAwards awards = Panel_GetAwards.Instance;
        AwardsItem row = awards.root.GetComponentInChildren<AwardsItem>();
        // A count of 2 shows as "x2", and the row starts playing at once.
        Assert.Equal("x2", Part<UILabel>(row, "labCount").text);
        Assert.True(row.isPlay);
        UITips_panel tip = awards.root.GetComponentInChildren<UITips_panel>();
        Assert.Equal("k4006", Part<UILabel>(tip, "labContent").text);
        // After 60 more frames the mall tip has removed itself.
        EngineLoop.Run(60);
        Assert.Null(awards.root.GetComponentInChildren<UITips_panel>());

        Data.pokemons.Clear();
        // The party is empty and 10004 sits only in the store. The list has two rows: 10001 first
        // with lab_tips shown, and a second row without it, which fits a creature in the store
        // counting as owned.
        Data.store.Add(PokemonData.Create(10004, 5));
        Panel_GetPokemon lottery = Load(GameUIType.Panel_GetPokemon).GetComponent<Panel_GetPokemon>();
        lottery.InitPkm();
        Transform tb = lottery.transform.Find("tb");
        Assert.Equal(2, tb.childCount);
        Assert.Equal("icon_pkm_10001", tb.GetChild(0).GetComponent<UISprite>().spriteName);
        Assert.True(tb.GetChild(0).Find("lab_tips").gameObject.activeSelf);
        Assert.False(tb.GetChild(1).Find("lab_tips").gameObject.activeSelf);
    }

    [Fact]
    public void RewardsThatComeDuringABattleShowOneByOneAfterIt()
    {
        Boot.Start();
        Data.pokemons.Add(PokemonData.Create(10001, 12));
        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateAIPlayer(new List<int> { 1 }, false, false));
        BattleMgr.Instance.StartBattle(BattleMode.FieldMonster, FightSceneType.Default, null);
        // Both rewards are queued while the battle is running. After 40 frames the battle must
        // still be on.
        for (int i = 0; i < 2; i++) MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, "icon_item_3001", "item3001");
        EngineLoop.Run(40);
        Assert.True(BattleMgr.Instance.battling);
        // Runaway is clicked only once the phase has left ApplyAction, waiting up to 600 frames
        // for that.
        EngineLoop.RunUntil(() => BattleMgr.Instance.phase != BattlePhase.ApplyAction, 600);
        EngineLoop.Click(Panel_Fighting.Instance.GetSelectBtn(FSelectType.Runaway));
        EngineLoop.Run(40);
        Assert.False(BattleMgr.Instance.battling);
        // Inactive rows are included by the true argument. Exactly one row may be playing once the
        // battle ends, so the queued rewards show one at a time.
        Assert.Single(Panel_GetAwards.Instance.root.GetComponentsInChildren<AwardsItem>(true), a => a.isPlay);
    }

    // Job 6: a new skill in the place of an old one, a level-up that evolves.
    [Fact]
    public void ANewSkillReplacesTheChosenOneAndALevelUpPlaysTheEvolution()
    {
        Boot.Start();
        PokemonData pd = PokemonData.Create(10001, 20, new List<int> { 1001, 1002, 1003, 1004 });
        bool done = false;
        Panel_GetNewSkill skill = Load(GameUIType.Panel_GetNewSkill).GetComponent<Panel_GetNewSkill>();
        EngineLoop.Frame();
        skill.Show(new List<GetNewSkillUIInfo> { new GetNewSkillUIInfo { target = pd, skillLearned = { new SkillData { hashId = 1005 } } } }, () => done = true);
        Assert.True(skill.btn_Confirm.activeSelf);
        // Confirming without picking a slot replaces the first skill: 1001 becomes 1005, and 1002
        // to 1004 stay in place.
        EngineLoop.Click(skill.btn_Confirm);
        Assert.True(done);
        Assert.Equal(new[] { 1005, 1002, 1003, 1004 }, pd.skillEquiped.ConvertAll(s => s.hashId));

        done = false;
        PokemonData evolved = pd.Clone();
        // The clone differs in hashId and level, which is what makes this level-up an evolution.
        evolved.hashId = 10004;
        evolved.lv = 21;
        Panel_LevelUp up = Load(GameUIType.Panel_LevelUp).GetComponent<Panel_LevelUp>();
        up.ShowPanel(pd, evolved, 20, 300, () => done = true);
        EngineLoop.Frame();
        Assert.Equal("21", Part<UILabel>(up, "lab_newLevel").text);
        // Confirm does not finish the panel here. The evolution plays for up to 100 frames, ending
        // on the k6073 label, and only the click on mask calls back.
        Click(up, "btn_Confirm");
        Assert.False(done);
        EngineLoop.Run(100);
        Assert.Equal("k6073", Part<UILabel>(up, "levelUpLab").text);
        Click(up, "mask");
        Assert.True(done);
    }

    // Job 7: settings reach the audio and the controls at once and are kept in PlayerPrefs.
    [Fact]
    public void SettingsTakeEffectAtOnceAndAreSavedOnReturn()
    {
        Boot.Start();
        AudioManager audio = ResourceMgr<AudioClip, AudioManager>.Instance;
        Panel_SystemSetting setting = Load(GameUIType.Panel_SystemSetting).GetComponent<Panel_SystemSetting>();
        EngineLoop.Frame();
        // 0.5 is the sound volume a fresh boot shows.
        Assert.Equal(0.5f, Part<UISlider>(setting, "slider_Sound").value);
        Click(setting, "btn_Music");
        Click(setting, "btn_Operate");
        // The slider writes straight to AudioManager, and the music toggle and the joystick from
        // btn_Operate take effect before Return is pressed.
        Part<UISlider>(setting, "slider_Sound").value = 0.3f;
        Assert.False(audio.musicOn);
        Assert.Equal(0.3f, audio.soundVolume);
        Assert.True(Panel_Control.Instance.transform.Find("joystick").gameObject.activeSelf);
        Click(setting, "btn_Return");

        // Return writes the switches to PlayerPrefs as 0. Reopening reads 0.3 back and leaves
        // sp_Confirm_M hidden.
        Assert.Equal(0, PlayerPrefs.GetInt("BackGround_Music_Switch"));
        Assert.Equal(0, PlayerPrefs.GetInt("oldOperation"));
        setting = Load(GameUIType.Panel_SystemSetting).GetComponent<Panel_SystemSetting>();
        EngineLoop.Frame();
        Assert.Equal(0.3f, Part<UISlider>(setting, "slider_Sound").value);
        Assert.False(setting.transform.Find("sp_Confirm_M").gameObject.activeSelf);
    }

    [Fact]
    public void ANewPlayersVolumesAreTheOnesTheSettingsPanelShows()
    {
        Boot.Start();
        AudioManager audio = ResourceMgr<AudioClip, AudioManager>.Instance;
        // Both volumes must equal the 0.5 that the settings panel's sound slider shows after a
        // boot.
        Assert.Equal((0.5f, 0.5f), (audio.musicVolume, audio.soundVolume));
    }

    static Panel_WindCityPlay OpenTemple(System.Action done)
    {
        Panel_WindCityPlay temple = Load(GameUIType.Panel_WindCityPlay).GetComponent<Panel_WindCityPlay>();
        // Show gets the close callback. One frame lets the panel lay itself out before the caller
        // clicks.
        temple.Show(done);
        EngineLoop.Frame();
        return temple;
    }

    // Job 8: the wind temple's cubes; a gift, then the way up, saved on close.
    [Fact]
    public void AWindTempleCubeGivesAGiftAnotherLeadsUpAndTheFloorIsSaved()
    {
        Boot.Start();
        bool done = false;
        Panel_WindCityPlay temple = OpenTemple(() => done = true);
        // Opening the temple locks control until it closes.
        Assert.False(GameUIControl.Instance.IsAllowControl());
        Click(temple, "magic_Panel");
        EngineLoop.Run(50);
        Assert.True(temple.transform.Find("play_Panel").gameObject.activeSelf);

        int gold = Data.GetGold();
        // Finds the first seed whose first two draws are Range(0,2) == 1 and Range(1,4) == 1, then
        // reseeds with it. The panel's next two draws, taken in that order, repeat those values,
        // which makes the fifth cube give the gift.
        for (int s = 0; ; s++)
        {
            Random.InitState(s);
            if (Random.Range(0, 2) == 1 && Random.Range(1, 4) == 1) { Random.InitState(s); break; }
        }
        Click(temple, "selectList[4]");
        EngineLoop.Run(30);
        // The gift pays 50 gold and turns the cube's icon into "wind-city (28)".
        Assert.Equal(gold + 50, Data.GetGold());
        Assert.Equal("wind-city (28)", Part<UISprite>(temple, "iconList[4]").spriteName);

        UISprite cube = temple.transform.Find("selectList[0]").GetComponent<UISprite>();
        UISprite icon = Part<UISprite>(temple, "iconList[0]");
        // The first cube shows "wind-city (26)" as soon as it is clicked. After the confirmation
        // and 150 frames, the panel has closed and the floor is saved as 2 without passing the
        // temple.
        EngineLoop.Click(cube.gameObject);
        Assert.Equal("wind-city (26)", cube.spriteName);
        Click(UISingleton<UIConfirmationBox>.Instance, "btnOk");
        EngineLoop.Run(150);

        Assert.True(done);
        Assert.Equal("wind-city (21)", cube.spriteName);
        Assert.Equal("wind-city (5)", icon.spriteName);
        Assert.Equal(2, Data.currentFloor_windCity);
        Assert.False(Data.isPassWindCity);
        Assert.True(GameUIControl.Instance.IsAllowControl());
    }

    static ItemData Gear(int lv = 0, int exp = 0)
    {
        // One index and six zero ability slots at grade 1. lv and exp default to 0, which makes
        // the item a fresh piece unless the caller passes values.
        return new ItemData { hashId = 4101, grade = 1, lv = lv, exp = exp, indexList = new List<int> { 0 }, abilityList = new List<int> { 0, 0, 0, 0, 0, 0 } };
    }

    /// <summary>The exclusive gear panel once loaded.</summary>
    static Panel_ExclusiveEquipment GearPanel()
    {
        // Waits up to 30 frames for the instance, then runs one more frame so that its setup has
        // run before it is clicked.
        EngineLoop.RunUntil(() => Panel_ExclusiveEquipment.Instance != null, 30);
        EngineLoop.Frame();
        return Panel_ExclusiveEquipment.Instance;
    }

    // Job 5: exclusive gear that fits the creature, equipped, taken off and strengthened.
    [Fact]
    public void ExclusiveGearIsListedEquippedUnequippedAndStrengthenedForGold()
    {
        Boot.Start();
        Data.pokemons.Clear();
        PokemonData pd = PokemonData.Create(10001, 5);
        Data.pokemons.Add(pd);
        ItemData gear = Gear(), second = Gear();
        Data.equipItems.AddRange(new[] { gear, second });
        Panel_EquipmentList list = Load(GameUIType.Panel_Details).transform.Find("equipmentList").GetComponent<Panel_EquipmentList>();
        EngineLoop.Frame();
        Click(list, "addEquipBtn");
        Transform rows = list.transform.Find("tb");
        Assert.Equal(2, rows.childCount);
        // Row 0 opens the detail panel for the first gear, and btn_equip puts that same instance
        // on the creature.
        EngineLoop.Click(rows.GetChild(0).gameObject);
        Click(GearPanel(), "btn_equip");
        Assert.Same(gear, pd.GetEquipItemData_equip());
        // Worn gear leaves the list, and gear taken off is listed once; the page shows each change.
        EngineLoop.Run(2);
        Assert.Equal(new List<ItemData> { second }, Data.equipItems);
        Assert.False(list.addEquipBtn.activeInHierarchy);

        Click(list, "equipIcon");
        Click(GearPanel(), "btn_unload");
        Assert.False(pd.HasEquipItem_equip());
        EngineLoop.Run(2);
        // Gear taken off goes back to the end of the list, after the piece that stayed.
        Assert.Equal(new List<ItemData> { second, gear }, Data.equipItems);
        Assert.False(list.equipIcon.gameObject.activeInHierarchy);
        Assert.True(list.addEquipBtn.activeInHierarchy);

        Data.equipItems.Clear();
        Data.equipItems.AddRange(new[] { gear, Gear(1, 1), Gear() });
        // ChangeGold takes a delta, so adding 10000 minus the current gold leaves exactly 10000.
        Data.ChangeGold(10000 - Data.GetGold());
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ExclusiveEquipment, go => go.GetComponent<Panel_ExclusiveEquipment>().UpdateInfomation(gear));
        Panel_ExclusiveEquipment strengthen = GearPanel();
        Click(strengthen, "btn_qianghua");
        // Material slots 0 and 1 receive Gear(1,1) and Gear(). Their worth is 2400 + 1000 = 3400
        // exp, and at 2 gold a point that costs 6800. The result passes 3000, so the gear reaches
        // level 1 with 4 in its first ability, and equipItems ends empty.
        for (int i = 0; i < 2; i++)
        {
            Click(strengthen, "equipItemList[" + i + "]");
            Click(strengthen, "chooseBtn_choose");
        }
        Click(strengthen, "qianghuaBtn2");

        Assert.Equal(10000 - 2 * 3400, Data.GetGold());
        Assert.Equal(3400, gear.exp);
        Assert.Equal(1, gear.lv);
        Assert.Equal(4, gear.abilityList[0]);
        Assert.Empty(Data.equipItems);
    }

    // Job 5: the upgrade button opens the super-evolution panel on the gear's next grade.
    [Fact]
    public void TheUpgradeButtonShowsTheGearInTheSuperEvolutionPanel()
    {
        Boot.Start();
        ItemData gear = Gear();
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ExclusiveEquipment, go => go.GetComponent<Panel_ExclusiveEquipment>().UpdateInfomation(gear));
        Click(GearPanel(), "btn_upgrade");
        // Three frames let the super-evolution panel load and receive the gear.
        EngineLoop.Run(3);

        // The compose view must be active and hold the very instance the button was pressed for.
        UISECompose compose = GameObject.Find("Panel_SuperEvolution").GetComponent<Panel_SuperEvolution>().Compose;
        Assert.True(compose.gameObject.activeSelf);
        Assert.Same(gear, compose.equipData);
    }

    // The click: as in NGUI, no click goes through a collider that is off (an empty material slot).
    [Fact]
    public void AnEmptyMaterialSlotTakesNoClick()
    {
        Boot.Start();
        ItemData gear = Gear();
        Data.equipItems.AddRange(new[] { gear, Gear() });
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ExclusiveEquipment, go => go.GetComponent<Panel_ExclusiveEquipment>().UpdateInfomation(gear));
        Panel_ExclusiveEquipment panel = GearPanel();
        Click(panel, "btn_qianghua");
        // Only one material exists, so slot 8 is empty and panel1 stays up. Slot 0 holds a piece,
        // and clicking it replaces panel1.
        Click(panel, "equipItemList[8]");
        Assert.True(panel.transform.Find("panel1").gameObject.activeSelf);
        Click(panel, "equipItemList[0]");
        Assert.False(panel.transform.Find("panel1").gameObject.activeSelf);
    }

    // Rules: the lock and the load mask are counted.
    [Fact]
    public void TheControlLockAndTheLoadMaskLiftOnlyWhenEveryRequestIsReleased()
    {
        Boot.Start();
        GameUIControl ui = GameUIControl.Instance;
        ui.NotAllowControl();
        ui.NotAllowControl();
        // Two locks and one release leave control locked and Panel_Main hidden. The second release
        // lifts the lock.
        ui.AllowControl();
        Assert.False(ui.IsAllowControl());
        Assert.False(Panel_Main.Instance.gameObject.activeSelf);
        ui.AllowControl();
        Assert.True(Panel_Main.Instance.gameObject.activeSelf);

        ui.ShowLoadMask(true);
        // A pooled load that completes within these frames must not clear the mask. Only the
        // matching ShowLoadMask(false) does.
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_GetPokemon, null);
        Assert.True(ui.loadMask.activeSelf);
        EngineLoop.Run(3);
        Assert.True(ui.loadMask.activeSelf);
        ui.ShowLoadMask(false);
        Assert.False(ui.loadMask.activeSelf);
    }

    // Rules: strengthening costs 2 gold a point of exp; the level thresholds are cumulative
    // (3000, 7500, 13500, 21000); without the gold nothing changes.
    [Fact]
    public void StrengtheningChargesTwiceTheGainAndClimbsEveryThresholdReached()
    {
        Boot.Start();
        ItemData gear = Gear();
        Data.equipItems.AddRange(new[] { gear, Gear(3, 1), Gear(2, 1), Gear(), Gear() });
        Data.ChangeGold(1000 - Data.GetGold());
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ExclusiveEquipment, go => go.GetComponent<Panel_ExclusiveEquipment>().UpdateInfomation(gear));
        Panel_ExclusiveEquipment panel = GearPanel();
        Click(panel, "btn_qianghua");
        // Slots 0 to 3 get Gear(3,1), Gear(2,1), Gear() and Gear(), worth 18800 exp, which costs
        // 37600 gold.
        for (int i = 0; i < 4; i++)
        {
            Click(panel, "equipItemList[" + i + "]");
            Click(panel, "chooseBtn_choose");
        }
        Click(panel, "qianghuaBtn2");
        // With only 1000 gold the confirmation shows k4005, and neither the level nor the gold
        // changes.
        Assert.Equal("k4005", Part<UILabel>(UISingleton<UIConfirmationBox>.Instance, "labContent").text);
        Assert.Equal(0, gear.lv);
        Assert.Equal(1000, Data.GetGold());

        Data.ChangeGold(40000);
        Click(panel, "qianghuaBtn2");
        // 10800 + 6000 + 1000 + 1000 exp: past 3000, 7500 and 13500, short of 21000.
        Assert.Equal(18800, gear.exp);
        Assert.Equal(3, gear.lv);
        // 1000 + 40000 = 41000 before the purchase, and 41000 − 37600 leaves 3400.
        Assert.Equal(41000 - 2 * 18800, Data.GetGold());
        Assert.Equal("18800/21000", Part<UILabel>(panel, "lab_lvExp").text);
    }

    // Rules: on floor 2 the fifth cube leads down; once passed, left goes up and right down, and
    // the magic cube on floor 5 passes the temple and closes.
    [Fact]
    public void TheWindTemplesCubesAndChoicesLeadUpAndDownAFloor()
    {
        Boot.Start();
        // No seed is fixed here, so the test expects the fifth cube on floor 2 to lead down
        // whatever Random yields. Its sprite turns to "wind-city (25)" once clicked.
        Data.currentFloor_windCity = 2;
        Panel_WindCityPlay temple = OpenTemple(null);
        Click(temple, "magic_Panel");
        EngineLoop.Run(50);
        Click(temple, "selectList[4]");
        Assert.Equal("wind-city (25)", temple.transform.Find("selectList[4]").GetComponent<UISprite>().spriteName);
        Click(UISingleton<UIConfirmationBox>.Instance, "btnOk");
        EngineLoop.Run(150);
        Assert.Equal(1, Data.currentFloor_windCity);

        Data.currentFloor_windCity = 3;
        Data.isPassWindCity = true;
        temple = OpenTemple(null);
        // In a temple already passed, the left and right choices are shown right away, with no
        // magic click needed. Right moves down a floor and left moves up.
        Assert.True(temple.transform.Find("selectLeft").gameObject.activeSelf);
        Click(temple, "selectRight");
        EngineLoop.Run(90);
        Assert.Equal(2, Data.currentFloor_windCity);
        // The return value is not kept, and the next click reaches the panel through
        // Panel_WindCityPlay.Instance.
        OpenTemple(null);
        Click(Panel_WindCityPlay.Instance, "selectLeft");
        EngineLoop.Run(90);
        Assert.Equal(3, Data.currentFloor_windCity);

        Data.currentFloor_windCity = 5;
        Data.isPassWindCity = false;
        bool done = false;
        temple = OpenTemple(() => done = true);
        UISpriteAnimation anim = Part<UISpriteAnimation>(temple, "magic_Panel");
        // On floor 5 the magic cube acts within this single click. It calls back, marks the temple
        // passed, keeps the floor at 5 and stops the magic animation.
        Click(temple, "magic_Panel");
        Assert.True(done);
        Assert.True(Data.isPassWindCity);
        Assert.Equal(5, Data.currentFloor_windCity);
        Assert.False(anim.enabled);
    }
}
