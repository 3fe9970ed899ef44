/*
 * Fights battles from a freshly booted game, driving Panel_Fighting with clicks the way a player
 * would. Party builds the player's team, and Start registers the player's side then the opponent
 * with BattleMgr. Drive or UseSkill then click until BattleMgr.battling turns false. Tests share
 * singletons (BattleMgr, BattleBuffMgr, MapManager), static switches such as
 * BattleDataMgr.runAWayNum and MapManager.rare, and UnityEngine.Random. Tests that force a switch
 * set it back, seeds make rolls repeatable, and players built outside a battle are Released at the
 * end. Most tests finish with Drive so the next one starts with no battle running.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles (issue 8) from the game's start: the sides, battles fought to their end by clicks on
/// Panel_Fighting (wild, NPC, story), the AI's choices, the order of a turn, a forfeit, the buff
/// registry and effects, equipment, the field and the aura, and the lookups.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// Boots a new game and replaces the starting party with the given kinds at level 12; with no
    /// kinds the party is left empty.
    /// </summary>
    private static GameData Party(params int[] kinds)
    {
        Boot.Start();
        GameData gd = DataManager.I.currData;
        gd.pokemons.Clear();
        foreach (int k in kinds)
            gd.pokemons.Add(PokemonData.Create(k, 12));
        return gd;
    }

    /// <summary>To the wood's town, where the fighter k10003 stands.</summary>
    private static void ToTown()
    {
        // Ten frames let the town and its NPCs, including k10003, load before they are looked up.
        TransferManager.Instance.Transfer(new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1, x = 118, y = 67 }, false, null);
        EngineLoop.Run(10);
    }

    /// <summary>
    /// Clicks until the battle ends: the first entry of the choice's list (Runaway: its button), or
    /// a living creature when one must come in; frames run while a skill's effect plays.
    /// </summary>
    private static void Drive(FSelectType choice)
    {
        // Each round first waits, up to 600 frames, for a playing skill effect to leave
        // ApplyAction. The battle can end during that wait, which is why battling is checked again
        // before clicking.
        for (int i = 0; i < 300 && BattleMgr.Instance.battling; i++)
        {
            EngineLoop.RunUntil(() => BattleMgr.Instance.phase != BattlePhase.ApplyAction, 600);
            if (!BattleMgr.Instance.battling)
                break;
            Panel_Fighting ui = Panel_Fighting.Instance;
            // A disabled Fight button means a creature must come in, so the Elves tab overrides
            // the requested choice.
            FSelectType tab = ui.IsSelectBtnEnabled(FSelectType.Fight) ? choice : FSelectType.Elves;
            // Runaway acts from its tab button alone, with no list entry to pick.
            if (tab == FSelectType.Runaway)
            {
                EngineLoop.Click(ui.GetSelectBtn(tab));
                continue;
            }
            if (ui.currentTab != tab)
                EngineLoop.Click(ui.GetSelectBtn(tab));
            EngineLoop.Click(ui.GetListItem(tab, tab == FSelectType.Elves ? ui.elvesList.FindIndex(p => !p.deaded) : 0));
        }
        Assert.False(BattleMgr.Instance.battling);
    }

    private static BattleResult Start(BattleMode mode, BattlePlayer enemy)
    {
        // The callback copies the result's fields into res, which Start returns before the battle
        // ends. Its fields are only meaningful after Drive has finished the battle.
        BattleResult res = new BattleResult();
        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        BattleMgr.Instance.AddPlayer(enemy);
        BattleMgr.Instance.StartBattle(mode, FightSceneType.Default, r => { res.leftWinner = r.leftWinner; res.runAway = r.runAway; res.turns = r.turns; });
        return res;
    }

    [Fact]
    public void TheSidesAreBuiltForEachKindOfBattle()
    {
        GameData gd = Party(10001);
        ToTown();
        BattlePlayer self = BattlePlayer.GenerateSelfPlayer();
        // AI id 1 gives kind 10010, and the rare flag makes it immune to every state, as a
        // celestial boss is.
        BattlePlayer rare = BattlePlayer.GenerateAIPlayer(new List<int> { 1 }, true);
        BattlePlayer boss = BattlePlayer.GenerateCelestialMonsterPlayer(new List<int> { 4 });
        BattlePlayer npc = BattlePlayer.GenerateNPCPlayer("k10003");
        BattlePlayer story = BattlePlayer.GenerateStoryPlayer("k10003", new List<int> { 10018, 10026 });

        Assert.True(self.teamLeft && self.mode == PlayerMode.SELF && self.playerName == gd.playerName);
        Assert.Same(gd.pokemons[0], self.GetOwned()[0].data);
        Assert.True(!rare.teamLeft && rare.mode == PlayerMode.AI && rare.playerName == "pkm10010");
        Assert.Equal(AbnormalState.All, rare.GetOwned()[0].immuneState);
        Assert.Equal(AbnormalState.All, boss.GetOwned()[0].immuneState);
        Assert.Equal(PlayerMode.NPC, npc.mode);
        // The NPC k10003 awards id 1 × 100, the gold gain seen in the NPC battle. Its team leads
        // with kind 10010, and a story player carries no awards.
        Assert.Equal(new List<int> { 1 }, npc.awardIds);
        Assert.Equal(new List<int> { 100 }, npc.awardAmounts);
        Assert.Equal(10010, npc.GetOwned()[0].hashId);
        Assert.Empty(story.awardIds);
        Assert.Equal(2, story.GetOwned().Count);
        foreach (BattlePlayer p in new[] { self, rare, boss, npc, story })
            p.Release();
    }

    [Fact]
    public void AWildEncounterOnTheMapIsFoughtByClicksOnTheScreen()
    {
        GameData gd = Party(10001, 10004);
        // Half health gives the healing item a visible effect. Item 3001 is the one spent by the
        // Catch choice.
        gd.pokemons[0].hp = gd.pokemons[0].GetMaxHealth() / 2;
        gd.UpdateItemAmount(3008, 1);
        gd.UpdateItemAmount(3001, 20);
        // Seed 1 makes the encounter rolls repeatable; up to 100 steps are tried until a wild
        // battle starts.
        Random.InitState(1);
        // Steps on the encounter tile until a wild creature comes out.
        for (int i = 0; i < 100 && !BattleMgr.Instance.battling; i++)
            MapManager.Instance.HandleToFight(1, false, false, gd);
        Panel_Fighting ui = Panel_Fighting.Instance;
        // The Recover tab's first entry uses the single 3008. Switching to slot 1 then brings
        // 10004 onto the field.
        EngineLoop.Click(ui.GetSelectBtn(FSelectType.Recover));
        EngineLoop.Click(ui.GetListItem(FSelectType.Recover, 0));
        Assert.Equal(0, gd.GetItemAmount(3008, false));
        EngineLoop.Click(ui.GetSelectBtn(FSelectType.Elves));
        EngineLoop.Click(ui.GetListItem(FSelectType.Elves, 1));
        Assert.Equal(10004, BattleMgr.Instance.GetCurrentPlayer(true).GetCurrent()[0].hashId);
        Drive(FSelectType.Catch);
        // The caught creature joins the party as a third member. Afterwards the lead creature is
        // fully healed and the fighting panel is gone.
        Assert.Equal(3, gd.pokemons.Count);
        Assert.True(gd.GetItemAmount(3001, false) < 20);
        Assert.Equal(gd.pokemons[0].GetMaxHealth(), gd.pokemons[0].hp);
        Assert.Null(Panel_Fighting.Instance);
    }

    [Fact]
    public void BeatingAnNPCGivesItsAwardsOnceAndEndsItsBattles()
    {
        GameData gd = Party(10001);
        ToTown();
        int gold = gd.GetGold();
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10003");
        // AfterFight starts the NPC's battle, and three frames let it open.
        FightTalk.Instance.AfterFight(npc);
        EngineLoop.Run(3);
        Drive(FSelectType.Fight);
        Assert.Equal(gold + 100, gd.GetGold());
        // A win pays the 100 gold once and marks the NPC as no longer battling.
        Assert.Equal(NPCBattleState.DoNotBattle, npc.loadData.battleState);
    }

    [Fact]
    public void AStoryBattleCallsTheMissionBackWithEachSideLosing()
    {
        GameData gd = Party(10010);
        // A level-2 creature loses, so the mission's lost callback runs. A level-60 creature then
        // wins the same battle and the won callback runs.
        gd.pokemons[0] = PokemonData.Create(10010, 2);
        string outcome = null;
        Mission m = MissionManager.Instance.GetMission(2041);
        m.StartStroyBattle(() => outcome = "won", () => outcome = "lost", false);
        Drive(FSelectType.Fight);
        Assert.Equal("lost", outcome);

        gd.pokemons[0] = PokemonData.Create(10001, 60);
        m.StartStroyBattle(() => outcome = "won", () => outcome = "lost", false);
        Drive(FSelectType.Fight);
        Assert.Equal("won", outcome);
    }

    [Fact]
    public void TheAIUsesItsForcedSkillItsLastResortItsMedicineAndEscapes()
    {
        Party(10001);
        // A GodMonster battle is started so Panel_Fighting exists; the AI under test, 10207, is
        // built separately and never joins it.
        Start(BattleMode.GodMonster, BattlePlayer.GenerateAIPlayer(new List<int> { 10011 }));
        BattlePlayer ai = BattlePlayer.GenerateAIPlayer(new List<int> { 10207 });
        BattleAction ac;
        ai.InitCurrent(out ac);
        BattlePkm boss = ai.GetOwned()[0];
        BattleAction got = null;
        // A forced skill makes the next action skill 1001, whatever else the AI would choose.
        ai.SetForceSkill(1001, 0, 1, 1003);
        ai.StartAction(a => got = a);
        Assert.Equal(1001, got.skillId);
        int attack = boss.GetPkmAbilty().attack;
        // At 20 % health, the boss's next action is BattlePkm.Skill1160: it shows the dying tip on
        // the panel and raises the boss's attack.
        boss.health = boss.maxHealth * 0.2f;
        ai.StartAction(a => got = a);
        Assert.Equal(BattlePkm.Skill1160, got.skillId);
        Assert.True(Panel_Fighting.Instance.dieingTip.activeSelf);
        Assert.True(boss.GetPkmAbilty().attack > attack);
        ai.Release();
        Drive(FSelectType.Fight);

        // A trainer's creature low on health drinks item 3008 once.
        Start(BattleMode.NPC, BattlePlayer.GenerateAIPlayer(new List<int> { 10011 }));
        ai = BattlePlayer.GenerateAIPlayer(new List<int> { 10011 });
        ai.InitCurrent(out ac);
        // At 1 health, a trainer's creature first uses item 3008. The second choice is a skill
        // again, so the item is used only once.
        ai.GetOwned()[0].health = 1;
        ai.StartAction(a => got = a);
        Assert.True(got.mainAction == MainAction.Item && got.itemId == 3008);
        ai.StartAction(a => got = a);
        Assert.Equal(MainAction.Skill, got.mainAction);
        ai.Release();
        Drive(FSelectType.Fight);

        // A rare wild creature runs away when its chance comes.
        BattleDataMgr.runAWayNum = 1f;
        MapManager.Instance.rare = true;
        BattleResult res = Start(BattleMode.FieldMonster, BattlePlayer.GenerateAIPlayer(new List<int> { 4 }, true));
        List<SkillData> skills = BattleMgr.Instance.GetCurrentPlayer(false).GetCurrent()[0].skills;
        int pp = skills.Sum(sd => sd.times);
        Drive(FSelectType.Fight);
        BattleDataMgr.runAWayNum = 0f;
        Assert.True(res.runAway);
        Assert.Equal(1, res.turns);
        Assert.Equal(pp, skills.Sum(sd => sd.times));
    }

    [Fact]
    public void ARareWildCreatureThatStaysActsEachTurnUntilTheBattleEnds()
    {
        Party(10001);
        // A seed where it stays (an area without a row: a chance of 0.1 to run, 0.05 more each turn).
        Random.InitState(2);
        MapManager.Instance.rare = true;
        BattleResult res = Start(BattleMode.FieldMonster, BattlePlayer.GenerateAIPlayer(new List<int> { 4 }, true));
        List<SkillData> skills = BattleMgr.Instance.GetCurrentPlayer(false).GetCurrent()[0].skills;
        int pp = skills.Sum(sd => sd.times);
        Drive(FSelectType.Fight);
        Assert.False(res.runAway);
        // Using at most one PP a turn, a stay lasting turns turns spends turns − 1 or turns PP.
        Assert.True(res.leftWinner);
        // It may faint before its move in the last turn.
        Assert.InRange(pp - skills.Sum(sd => sd.times), res.turns - 1, res.turns);
    }

    [Fact]
    public void ATurnIsOrderedByMainActionThenTheFirstFlagThenSpeed()
    {
        Party(10001);
        BattlePlayer a = BattlePlayer.GenerateSelfPlayer();
        BattlePlayer b = BattlePlayer.GenerateAIPlayer(new List<int> { 10011 });
        // Gives the AI side its own player id, distinct from the self player's.
        b.SetUpPlayerId(1);
        BattlePkm slow = a.GetOwned()[0], fast = b.GetOwned()[0];
        slow.GetPkmAbilty().speed = 10;
        fast.GetPkmAbilty().speed = 100;
        BattleAction slowSkill = new BattleAction { player = a, actioner = slow.GetLeftPairTarget(), skillId = 1001 };
        BattleAction fastSkill = new BattleAction { player = b, actioner = fast.GetLeftPairTarget(), skillId = 1001 };
        BattleAction slowFirst = new BattleAction { player = a, actioner = slow.GetLeftPairTarget(), skillId = 1006 };
        BattleAction escape = new BattleAction { player = a, mainAction = MainAction.Escape };
        List<BattleAction> turn = new List<BattleAction> { slowSkill, fastSkill, escape };
        turn.Sort(new SortBattleAction());
        // Escape sorts before any skill; between two skills, speed 100 goes before speed 10.
        Assert.Equal(new[] { escape, fastSkill, slowSkill }, turn);
        // Skill 1006 has actionAtFirst set, so the slow creature's 1006 still goes before the fast
        // creature's 1001; Compare returns −1 when the first argument acts first.
        Assert.Equal(-1, new SortBattleAction().Compare(slowFirst, fastSkill));
        Assert.Equal(1, new SortBattleAction().Compare(fastSkill, slowFirst));
        a.Release();
        b.Release();
    }

    [Fact]
    public void WithNoPPAndNoPPMedicineRunningAwayForfeits()
    {
        GameData gd = Party(10001);
        // With every equipped skill at 0 PP and no PP medicine, the Runaway button is enabled.
        foreach (SkillData sd in gd.pokemons[0].skillEquiped)
            sd.times = 0;
        BattleResult res = Start(BattleMode.NPC, BattlePlayer.GenerateAIPlayer(new List<int> { 10011 }));
        Assert.True(Panel_Fighting.Instance.IsSelectBtnEnabled(FSelectType.Runaway));
        Drive(FSelectType.Runaway);
        // In an NPC battle this is a forfeit, not an escape: no winner on the left, runAway false,
        // and it ends after one turn.
        Assert.False(res.leftWinner);
        Assert.False(res.runAway);
        Assert.Equal(1, res.turns);
    }

    [Fact]
    public void TheBuffsAreRegisteredAtTheStartAndTheirEffectsLoad()
    {
        Party();
        BattleBuffMgr mgr = MonoSingleton<BattleBuffMgr>.Instance;
        // Raw buffs are registered at boot with their table parameters, such as the divisor used
        // for seeds 1025 and 1332. An id with no registered buff returns null.
        Buff_GetHpForEveryTurn seed1025 = (Buff_GetHpForEveryTurn)mgr.GetRawBuff(1025);
        Buff_GetHpForEveryTurn seed1332 = (Buff_GetHpForEveryTurn)mgr.GetRawBuff(1332);
        Assert.Equal(8f, seed1025.divisor);
        Assert.Equal(10f, seed1332.divisor);
        Assert.Equal(1332, seed1332.database.hashId);
        Assert.Equal(0.6f, ((Buff_ReturnDamBlock)mgr.GetRawBuff(1228)).scale);
        Assert.Equal(0.2f, ((Buff_reduceSelfHp)mgr.GetRawBuff(1313)).scale);
        Assert.Null(mgr.GetRawBuff(1));

        bool loaded = false;
        // The callback fires only after the listed prefabs have loaded over the following frames.
        mgr.Load(new List<string> { "FxAnim_X", "AbnormalStateFx" }, () => loaded = true);
        EngineLoop.Run(10);
        Assert.True(loaded);
        Assert.NotNull(mgr.GetPrefab("FxAnim_X"));
        Assert.IsType<FxAnim_X>(mgr.GetSkillFxAnim("FxAnim_X"));
        AbnormalStateFx abfx = mgr.GetAbnormalStateFxAnim("AbnormalStateFx");
        // An abnormal-state effect comes back with no parent.
        Assert.Null(abfx.transform.parent);
        // After unloading and one frame, the prefab lookup returns null.
        mgr.UnLoadPrefabs();
        EngineLoop.Run(1);
        Assert.Null(mgr.GetPrefab("FxAnim_X"));
    }

    [Fact]
    public void ASkillEffectCountsItsHitsThenFinishesAndABuffEffectEnds()
    {
        Party(10001);
        Start(BattleMode.FieldMonster, BattlePlayer.GenerateAIPlayer(new List<int> { 1 }));
        BattlePkm mine = BattleMgr.Instance.GetCurrentPlayer(true).GetCurrent()[0];
        BattlePkm other = BattleMgr.Instance.GetCurrentPlayer(false).GetCurrent()[0];
        BattleBuffMgr mgr = MonoSingleton<BattleBuffMgr>.Instance;
        mgr.Load(new List<string> { "FxAnim_XDS", "BuffFx" }, null);
        EngineLoop.Run(10);
        List<int> hits = new List<int>();
        SkillFxAnim anim = mgr.GetSkillFxAnim("FxAnim_XDS");
        // hitTimes 3 makes onHit receive hit numbers 1, 2 and 3 in order. The loop advances up to
        // 600 frames until the animation marks itself finished.
        anim.Play(new SkillFxAnimInfo { user = mine, targets = { other }, hitTimes = 3, onHit = hits.Add });
        for (int i = 0; i < 600 && !anim.finished; i++)
            EngineLoop.Frame();
        Assert.Equal(new List<int> { 1, 2, 3 }, hits);
        Assert.Equal(anim.maxHitTime, anim.curHitTimes);
        Assert.False(anim.transform.GetChild(0).gameObject.activeSelf);

        bool ended = false;
        BuffFx fx = Object.Instantiate(mgr.GetPrefab("BuffFx")).GetComponent<BuffFx>();
        fx.Play(Vector3.zero, () => ended = true);
        EngineLoop.Run(120);
        Assert.True(ended);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the effect
        // destroyed itself after calling back.
        Assert.True(fx == null);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void ExclusiveEquipmentChangesDamage()
    {
        GameData gd = Party(10001);
        PokemonData pd = gd.pokemons[0];
        BattlePlayer self = BattlePlayer.GenerateSelfPlayer(), wild = BattlePlayer.GenerateAIPlayer(new List<int> { 10011 });
        BattlePkm mine = self.GetOwned()[0], other = wild.GetOwned()[0];
        SkillDataInDB tackle = SkillDataManager.Instance.GetSkillDataInDB(1001);
        EquipmentBuff eb = BattleMgr.Instance.equipmentBuff;

        // Equipment 4101 at grade 5 raises an outgoing 100 to 112. Equipment 4133 at grade 1
        // lowers an incoming 100 to 70.
        pd.EquipItem_equip(new ItemData { hashId = 4101, grade = 5, amount = 1 });
        int dmg = 100;
        eb.AttackBuff(mine, other, ref dmg, tackle);
        Assert.Equal(112, dmg);

        pd.EquipItem_equip(new ItemData { hashId = 4133, grade = 1, amount = 1 });
        dmg = 100;
        eb.DefenseBuff(other, mine, ref dmg, tackle);
        Assert.Equal(70, dmg);

        // 4151: a hit on a burned creature makes it afraid.
        pd.EquipItem_equip(new ItemData { hashId = 4151, grade = 1, amount = 1 });
        other.ChangeAbnormal(AbnormalState.Burn);
        eb.AttackBuff(mine, other, ref dmg, tackle);
        Assert.Equal(AbnormalState.Afraid, other.abnormal);

        // After UnEquipItem_equip, AttackBuff leaves damage unchanged at 100.
        pd.UnEquipItem_equip();
        dmg = 100;
        eb.AttackBuff(mine, other, ref dmg, tackle);
        Assert.Equal(100, dmg);
        self.Release();
        wild.Release();
    }

    [Fact]
    public void TheFieldScalesAndTheAuraEndsOnlyWhereItsCountIsOut()
    {
        BattleSiteTypeAttrUp site = new BattleSiteTypeAttrUp();
        // After two Light raises, LightScale reads 1.2 (to three decimals) and healing is 1.5;
        // SiteEnd puts the scale back to 1.
        site.SiteUp(SitetypeEnum.Light);
        site.SiteUp(SitetypeEnum.Light);
        Assert.Equal(1.2f, site.LightScale, 3);
        Assert.Equal(1.5f, site.HpReplyLevel);
        site.SiteEnd();
        Assert.Equal(1f, site.LightScale);

        GameData gd = Party();
        RoleBfx bfx = PlayerControl.Instance.gameObject.AddComponent<RoleBfx>();
        // Both effects are created over the following frames and attached under the player.
        bfx.RoleFX(RankTypeCount.SmallDefSdef);
        bfx.RoleFX(RankTypeCount.BigExp);
        EngineLoop.Run(20);
        Assert.Same(PlayerControl.Instance.transform, bfx.DefSdef.transform.parent);
        Assert.NotNull(bfx.exp);
        gd.Ydef = RankTypeCount.SmallDefSdef;
        gd.Yexp = RankTypeCount.BigExp;
        gd.listRTC.AddRange(new[] { gd.Ydef, gd.Yexp });
        // endFbx keeps an aura whose count is above 0 (defence, count 3). It resets one whose
        // count is 0 (experience) to RankTypeCount.Reset and removes it from listRTC.
        gd.defItemCount = 3;
        gd.expCount = 0;
        bfx.endFbx();
        Assert.Equal(RankTypeCount.SmallDefSdef, gd.Ydef);
        Assert.Equal(RankTypeCount.Reset, gd.Yexp);
        Assert.Equal(new List<RankTypeCount> { RankTypeCount.SmallDefSdef }, gd.listRTC);
    }

    [Fact]
    public void TheLookupsFindTheirRows()
    {
        Party();
        Assert.Equal("abfxburn", AbnormalStateUtils.GetFxName(AbnormalState.Burn));
        Assert.Equal("k130013", AbnormalStateUtils.GetName(AbnormalState.Sleep));
        // Chaos has no icon row, so its icon name is the empty string.
        Assert.Equal(string.Empty, AbnormalStateUtils.GetIconName(AbnormalState.Chaos));
        Assert.True(SkillDataManager.Instance.GetSkillDataInDB(1006).actionAtFirst);
        // The restraint multiplier for types 2 against 4 is 2.
        Assert.Equal(2f, SkillDataManager.Instance.GetRestraint(2, 4));
        List<SkillData> skills = new List<SkillData> { new SkillData { hashId = 1005 }, new SkillData { hashId = 1001 } };
        // Both sorters order by hashId ascending.
        skills.Sort(new SkillDataSort());
        Assert.Equal(1001, skills[0].hashId);
        List<PokemonDataInDB> kinds = new List<PokemonDataInDB> { PokemonMgr.Instance.GetPokemonDataInDB(10010), PokemonMgr.Instance.GetPokemonDataInDB(10001) };
        kinds.Sort(new HashIdLowToHighSort());
        Assert.Equal(10001, kinds[0].hashId);
    }

    /// <summary>
    /// A party creature of level lv with the given skills against a wild creature (AI id ai): the
    /// two on the field.
    /// </summary>
    private static BattlePkm[] BuffBattle(int ai, int lv, params int[] skills)
    {
        GameData gd = Party();
        // Seed 3 fixes the wild side's rolls for the tests that call this. The party creature is
        // added after Party empties the team, so it is the only one.
        Random.InitState(3);
        gd.pokemons.Add(PokemonData.Create(10001, lv, new List<int>(skills)));
        Start(BattleMode.FieldMonster, BattlePlayer.GenerateAIPlayer(new List<int> { ai }));
        return new[] { BattleMgr.Instance.GetCurrentPlayer(true).GetCurrent()[0], BattleMgr.Instance.GetCurrentPlayer(false).GetCurrent()[0] };
    }

    /// <summary>Plays a turn with the creature's skill at index.</summary>
    private static void UseSkill(int index)
    {
        Panel_Fighting ui = Panel_Fighting.Instance;
        if (ui.currentTab != FSelectType.Fight)
            EngineLoop.Click(ui.GetSelectBtn(FSelectType.Fight));
        // Each click on a skill plays one whole turn for both sides.
        EngineLoop.Click(ui.GetListItem(FSelectType.Fight, index));
    }

    [Fact]
    public void ASkillsBuffChangesTheLevelsOfItsRowsSideAndALimitedChangeEndsAfterItsLife()
    {
        // 1187 raises the user's DEF by 2 and lowers its SDEF by 2 through a limited buff. 1002
        // lowers the foe's DEX by 1 and leaves no buff behind.
        BattlePkm[] sides = BuffBattle(10011, 12, 1187, 1002);
        UseSkill(0);
        Assert.Equal(2, sides[0].ranks.DEF);
        Assert.Equal(-2, sides[0].ranks.SDEF);
        Assert.Contains(sides[0].buffs, b => b is Buff_RanksModifierLimit);
        UseSkill(1);
        Assert.Equal(-1, sides[1].ranks.DEX);
        Assert.Empty(sides[1].buffs);
        // Once the limited buff's life is over, DEF returns to 0 and the buff is gone.
        UseSkill(1);
        Assert.Equal(0, sides[0].ranks.DEF);
        Assert.Empty(sides[0].buffs);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void ASleepingCreatureDoesNotActThenWakesThePlayersOneAtItsNextChoice()
    {
        BattlePkm[] sides = BuffBattle(10029, 15, 1004, 1002);
        // 1004 puts the foe to sleep, so during the next turn it does not act and the player's
        // health stays the same. By that turn's end it is awake again.
        UseSkill(0);
        Assert.Equal(AbnormalState.Sleep, sides[1].abnormal);
        Assert.False(sides[1].actionAble);
        float hp = sides[0].health;
        UseSkill(1);
        Assert.Equal(hp, sides[0].health);
        Assert.True(sides[1].actionAble);
        Assert.Equal(AbnormalState.None, sides[1].abnormal);
        Drive(FSelectType.Fight);

        // The wild creature's skill 1004 puts the player's to sleep.
        sides = BuffBattle(10082, 40, 1002);
        // Up to 30 turns are played until the wild 10082 puts the player's creature to sleep, and
        // then until SkillMissHitDeal's haxiBOOL is set.
        for (int i = 0; i < 30 && sides[0].abnormal != AbnormalState.Sleep; i++)
            UseSkill(0);
        Assert.False(sides[0].actionAble);
        for (int i = 0; i < 30 && !SkillMissHitDeal.Instance.haxiBOOL; i++)
            UseSkill(0);
        int pp = sides[0].skills[0].times;
        // On the next choice the creature wakes with message k5066 and spends no PP. The following
        // turn spends one.
        UseSkill(0);
        Assert.Equal("k5066", BattleMsg.messages[0]);
        Assert.True(sides[0].actionAble);
        Assert.Equal(pp, sides[0].skills[0].times);
        UseSkill(0);
        Assert.Equal(pp - 1, sides[0].skills[0].times);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void ALeechSeedTakesAnEighthEachTurnAndTheUserHealsAsMuch()
    {
        BattlePkm[] sides = BuffBattle(10029, 15, 1004, 1025, 1002);
        // Putting the foe to sleep first means its health changes only by the seed.
        UseSkill(0);
        float other = sides[1].health;
        sides[0].health = 20;
        // The seed takes round(maxHealth / 8); for example a maximum of 83 gives round(10.375) =
        // 10. The user heals the same amount, and its health is set to 20 so the heal is not
        // capped at its maximum.
        int seed = Mathf.RoundToInt(sides[1].maxHealth / 8f);
        UseSkill(1);
        Assert.Equal(other - seed, sides[1].health);
        Assert.Equal(20 + seed, sides[0].health);
        UseSkill(2);
        Assert.Equal(other - 2 * seed, sides[1].health);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void ReturnedDamageHitsTheAttackerAndAShieldTakesAHit()
    {
        BattlePkm[] sides = BuffBattle(10029, 40, 1228, 1189, 1002);
        float mine = 0, other = 0;
        // Repeats until a turn where the foe is hurt. The foe's loss must then equal 0.6 of the
        // total damage of that turn: for example 20 taken and 30 returned gives round(50 × 0.6) =
        // 30.
        for (int i = 0; i < 30 && other == 0; i++)
        {
            float m = sides[0].health, o = sides[1].health;
            UseSkill(0);
            mine = m - sides[0].health;
            other = o - sides[1].health;
        }
        Assert.True(other > 0);
        Assert.Equal(Mathf.RoundToInt((mine + other) * 0.6f), other);

        // A turn where the shield (first) goes up and the wild creature hits (skill 1001 or 1004):
        // the shield takes the hit and ends.
        bool shielded = false;
        for (int i = 0; i < 30 && !shielded; i++)
        {
            float hp = sides[0].health;
            int shields = sides[0].GetSkill(1189).times, hits = sides[1].GetSkill(1001).times + sides[1].GetSkill(1004).times;
            UseSkill(1);
            // Skips turns where either the shield was not used or the foe used neither hitting
            // skill.
            if (shields == sides[0].GetSkill(1189).times || hits == sides[1].GetSkill(1001).times + sides[1].GetSkill(1004).times)
                continue;
            // On the turn both happen, the shield absorbs the hit completely and is used up.
            Assert.Equal(hp, sides[0].health);
            Assert.DoesNotContain(sides[0].buffs, b => b is Buff_HPShield);
            shielded = true;
        }
        Assert.True(shielded);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void ACreatureThatCantLeaveDoesNotRunAway()
    {
        BattlePkm[] sides = BuffBattle(10029, 40, 1203);
        // After 1203 the foe can no longer leave. With a forced flee chance, the turn clears the
        // rare flag but the battle goes on.
        UseSkill(0);
        Assert.False(sides[1].CanLeave());
        BattleDataMgr.runAWayNum = 1f;
        MapManager.Instance.rare = true;
        UseSkill(0);
        BattleDataMgr.runAWayNum = 0f;
        Assert.False(MapManager.Instance.rare);
        Assert.True(BattleMgr.Instance.battling);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void AContinuingAttackIsForcedOnTheNextTurnAndDroppingAForcedSkillEndsItsBuff()
    {
        BattlePkm[] sides = BuffBattle(10044, 15, 1244, 1004, 1002);
        // One click on 1244 plays two turns, spending 2 PP, and turns reaches 3; the buff is gone
        // afterwards.
        int pp = sides[0].GetSkill(1244).times;
        UseSkill(0);
        Assert.Equal(pp - 2, sides[0].GetSkill(1244).times);
        Assert.Equal(3, BattleMgr.Instance.turns);
        Assert.Empty(sides[0].buffs);

        // The wild creature has a forced skill for ten turns but falls asleep: at its next turn the
        // forced skill is dropped and ends its buff.
        sides[0].health = sides[0].maxHealth;
        BattlePlayer wild = BattleMgr.Instance.GetCurrentPlayer(false);
        sides[1].AddBuff(MonoSingleton<BattleBuffMgr>.Instance.GetRawBuff(1244), sides[1], 0);
        // The foe is given 1244's buff and a forced 1001 for ten turns.
        wild.SetForceSkill(1001, sides[1].inBagIndex, 10, 1244);
        // Putting it to sleep makes it drop the forced skill at its next turn: GetForceSkillBuffId
        // returns −1 and buff 1244 is removed.
        UseSkill(1);
        Assert.Equal(AbnormalState.Sleep, sides[1].abnormal);
        Assert.Equal(-1, wild.GetForceSkillBuffId());
        Assert.DoesNotContain(sides[1].buffs, b => b.hashId == 1244);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void ACreatureWhoseSkillsAreBlockedDoesNotUseThemForTheBuffsLife()
    {
        BattlePkm[] sides = BuffBattle(10029, 40, 1066, 1002);
        // While 1066 blocks its skills, the foe's PP total stays the same over a turn; by that
        // turn's end it can use skills again.
        UseSkill(0);
        Assert.False(sides[1].skillAble);
        int pp = sides[1].skills.ConvertAll(sd => sd.times).Sum();
        UseSkill(1);
        Assert.Equal(pp, sides[1].skills.ConvertAll(sd => sd.times).Sum());
        Assert.True(sides[1].skillAble);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void ADarkFieldRaisesTheDamageAndLowersTheHealingUntilTheBattleEnds()
    {
        BattlePkm[] sides = BuffBattle(10044, 15, 1333, 1001);
        SkillDataInDB tackle = SkillDataManager.Instance.GetSkillDataInDB(1001);
        // The same seed before both damage calculations, and cleared ranks before the second,
        // leave the dark field as the only difference. After 1333, DarkScale reads 1.2 and healing
        // 0.5.
        Random.InitState(9);
        int before = BattleMgr.CalcDamage(sides[0], sides[1], tackle);
        UseSkill(0);
        BattleSiteTypeAttrUp site = BattleMgr.Instance.site;
        Assert.Equal(1.2f, site.DarkScale, 3);
        Assert.Equal(0.5f, site.HpReplyLevel);
        sides[0].ranks.Clear();
        sides[1].ranks.Clear();
        Random.InitState(9);
        // One point either way allows for rounding inside CalcDamage.
        Assert.InRange(BattleMgr.CalcDamage(sides[0], sides[1], tackle), before * 1.2f - 1, before * 1.2f + 1);
        Drive(FSelectType.Fight);
        // Ending the battle resets the dark scale to 1.
        Assert.Equal(1f, site.DarkScale);
    }

    [Fact]
    public void ASkillsEffectPlaysItsHitLandsAtTheEffectsHitAndTheTurnGoesOnAtItsEnd()
    {
        BattlePkm[] sides = BuffBattle(10044, 15, 1001);
        // Sixty frames let the opening effects finish, so the click starts a fresh turn.
        EngineLoop.Run(60);
        float hp = sides[1].health;
        int turn = BattleMgr.Instance.turns;
        UseSkill(0);
        // The click returns while the skill's effect is still playing. Damage lands only at the
        // effect's hit, and the turn advances once RunUntil sees ApplyAction end within 600
        // frames.
        Assert.Equal(BattlePhase.ApplyAction, BattleMgr.Instance.phase);
        Assert.Equal(hp, sides[1].health);
        Assert.True(EngineLoop.RunUntil(() => BattleMgr.Instance.phase != BattlePhase.ApplyAction, 600));
        Assert.True(sides[1].health < hp);
        Assert.Equal(turn + 1, BattleMgr.Instance.turns);
        Drive(FSelectType.Fight);

        // A state's effect plays through BuffFx.
        sides = BuffBattle(10029, 15, 1004);
        EngineLoop.Run(60);
        UseSkill(0);
        Assert.True(EngineLoop.RunUntil(() => sides[1].abnormal == AbnormalState.Sleep, 600));
        // Instantiate names a copy "(Clone)" after its prefab, which is how the sleep effect's
        // object is found.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<BuffFx>(), fx => fx.name == "abfxsleep(Clone)");
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void APowerBuffRaisesTheDamageOfItsAttributeOnly()
    {
        BattlePkm[] sides = BuffBattle(10044, 15, 1089);
        UseSkill(0);
        int fire = 100, other = 100;
        // 1089 multiplies skill 1003's damage by 1.5 (100 → 150) and leaves 1001 at 100.
        sides[0].BuffsOnAttack(sides[1], SkillDataManager.Instance.GetSkillDataInDB(1003), ref fire);
        sides[0].BuffsOnAttack(sides[1], SkillDataManager.Instance.GetSkillDataInDB(1001), ref other);
        Assert.Equal(150, fire);
        Assert.Equal(100, other);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void ARisingContinuedAttackARisingStreakALapseAndTheDarkSkills()
    {
        // 1196 goes on by itself the next two turns; a further use has 20 more power and keeps it in.
        // Both sides stand the three turns' hits at their highest defence.
        BattlePkm[] sides = BuffBattle(10026, 12, 1196, 1249, 1232);
        // Highest DEF on both sides keeps them standing through the three turns.
        sides[0].ranks.DEF = sides[1].ranks.DEF = ModifyRanks.Max;
        int pp = sides[0].GetSkill(1196).times;
        UseSkill(0);
        // One use of 1196 spends 3 PP across three turns, and turns reaches 4.
        Assert.Equal(pp - 3, sides[0].GetSkill(1196).times);
        Assert.Equal(4, BattleMgr.Instance.turns);
        Assert.Empty(sides[0].buffs);

        // Each hit of 1249 in a row does a quarter more; a turn without it ends the streak. 1232:
        // the wild creature's skills lapse.
        sides[1].health = sides[1].maxHealth;
        sides[1].ranks.Clear();
        // Two uses of 1249 in a row; health is refilled before each so the player's creature
        // survives.
        for (int i = 0; i < 2; i++)
        {
            sides[0].health = sides[0].maxHealth;
            UseSkill(1);
        }
        int dmg = 100;
        // 100 + 2 × 25 = 150 after two hits in the streak. A turn with 1232 then ends the streak,
        // and the foe's skills lapse.
        sides[0].BuffsOnAttack(sides[1], SkillDataManager.Instance.GetSkillDataInDB(1249), ref dmg);
        Assert.Equal(150, dmg);
        UseSkill(2);
        Assert.DoesNotContain(sides[0].buffs, b => b.hashId == 1249);
        Assert.False(sides[1].skillAble);
        // With 1196's buff on, 30 damage becomes 50 (+20), and the user cannot leave.
        sides[0].AddBuff(MonoSingleton<BattleBuffMgr>.Instance.GetRawBuff(1196), sides[0], 0);
        dmg = 30;
        sides[0].BuffsOnAttack(sides[1], SkillDataManager.Instance.GetSkillDataInDB(1196), ref dmg);
        Assert.Equal(50, dmg);
        Assert.False(sides[0].CanLeave());
        Drive(FSelectType.Fight);

        // 1334 takes a tenth of the maximum health, a fifth on a dark field (1333); 1335 leaves 1.
        sides = BuffBattle(10026, 12, 1334, 1333, 1335);
        float hp = sides[1].health;
        UseSkill(0);
        // 1334 takes round(maxHealth × 0.1). After 1333 sets a dark field, it takes
        // round(maxHealth × 0.2).
        Assert.Equal(hp - Mathf.RoundToInt(sides[1].maxHealth * 0.1f), sides[1].health);
        UseSkill(1);
        sides[0].health = sides[0].maxHealth;
        hp = sides[1].health = sides[1].maxHealth;
        UseSkill(0);
        Assert.Equal(hp - Mathf.RoundToInt(sides[1].maxHealth * 0.2f), sides[1].health);
        sides[0].health = sides[0].maxHealth;
        sides[1].ranks.Clear();
        // At 2 health, 1335 leaves the foe at exactly 1.
        sides[1].health = 2;
        UseSkill(2);
        Assert.Equal(1, sides[1].health);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void HealthDownWithADefenceDownAStateAStateWithHealthTakenAndRecoveryWhenHurt()
    {
        // 1329: the wild creature loses a tenth of its maximum health and a level of defence; 1330
        // poisons it; each ends at once.
        BattlePkm[] sides = BuffBattle(10026, 12, 1329, 1330, 1331, 1271);
        BattlePkm other = sides[1];
        float hp = other.health;
        UseSkill(0);
        // 1329 takes round(maxHealth × 0.1) and lowers DEF by 1.
        Assert.Equal(hp - Mathf.RoundToInt(other.maxHealth * 0.1f), other.health);
        Assert.Equal(-1, other.ranks.DEF);
        sides[0].health = sides[0].maxHealth;
        UseSkill(1);
        Assert.Equal(AbnormalState.Poisoning, other.abnormal);
        Assert.Empty(other.buffs);

        // 1331 burns it and takes a tenth (the burn an eighth more at the turn's end).
        other.ChangeAbnormal(AbnormalState.None);
        hp = other.health = other.maxHealth;
        sides[0].health = sides[0].maxHealth;
        UseSkill(2);
        Assert.Equal(AbnormalState.Burn, other.abnormal);
        // The skill's tenth is rounded, but the burn at the turn's end takes floor(maxHealth / 8).
        Assert.Equal(hp - Mathf.RoundToInt(other.maxHealth * 0.1f) - Mathf.FloorToInt(other.maxHealth / 8f), other.health);
        Assert.Empty(other.buffs);

        // 1271: for three turns the user heals, at a turn's end, half of what it was hurt by.
        sides[0].health = sides[0].maxHealth;
        UseSkill(3);
        sides[0].health = 10;
        // A hurt of 8 is recorded, and triggering ForceEnter heals half of it: 10 + 4 = 14.
        int hit = 8;
        sides[0].BuffsOnHurt(other, SkillDataManager.Instance.GetSkillDataInDB(1001), ref hit);
        sides[0].TriggerBuffs(BattlePhase.ForceEnter);
        Assert.Equal(14, sides[0].health);
        sides[0].health = sides[0].maxHealth;
        // After a further turn the recovery buff is gone.
        UseSkill(0);
        Assert.DoesNotContain(sides[0].buffs, b => b is Buff_RecoveryInHurt);
        Drive(FSelectType.Fight);
    }

    [Fact]
    public void TheTrainersFieldSkillsTurnTheFieldUntilTheBattleEnds()
    {
        // k14023's 10056 knows 1165 (a dark field, the player's creature asleep), its 10060 1301 (a
        // light field), k10007's 10062 1296 (a light field whose healing is half as much again).
        foreach (float[] c in new[] { new[] { 10056, 1165, 1, 1.2f, 0.5f }, new[] { 10060, 1301, 1.2f, 1, 1.5f }, new[] { 10062, 1296, 1.2f, 1, 2.25f } })
        {
            BattlePkm[] sides = BuffBattle((int)c[0], 20, 1001, 1007);
            BattleSiteTypeAttrUp site = BattleMgr.Instance.site;
            SkillData field = sides[1].GetSkill((int)c[1]);
            // Every other foe skill is set to 0 PP, so the foe can only use its field skill. Up to
            // five turns are played until that skill's PP drops.
            foreach (SkillData sd in sides[1].skills)
                sd.times = sd == field ? sd.times : 0;
            for (int i = 0; i < 5 && field.times == field.MaxTimes(); i++)
                UseSkill(1);
            Assert.Equal(c[2], site.LightScale, 3);
            Assert.Equal(c[3], site.DarkScale, 3);
            Assert.Equal(c[4], site.HpReplyLevel, 3);
            Drive(FSelectType.Fight);
            // When the battle ends, both scales return to 1, so their product is 1.
            Assert.Equal(1f, site.LightScale * site.DarkScale);
        }
    }

    [Fact]
    public void AFoesContinuedAttackGoesOnOverItsTurnsAndEndsWhenItFallsAsleep()
    {
        // k10004's 10033 knows 1196: once it has used it, its next two turns use it again.
        BattlePkm[] sides = BuffBattle(10033, 12, 1004, 1007);
        BattlePlayer foe = BattleMgr.Instance.GetCurrentPlayer(false);
        SkillData attack = sides[1].GetSkill(1196);
        // Turns of 1007 are played until the foe's forced buff id becomes 1196, meaning it has
        // started its continued attack.
        for (int i = 0; i < 30 && foe.GetForceSkillBuffId() != 1196; i++)
        {
            sides[0].health = sides[0].maxHealth;
            UseSkill(1);
        }
        int pp = attack.times, others = sides[1].skills.Sum(sd => sd.times) - pp;
        for (int i = 0; i < 2; i++)
        {
            sides[0].health = sides[0].maxHealth;
            UseSkill(1);
        }
        // The next two turns use 1196 again (2 PP) and no other skill of the foe.
        Assert.Equal(pp - 2, attack.times);
        Assert.Equal(others, sides[1].skills.Sum(sd => sd.times) - attack.times);

        // Put to sleep in the turn that it begins it, it drops the forced skill at its next turn and
        // ForceEndBuffs ends the buff.
        for (int i = 0; i < 30 && !(attack.times < pp && sides[1].abnormal == AbnormalState.Sleep); i++)
        {
            pp = attack.times;
            sides[0].health = sides[0].maxHealth;
            sides[1].health = sides[1].maxHealth;
            UseSkill(sides[1].abnormal == AbnormalState.Sleep ? 1 : 0);
        }
        Assert.True(attack.times < pp && sides[1].abnormal == AbnormalState.Sleep);
        Assert.Equal(-1, foe.GetForceSkillBuffId());
        Assert.DoesNotContain(sides[1].buffs, b => b.hashId == 1196);
        Drive(FSelectType.Fight);
    }
}
