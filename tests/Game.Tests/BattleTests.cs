using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles (issue 8): the sides, a battle fought to its end by clicks on Panel_Fighting, the order of
/// a turn, losing, running away, forfeiting, catching, the tower's kept health, and equipment that
/// changes damage.
/// </summary>
public class BattleTests
{
    private static GameData NewGame(params int[] kinds)
    {
        GameData gd = new GameData();
        typeof(DataManager).GetProperty("currData").SetValue(DataManager.I, gd);
        foreach (int k in kinds)
            gd.pokemons.Add(PokemonData.Create(k, 12, null, 0));
        return gd;
    }

    private static void EnsureItems()
    {
        ItemManager mgr = MonoSingleton<ItemManager>.Instance;
        if (mgr.GetItem(3001) == null)
        {
            Item.CreateAll(mgr.transform);
            mgr.SendMessage("Awake");
        }
    }

    /// <summary>
    /// Opens the tab when needed and returns entry i of its list.
    /// </summary>
    private static GameObject Pick(FSelectType type, int i)
    {
        Panel_Fighting ui = Panel_Fighting.Instance;
        if (ui.currentTab != type && ui.IsSelectBtnEnabled(type))
            EngineLoop.Click(ui.GetSelectBtn(type));
        return ui.GetListItem(type, i);
    }

    /// <summary>
    /// Plays the player's side with the given choice until the callback comes (a fainted creature
    /// is replaced by the next one in the list).
    /// </summary>
    private static BattleResult result;

    private static void Start(BattleMode mode, List<int> enemies)
    {
        result = null;
        BattleMgr mgr = MonoSingleton<BattleMgr>.Instance;
        mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(enemies));
        mgr.StartBattle(mode, FightSceneType.Default, r => result = r);
    }

    /// <summary>
    /// Plays the player's side with the given choice until the callback comes (a fainted creature
    /// is replaced by the next living one).
    /// </summary>
    private static BattleResult Drive(Func<GameObject> choice)
    {
        for (int i = 0; i < 300 && result == null; i++)
        {
            Panel_Fighting ui = Panel_Fighting.Instance;
            bool mustSwitch = ui.currentTab == FSelectType.Elves && !ui.IsSelectBtnEnabled(FSelectType.Fight);
            EngineLoop.Click(mustSwitch ? NextAlive() : choice());
        }
        Assert.NotNull(result);
        Assert.False(MonoSingleton<BattleMgr>.Instance.battling);
        return result;
    }

    private static BattleResult Fight(BattleMode mode, List<int> enemies, Func<GameObject> choice)
    {
        Start(mode, enemies);
        return Drive(choice);
    }

    private static GameObject NextAlive()
    {
        Panel_Fighting ui = Panel_Fighting.Instance;
        for (int i = 0; i < ui.elvesList.Count; i++)
            if (!ui.elvesList[i].deaded)
                return ui.GetListItem(FSelectType.Elves, i);
        return null;
    }

    [Fact]
    public void SidesAreBuiltFromThePartyAndTheAISettings()
    {
        NewGame(10001, 10004);
        BattlePlayer self = BattlePlayer.GenerateSelfPlayer();
        BattlePlayer wild = BattlePlayer.GenerateAIPlayer(new List<int> { 10011, 10013 });
        Assert.Equal(PlayerMode.SELF, self.mode);
        Assert.True(self.teamLeft);
        Assert.Equal(2, self.GetOwned().Count);
        Assert.Equal(PlayerMode.AI, wild.mode);
        Assert.False(wild.teamLeft);
        Assert.Equal(10010, wild.GetOwned()[0].hashId);
        Assert.Equal(5, wild.GetOwned()[0].lv);
        Assert.Equal("pkm10010", wild.playerName);
        self.Release();
        wild.Release();
        Assert.Empty(BattlePkm.GetAll());
    }

    [Fact]
    public void ATurnIsOrderedByMainActionThenFirstFlagThenSpeed()
    {
        NewGame(10001);
        BattlePlayer a = BattlePlayer.GenerateSelfPlayer();
        BattlePlayer b = BattlePlayer.GenerateAIPlayer(new List<int> { 10011 });
        b.SetUpPlayerId(1);
        BattlePkm fast = b.GetOwned()[0];
        BattlePkm slow = a.GetOwned()[0];
        fast.GetPkmAbilty().speed = 100;
        slow.GetPkmAbilty().speed = 10;
        BattleAction slowSkill = new BattleAction { player = a, actioner = slow.GetLeftPairTarget(), skillId = 1001 };
        BattleAction fastSkill = new BattleAction { player = b, actioner = fast.GetLeftPairTarget(), skillId = 1001 };
        BattleAction slowFirst = new BattleAction { player = a, actioner = slow.GetLeftPairTarget(), skillId = 1006 };
        BattleAction escape = new BattleAction { player = a, mainAction = MainAction.Escape, actioner = slow.GetLeftPairTarget() };

        List<BattleAction> order = BattleMgr.SortActions(new List<BattleAction> { slowSkill, fastSkill, escape });
        Assert.Same(escape, order[0]);
        Assert.Same(fastSkill, order[1]);
        order = BattleMgr.SortActions(new List<BattleAction> { fastSkill, slowFirst });
        Assert.Same(slowFirst, order[0]);
        Assert.Equal(-1, BattleMgr.CompareActions(slowFirst, fastSkill));
        a.Release();
        b.Release();
    }

    [Fact]
    public void ABattleIsFoughtToItsEndByClicksAndThePartyIsRestored()
    {
        UnityEngine.Random.InitState(11);
        GameData gd = NewGame(10001);
        gd.pokemons[0].hp = 10;
        int exp = gd.pokemons[0].exp;
        BattleResult res = Fight(BattleMode.FieldMonster, new List<int> { 1 }, () => Pick(FSelectType.Fight, 0));
        Assert.True(res.leftWinner);
        Assert.False(res.runAway);
        Assert.True(gd.pokemons[0].exp > exp);
        Assert.Equal(gd.pokemons[0].GetMaxHealth(), gd.pokemons[0].hp);
        Assert.Null(Panel_Fighting.Instance);
    }

    [Fact]
    public void TheLeftSideLosesWhenAllItsCreaturesFaint()
    {
        UnityEngine.Random.InitState(12);
        GameData gd = NewGame(10010);
        gd.pokemons[0] = PokemonData.Create(10010, 2, null, 0);
        BattleResult res = Fight(BattleMode.Story, new List<int> { 10082 }, () => Pick(FSelectType.Fight, 0));
        Assert.False(res.leftWinner);
    }

    [Fact]
    public void RunningAwayEndsAWildBattleButNotAStoryOne()
    {
        NewGame(10001);
        BattleResult res = Fight(BattleMode.FieldMonster, new List<int> { 1 }, () => Panel_Fighting.Instance.GetSelectBtn(FSelectType.Runaway));
        Assert.True(res.runAway);
        Assert.False(res.leftWinner);

        UnityEngine.Random.InitState(13);
        Start(BattleMode.Story, new List<int> { 10011 });
        EngineLoop.Click(Panel_Fighting.Instance.GetSelectBtn(FSelectType.Runaway));
        Assert.True(MonoSingleton<BattleMgr>.Instance.battling);
        res = Drive(() => Pick(FSelectType.Fight, 0));
        Assert.False(res.runAway);
    }

    [Fact]
    public void WithNoPPAndNoPPMedicineRunningAwayForfeits()
    {
        GameData gd = NewGame(10001);
        foreach (SkillData sd in gd.pokemons[0].skillEquiped)
            sd.times = 0;
        Start(BattleMode.NPC, new List<int> { 10011 });
        Assert.True(Panel_Fighting.Instance.IsSelectBtnEnabled(FSelectType.Runaway));
        EngineLoop.Click(Panel_Fighting.Instance.GetSelectBtn(FSelectType.Runaway));
        BattleResult res = result;
        Assert.NotNull(res);
        Assert.False(res.leftWinner);
        Assert.Equal(gd.pokemons[0].skillEquiped[0].MaxTimes(), gd.pokemons[0].skillEquiped[0].times);
    }

    [Fact]
    public void ACaughtCreatureJoinsThePartyAndUsesABall()
    {
        UnityEngine.Random.InitState(14);
        EnsureItems();
        GameData gd = NewGame(10001);
        gd.UpdateItemAmount(3001, 20);
        BattleResult res = Fight(BattleMode.FieldMonster, new List<int> { 1 }, () => Pick(FSelectType.Catch, 0));
        Assert.True(res.leftWinner);
        Assert.NotNull(res.caught);
        Assert.Equal(2, gd.pokemons.Count);
        Assert.Equal(10010, gd.pokemons[1].hashId);
        Assert.True(gd.GetItemAmount(3001, false) < 20);
    }

    [Fact]
    public void TheTowerKeepsHealthAndUsesAndScalesTheOpponents()
    {
        UnityEngine.Random.InitState(15);
        GameData gd = NewGame(10001);
        TSBattleData ts = new TSBattleData { layer = 1, aiId = new[] { 10011, 10013, 10018 }, lv = 3, hp = 2f, atk = 1, def = 1, satk = 1, sdef = 1, spe = 1, exp = 1 };
        result = null;
        ts.StartBattle(2, r => result = r);
        BattlePkm lead = BattleMgr.Instance.GetCurrentPlayer(false).GetOwned()[0];
        Assert.Equal(10001, lead.hashId);
        Assert.Equal(3, lead.lv);
        Assert.Equal(lead.maxHealth, lead.health);
        BattleResult res = Drive(() => Pick(FSelectType.Fight, 0));
        Assert.True(res.leftWinner);
        Assert.True(gd.pokemons[0].skillEquiped[0].times < gd.pokemons[0].skillEquiped[0].MaxTimes());
    }

    [Fact]
    public void EquipmentChangesDamage()
    {
        GameData gd = NewGame(10001);
        PokemonData pd = gd.pokemons[0];
        BattlePlayer self = BattlePlayer.GenerateSelfPlayer();
        BattlePlayer wild = BattlePlayer.GenerateAIPlayer(new List<int> { 10011 });
        BattlePkm mine = self.GetOwned()[0];
        BattlePkm other = wild.GetOwned()[0];
        SkillDataInDB tackle = SkillDataMgr.Instance.GetSkillDataInDB(1001);
        EquipmentBuff eb = new EquipmentBuff();

        pd.EquipItem_equip(new ItemData { hashId = 4101, grade = 5, amount = 1 });
        int dmg = 100;
        eb.AttackBuff(mine, other, ref dmg, tackle);
        Assert.Equal(112, dmg);

        pd.EquipItem_equip(new ItemData { hashId = 4133, grade = 1, amount = 1 });
        dmg = 100;
        eb.DefenseBuff(other, mine, ref dmg, tackle);
        Assert.Equal(70, dmg);

        pd.UnEquipItem_equip();
        dmg = 100;
        eb.AttackBuff(mine, other, ref dmg, tackle);
        Assert.Equal(100, dmg);
        self.Release();
        wild.Release();
    }

    [Fact]
    public void TheNextBattleCanStartFromTheCallback()
    {
        NewGame(10001);
        BattleResult second = null;
        BattleMgr mgr = MonoSingleton<BattleMgr>.Instance;
        bool started = false;
        // The first battle is left by running away; its callback starts the second one.
        mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(new List<int> { 1 }));
        mgr.StartBattle(BattleMode.FieldMonster, FightSceneType.Default, r =>
        {
            started = true;
            mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
            mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(new List<int> { 2 }));
            mgr.StartBattle(BattleMode.FieldMonster, FightSceneType.Default, r2 => second = r2);
        });
        EngineLoop.Click(Panel_Fighting.Instance.GetSelectBtn(FSelectType.Runaway));
        Assert.True(started);
        Assert.True(mgr.battling);
        Assert.Equal(1, mgr.turns);
        Assert.Equal(10010, mgr.GetCurrentPlayer(false).GetOwned()[0].hashId);
        EngineLoop.Click(Panel_Fighting.Instance.GetSelectBtn(FSelectType.Runaway));
        Assert.NotNull(second);
        Assert.True(second.runAway);
    }
}
