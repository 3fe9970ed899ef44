using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a battle: the players added with AddPlayer fight side against side (left, the player; right,
/// the opponents, one player after another as waves) turn by turn. Each turn every side's current
/// player gives an action (StartAction: the player's clicks on Panel_Fighting, the AI's choice),
/// the actions are ordered with SortBattleAction (higher main action first; between skills
/// actionAtFirst, then speed) and applied; a side whose creature fainted sends the next one in.
/// When a side has lost (IsLoser), someone ran away or a creature was caught, the callback gets
/// the BattleResult. A skill's buff goes on the side its row names (BattlePkm.AddBuff); the buffs
/// act at their phases: SelectAction as a turn starts, ApplyAction as their carrier acts,
/// ForceEnter as the turn ends, End at the battle's end. A skill's effect, once loaded, plays
/// before the turn goes on.
/// </summary>
public class BattleMgr : MonoSingleton<BattleMgr>
{
    /// <summary>A skill without data or uses left struggles with this power.</summary>
    public const int StrugglePower = 40;

    public BattleMode mode { get; private set; }
    public FightSceneType sceneType { get; private set; }
    /// <summary>The turn being played, from 1.</summary>
    public int turns { get; private set; }
    public bool battling { get; private set; }
    public BattlePhase phase { get; private set; }

    public readonly EquipmentBuff equipmentBuff = new EquipmentBuff();
    /// <summary>The field type of the battle, which buffs change: damage and healing scales.</summary>
    public BattleSiteTypeAttrUp site { get; private set; } = new BattleSiteTypeAttrUp();

    private readonly List<BattlePlayer> players = new List<BattlePlayer>();
    private readonly List<BattleAction> pending = new List<BattleAction>();
    private readonly List<BattlePlayer> waitingFor = new List<BattlePlayer>();
    private readonly List<BattleAction> applying = new List<BattleAction>();
    private bool firstSkill = true;
    /// <summary>A skill's effect is playing: the turn goes on at its end.</summary>
    private bool playingFx = false;
    private bool resetHPAndPP = true;
    private bool deletePanel = true;
    private bool looping = false;
    private Action<BattleResult> callback;
    private Action endCallback;
    private BattleResult result;

    /// <summary>
    /// The creatures of a battle go with the manager (a new scene).
    /// </summary>
    void OnDestroy()
    {
        BattlePkm.ReleaseAll();
    }

    public void AddPlayer(BattlePlayer bp)
    {
        if (bp == null || battling)
            return;
        players.Add(bp);
    }

    /// <summary>
    /// No battle is running and the party has a creature that can fight (checked before the
    /// players are added).
    /// </summary>
    public static bool CanStartBattle()
    {
        if (Instance.battling || DataManager.I == null || DataManager.I.currData == null)
            return false;
        List<PokemonData> party = DataManager.I.currData.GetPokemons();
        for (int i = 0, imax = party.Count; i < imax; i++)
            if (party[i].hp > 0)
                return true;
        return false;
    }

    /// <summary>
    /// For the next battle only: the party keeps the health and uses it has at the end, instead
    /// of being restored.
    /// </summary>
    public void NotAllResetHPAndPPWhenBattleEnd()
    {
        resetHPAndPP = false;
    }

    /// <summary>
    /// For the next battle only: the fighting screen stays up at the end, for the callback's panel
    /// to close (Panel_Fighting.DeletePanel).
    /// </summary>
    public void NotDeletePanelWhenBattleEnd()
    {
        deletePanel = false;
    }

    /// <summary>
    /// The first player of a side that has not lost; null when all have.
    /// </summary>
    public BattlePlayer GetCurrentPlayer(bool left)
    {
        for (int i = 0, imax = players.Count; i < imax; i++)
            if (players[i].teamLeft == left && !players[i].IsLoser())
                return players[i];
        return null;
    }

    public void StartBattle(BattleMode mode, FightSceneType sceneType, Action<BattleResult> callback)
    {
        if (battling)
        {
            Debug.LogError("[Error] A battle is already running.");
            return;
        }
        this.mode = mode;
        this.sceneType = sceneType;
        this.callback = callback;
        result = new BattleResult { mode = mode };
        site = new BattleSiteTypeAttrUp();
        SkillMissHitDeal.Instance.haxiBOOL = false;
        turns = 0;
        pending.Clear();
        waitingFor.Clear();
        BattleMsg.messages.Clear();

        int leftScene = 0, rightScene = 0;
        for (int i = 0, imax = players.Count; i < imax; i++)
        {
            BattlePlayer p = players[i];
            p.SetUpPlayerId(i);
            p.SetUpSceneIndex(p.teamLeft ? leftScene++ : rightScene++);
        }
        BattlePlayer.SetUpAllPkmSceneIndex(players);

        battling = true;
        if (GetCurrentPlayer(true) == null || GetCurrentPlayer(false) == null)
        {
            Debug.LogError("[Error] A side has no creature that can fight.");
            EndBattle(GetCurrentPlayer(true) != null);
            return;
        }

        LoadEffects();
        Panel_Fighting ui = Panel_Fighting.Open();
        for (int i = 0, imax = players.Count; i < imax; i++)
            if (players[i].mode == PlayerMode.SELF)
                players[i].SetUpUIBtnsEvent(ui);

        phase = BattlePhase.Enter;
        // The opponent comes out first, so the player's entry effects (equipment) find it.
        EnterFirst(false);
        EnterFirst(true);
        Loop();
    }

    /// <summary>
    /// BattleBuffMgr loads the effects of the battle's skills and states; each plays once it is
    /// loaded.
    /// </summary>
    private void LoadEffects()
    {
        List<string> names = new List<string>();
        foreach (BattlePkm bp in BattlePkm.GetAll())
            foreach (SkillData sd in bp.skills)
            {
                SkillDataInDB db = sd.GetDatabase();
                if (db != null && !string.IsNullOrEmpty(db.fx) && !names.Contains(db.fx))
                    names.Add(db.fx);
            }
        for (AbnormalState st = AbnormalState.Poisoning; st < AbnormalState.All; st++)
            names.Add(AbnormalStateUtils.GetFxName(st));
        MonoSingleton<BattleBuffMgr>.Instance.Load(names, null);
    }

    private void EnterFirst(bool left)
    {
        BattlePlayer p = GetCurrentPlayer(left);
        BattleAction ac;
        if (p != null && p.InitCurrent(out ac))
            Apply(ac);
    }

    /// <summary>
    /// Goes on until an action must wait for the player's click or the battle ends.
    /// </summary>
    private void Loop()
    {
        if (looping)
            return;
        looping = true;
        try
        {
            while (battling)
            {
                if (phase == BattlePhase.Enter)
                    BeginTurn();
                else if (phase == BattlePhase.SelectAction && waitingFor.Count == 0)
                    ApplyTurn();
                else if (phase == BattlePhase.ForceEnter && waitingFor.Count == 0)
                    ApplyForceEnters();
                else
                    break;
            }
        }
        finally
        {
            looping = false;
        }
        RunEndCallback();
    }

    /// <summary>
    /// The callback of an ended battle runs once the turn is left, so it may start the next battle.
    /// </summary>
    private void RunEndCallback()
    {
        if (looping || endCallback == null)
            return;
        Action cb = endCallback;
        endCallback = null;
        cb();
    }

    private void BeginTurn()
    {
        turns++;
        phase = BattlePhase.SelectAction;
        pending.Clear();
        waitingFor.Clear();
        List<BattlePlayer> actors = new List<BattlePlayer>();
        for (int side = 0; side < 2; side++)
        {
            BattlePlayer p = GetCurrentPlayer(side == 0);
            if (p != null)
                actors.Add(p);
        }
        waitingFor.AddRange(actors);
        foreach (BattlePkm bp in BattlePkm.GetAll())
        {
            if (!bp.inBag && !bp.deaded)
                bp.TriggerBuffs(BattlePhase.SelectAction);
            if (bp.fromParty && !bp.inBag && !bp.deaded)
                equipmentBuff.BoutStart(bp);
        }
        RefreshPanel();
        for (int i = 0; i < actors.Count && battling && phase == BattlePhase.SelectAction; i++)
        {
            BattlePlayer p = actors[i];
            if (p.ResetActioner())
                p.StartAction(OnAction);
            else
                p.SkipAction(OnAction);
        }
    }

    private void OnAction(BattleAction ba)
    {
        Receive(ba, BattlePhase.SelectAction);
    }

    /// <summary>Takes a player's action while its phase waits for that player.</summary>
    private void Receive(BattleAction ba, BattlePhase expected)
    {
        if (!battling || phase != expected || ba == null || !waitingFor.Contains(ba.player))
            return;
        waitingFor.Remove(ba.player);
        pending.Add(ba);
        if (ba.player.mode == PlayerMode.SELF && Panel_Fighting.Instance != null)
            Panel_Fighting.Instance.ShowSelectPanel(false);
        Loop();
    }

    private void ApplyTurn()
    {
        phase = BattlePhase.ApplyAction;
        // Ordered by SortBattleAction; equal actions keep the order they were given in.
        applying.Clear();
        applying.AddRange(pending.OrderBy(a => a, new SortBattleAction()));
        pending.Clear();
        firstSkill = true;
        GoOnTurn();
    }

    /// <summary>
    /// Applies the turn's actions left in order, then ends the turn; a skill's effect that plays
    /// stops it until the effect's end (ResumeTurn).
    /// </summary>
    private void GoOnTurn()
    {
        while (applying.Count > 0 && battling)
        {
            BattleAction ba = applying[0];
            applying.RemoveAt(0);
            if (ba.mainAction == MainAction.Skill && ba.actioner != null)
            {
                BattlePkm bp = ba.actioner.GetBattlePokemon();
                if (bp != null)
                {
                    bp.firstAttack = firstSkill ? 1 : 0;
                    firstSkill = false;
                }
            }
            Apply(ba);
            if (playingFx || CheckEnd())
                return;
        }
        if (!battling)
            return;
        EndOfTurn();
        if (CheckEnd())
            return;
        StartForceEnters();
    }

    private void ResumeTurn()
    {
        RefreshPanel();
        if (battling && !CheckEnd())
            GoOnTurn();
        Loop();
    }

    private void Apply(BattleAction ba)
    {
        BattlePkm actor = ba.actioner == null ? null : ba.actioner.GetBattlePokemon();
        switch (ba.mainAction)
        {
            case MainAction.Pass:
                break;
            case MainAction.Enter:
                if (actor != null && !actor.deaded)
                    EnterField(ba.player, actor);
                break;
            case MainAction.Switch:
                {
                    BattlePkm target = ba.target == null ? null : ba.target.GetBattlePokemon();
                    if (actor == null || target == null || target.deaded || !target.inBag || target == actor || !actor.CanLeave())
                        break;
                    ExitField(ba.player, actor);
                    EnterField(ba.player, target);
                    break;
                }
            case MainAction.Item:
                if (actor != null && UseItem(ba))
                    MonoSingleton<ItemManager>.Instance.ApplyUsingInBattle(ba.itemId, actor);
                break;
            case MainAction.Capture:
                ApplyCapture(ba);
                break;
            case MainAction.Escape:
                ApplyEscape(ba);
                break;
            default:
                ApplySkill(ba, actor);
                break;
        }
        RefreshPanel();
    }

    /// <summary>
    /// The player's items come out of the backpack (false when none is held); the AI's are its own.
    /// </summary>
    private bool UseItem(BattleAction ba)
    {
        if (ba.player == null || ba.player.mode != PlayerMode.SELF)
            return true;
        return DataManager.I.currData.UpdateItemAmount(ba.itemId, -1);
    }

    private void EnterField(BattlePlayer p, BattlePkm bp)
    {
        bp.inBag = false;
        if (bp.fromParty)
            equipmentBuff.StartBattle(bp, true);
        if (p != null)
            p.ResetActioner();
        if (Panel_Fighting.Instance != null)
            Panel_Fighting.Instance.ShowPkm(p, bp);
    }

    /// <summary>
    /// A buff sends the creature back to the bag when another of its side can come in (at the
    /// turn's end, as for a fainted one).
    /// </summary>
    public void ForceOut(BattlePkm bp)
    {
        BattlePlayer p = GetCurrentPlayer(bp.teamLeft);
        if (p == null || bp.inBag || !p.GetOwned().Exists(o => o.inBag && !o.deaded))
            return;
        ExitField(p, bp);
    }

    private void ExitField(BattlePlayer p, BattlePkm bp)
    {
        if (bp.fromParty)
            equipmentBuff.StartBattle(bp, false);
        bp.LeaveField();
        if (Panel_Fighting.Instance != null)
            Panel_Fighting.Instance.HidePkm(p, bp);
    }

    /// <summary>
    /// The living creature on the field of the other side's current player.
    /// </summary>
    public BattlePkm GetOpponent(bool left)
    {
        BattlePlayer p = GetCurrentPlayer(!left);
        if (p == null)
            return null;
        List<BattlePkm> cur = p.GetCurrent();
        return cur.Count > 0 ? cur[0] : null;
    }

    private void ApplyEscape(BattleAction ba)
    {
        bool left = ba.player != null && ba.player.teamLeft;
        if (left && mode != BattleMode.FieldMonster)
        {
            // Only wild battles can be left; a trainer or story battle goes on.
            Debug.Log("[Battle] running away is refused in this battle mode: " + mode);
            return;
        }
        BattlePkm cur = ba.player == null ? null : GetOpponent(!ba.player.teamLeft);
        if (cur != null && !cur.CanLeave())
            return;
        result.runAway = true;
        EndBattle(false);
    }

    /// <summary>
    /// Throws the ball at the opponent: chance (3 max - 2 hp) / (3 max) * catchRate / 255, doubled
    /// while asleep or frozen and 1.5 times with another state, halved for an immune (rare) one,
    /// at least the rate of a Buff_CatchGod that it carries.
    /// A catch adds the creature to the party (to storage when the party is full), is sent to the
    /// catch missions and wins the battle.
    /// </summary>
    private void ApplyCapture(BattleAction ba)
    {
        BattlePkm target = GetOpponent(ba.player == null || ba.player.teamLeft);
        if (target == null)
            return;
        if (mode != BattleMode.FieldMonster && (ba.player == null || !ba.player.canCatchBtn))
            return;
        if (!UseItem(ba))
            return;
        MonoSingleton<ItemManager>.Instance.ApplyUsingInBattle(ba.itemId, target);
        PokemonDataInDB db = target.data.GetDatabase();
        float rate = db == null ? 45 : db.catchRate;
        float chance = (3f * target.maxHealth - 2f * target.health) / (3f * target.maxHealth) * rate / 255f;
        if (target.abnormal == AbnormalState.Sleep || target.abnormal == AbnormalState.Frozen)
            chance *= 2f;
        else if (target.abnormal != AbnormalState.None)
            chance *= 1.5f;
        if (target.immuneState == AbnormalState.All)
            chance *= 0.5f;
        BattleBuff god = target.buffs.Find(b => b is Buff_CatchGod);
        if (god != null)
            chance = Mathf.Max(chance, ((Buff_CatchGod)god).rate);
        if (UnityEngine.Random.value >= chance)
            return;
        PokemonData pd = target.data;
        pd.hp = Mathf.CeilToInt(target.health);
        pd.ResetPP();
        GameData gd = DataManager.I.currData;
        if (gd.IsFullPokemonInBag())
            gd.store.Add(pd);
        else
            gd.pokemons.Add(pd);
        result.caught = pd;
        foreach (CatchMission m in MonoSingleton<MissionManager>.Instance.GetMissions<CatchMission>())
            MonoSingleton<MissionManager>.Instance.SendParam(new PokemonTrans { hashId = m.hashId, pokemon = pd });
        EndBattle(true);
    }

    /// <summary>
    /// Sleep and frozen keep it from acting while their turns last, then wear off; palsy stops one
    /// turn in four; fear stops one turn, then wears off; chaos makes it hit itself one turn in
    /// three.
    /// </summary>
    private bool CanAct(BattlePkm actor)
    {
        switch (actor.abnormal)
        {
            case AbnormalState.Sleep:
            case AbnormalState.Frozen:
                if (actor.abnormalTurns > 0)
                {
                    actor.abnormalTurns--;
                    return false;
                }
                actor.ChangeAbnormal(AbnormalState.None);
                return true;
            case AbnormalState.Palsy:
                return UnityEngine.Random.Range(0, 4) != 0;
            case AbnormalState.Afraid:
                actor.ChangeAbnormal(AbnormalState.None);
                return false;
            case AbnormalState.Chaos:
                if (UnityEngine.Random.Range(0, 3) == 0)
                {
                    int self = Mathf.Max(1, Mathf.CeilToInt(BaseDamage(actor.lv, StrugglePower, actor.attack, actor.defence)));
                    actor.ChangeHealth(-self);
                    if (actor.deaded)
                        OnFainted(actor, null);
                    return false;
                }
                return true;
        }
        return true;
    }

    private static SkillDataInDB StruggleSkill()
    {
        return new SkillDataInDB { hashId = 0, power = StrugglePower, damageType = DamageType.Physical, hitRate = 100 };
    }

    private void ApplySkill(BattleAction ba, BattlePkm actor)
    {
        if (actor == null || actor.deaded || actor.inBag)
            return;
        // A buff keeps it from acting (sleep, don't move) or from using skills.
        if (!actor.actionAble || !actor.skillAble)
            return;
        actor.TriggerBuffs(BattlePhase.ApplyAction);
        if (actor.deaded || !CanAct(actor))
            return;
        SkillDataInDB db = SkillDataManager.Instance.GetSkillDataInDB(ba.skillId);
        SkillData sd = actor.GetSkill(ba.skillId);
        bool struggle = db == null || (sd != null && sd.times <= 0);
        if (sd != null && sd.times > 0)
            sd.times--;
        actor.MarkSkillUsed(ba.skillId);
        if (struggle)
            db = StruggleSkill();

        BattlePkm target = ba.target == null ? null : ba.target.GetBattlePokemon();
        if (target == null || target.deaded || target.inBag || target.teamLeft == actor.teamLeft)
            target = GetOpponent(actor.teamLeft);

        if (target == null)
            return;

        float hitRate = db.hitRate * ModifyRanks.Scale(actor.ranks.DEX);
        if (UnityEngine.Random.Range(0, 100) >= hitRate)
        {
            BattleMsg.Log(actor.pkmName + " " + (struggle ? string.Empty : db.GetName()) + " ×", null);
            return;
        }

        // The skill's effect (its row's fx, once BattleBuffMgr has loaded it) plays first: the hit
        // is dealt at the effect's hit (at its end for an effect without hits), the turn goes on
        // at its end.
        // The effects move between the two creatures' views.
        bool shown = actor.GetControl() != null && target.GetControl() != null;
        SkillFxAnim anim = string.IsNullOrEmpty(db.fx) || !shown ? null : MonoSingleton<BattleBuffMgr>.Instance.GetSkillFxAnim(db.fx);
        if (anim == null)
        {
            Hit(actor, target, db, struggle);
            return;
        }
        bool hit = false, inside = true;
        playingFx = true;
        anim.Play(new SkillFxAnimInfo
        {
            user = actor,
            targets = { target },
            hitTimes = 1,
            onHit = n =>
            {
                if (hit)
                    return;
                hit = true;
                Hit(actor, target, db, struggle);
                RefreshPanel();
            },
            onFinished = () =>
            {
                if (!hit)
                {
                    hit = true;
                    Hit(actor, target, db, struggle);
                }
                playingFx = false;
                if (!inside)
                    ResumeTurn();
            }
        });
        inside = false;
    }

    /// <summary>
    /// The skill's hit: its damage, changed by equipment and buffs, then its buff.
    /// </summary>
    private void Hit(BattlePkm actor, BattlePkm target, SkillDataInDB db, bool struggle)
    {
        if (!battling || actor.deaded || target.deaded || target.inBag)
            return;
        int dmg = CalcDamage(actor, target, db);
        if (actor.fromParty)
        {
            equipmentBuff.AttackBuff(actor, target, ref dmg, db);
            if (actor.data.itemId_equip == 4160 && db.damageType == DamageType.Specific && actor.data.HasEquipItem_equip())
                equipmentBuff.AttackBuff_4160(actor, ref dmg);
        }
        if (target.fromParty)
            equipmentBuff.DefenseBuff(actor, target, ref dmg, db);
        actor.BuffsOnAttack(target, db, ref dmg);
        target.BuffsOnHurt(actor, db, ref dmg);
        if (dmg > 0)
        {
            target.ChangeHealth(-dmg);
            BattleMsg.Log(actor.pkmName + " → " + target.pkmName + " -" + dmg, null);
            if (target.fromParty)
                EquipmentBuff.AfterDamage(target, true);
            if (struggle)
                actor.ChangeHealth(-Mathf.Max(1, dmg / 4));
        }
        // The skill's buff (its own id) goes, as a copy, on the side its row names.
        BattleBuff raw = struggle ? null : MonoSingleton<BattleBuffMgr>.Instance.GetRawBuff(db.hashId);
        if (raw != null && !actor.deaded)
            (raw.database.attachType == BattleBuff.Attach.Self ? actor : target).AddBuff(raw, actor, dmg);
        if (target.deaded)
            OnFainted(target, actor);
        if (actor.deaded)
            OnFainted(actor, null);
    }

    /// <summary>
    /// ((2 lv / 5 + 2) * power * attack / defence) / 50 + 2, with attack and defence of the
    /// skill's kind at their levels; 1.5 times when the skill shares the user's attribute, times the
    /// attribute table's factor against each of the target's attributes, half for a burnt user's
    /// physical skill, times the field's light and dark scales, 1.5 times on a critical hit (1/16,
    /// doubled per CRI level), times 0.85 to 1. A skill without power does no damage; any other
    /// does at least 1.
    /// </summary>
    public static int CalcDamage(BattlePkm actor, BattlePkm target, SkillDataInDB db)
    {
        if (db == null || db.damageType == DamageType.Buff || db.power <= 0)
            return 0;
        bool physical = db.damageType == DamageType.Physical;
        float atk = physical ? actor.attack : actor.specificAttack;
        float def = Mathf.Max(1, physical ? target.defence : target.specificDefence);
        float dmg = BaseDamage(actor.lv, db.power, atk, def);
        dmg *= AttributeFactor(actor, target, db.attribute);
        if (physical && actor.abnormal == AbnormalState.Burn)
            dmg *= 0.5f;
        BattleSiteTypeAttrUp site = Instance.site;
        dmg *= site.LightScale * site.DarkScale;
        float crit = Mathf.Min(1f, (1f / 16f) * Mathf.Pow(2f, Mathf.Max(0, actor.ranks.CRI)));
        if (UnityEngine.Random.value < crit)
            dmg *= 1.5f;
        dmg *= UnityEngine.Random.Range(0.85f, 1f);
        if (dmg <= 0f)
            return 0;
        return Mathf.Max(1, Mathf.FloorToInt(dmg));
    }

    /// <summary>
    /// A skill attribute's factor: 1.5 when the user shares it, times the attribute table's factor
    /// against each of the target's attributes.
    /// </summary>
    public static float AttributeFactor(BattlePkm actor, BattlePkm target, int attribute)
    {
        float f = 1f;
        if (attribute != 0 && (attribute == actor.attribute || attribute == actor.attribute2))
            f *= 1.5f;
        SkillDataManager table = SkillDataManager.Instance;
        f *= table.GetRestraint(attribute, target.attribute);
        if (target.attribute2 != 0 && target.attribute2 != target.attribute)
            f *= table.GetRestraint(attribute, target.attribute2);
        return f;
    }

    // ((2 lv / 5 + 2) * power * attack / defence) / 50 + 2: a hit before its modifiers.
    private static float BaseDamage(int lv, float power, float atk, float def)
    {
        return ((2f * lv / 5f + 2f) * power * atk / def) / 50f + 2f;
    }

    /// <summary>
    /// A fainted opponent counts for the defeat missions and gives exp (its kind's base exp * its
    /// level / 7, scaled) to the party creature that beat it.
    /// </summary>
    private void OnFainted(BattlePkm bp, BattlePkm by)
    {
        BattleMsg.Log(bp.pkmName + " ✕", null);
        if (bp.teamLeft)
            return;
        MonoSingleton<MissionManager>.Instance.DefeatedPkm(bp.hashId);
        if (by != null && by.fromParty && !by.deaded)
        {
            PokemonDataInDB db = bp.data.GetDatabase();
            int baseExp = db == null ? 0 : db.baseExp;
            int exp = Mathf.Max(1, Mathf.RoundToInt(baseExp * bp.lv / 7f * bp.expScale));
            by.data.AddExp(exp);
        }
    }

    /// <summary>
    /// The buffs of the turn's end act and count their life; poison and burn take an eighth of the
    /// maximum health; then the party's equipment acts.
    /// </summary>
    private void EndOfTurn()
    {
        foreach (BattlePkm bp in BattlePkm.GetAll())
        {
            if (bp.inBag || bp.deaded)
                continue;
            bp.TriggerBuffs(BattlePhase.ForceEnter);
            if (bp.deaded)
            {
                OnFainted(bp, null);
                continue;
            }
            if (bp.abnormal == AbnormalState.Poisoning || bp.abnormal == AbnormalState.Burn)
            {
                bp.ChangeHealth(-Mathf.Max(1, Mathf.FloorToInt(bp.maxHealth / 8f)));
                if (bp.deaded)
                {
                    OnFainted(bp, null);
                    continue;
                }
            }
            if (bp.fromParty)
                equipmentBuff.BoutEnd(bp);
        }
        RefreshPanel();
    }

    /// <summary>
    /// Ends the battle when a side has lost; true when it did.
    /// </summary>
    private bool CheckEnd()
    {
        if (!battling)
            return true;
        bool leftLost = GetCurrentPlayer(true) == null;
        bool rightLost = GetCurrentPlayer(false) == null;
        if (!leftLost && !rightLost)
            return false;
        EndBattle(!leftLost && rightLost);
        return true;
    }

    private void StartForceEnters()
    {
        phase = BattlePhase.ForceEnter;
        pending.Clear();
        waitingFor.Clear();
        List<BattlePlayer> needs = new List<BattlePlayer>();
        for (int side = 0; side < 2; side++)
        {
            BattlePlayer p = GetCurrentPlayer(side == 0);
            if (p != null && p.NeedEnterAction())
                needs.Add(p);
        }
        waitingFor.AddRange(needs);
        for (int i = 0; i < needs.Count && battling && phase == BattlePhase.ForceEnter; i++)
            needs[i].ForceEnterAction(OnForceEnter);
    }

    private void OnForceEnter(BattleAction ba)
    {
        Receive(ba, BattlePhase.ForceEnter);
    }

    private void ApplyForceEnters()
    {
        List<BattleAction> acts = new List<BattleAction>(pending);
        pending.Clear();
        for (int i = 0; i < acts.Count; i++)
            Apply(acts[i]);
        if (!CheckEnd())
            phase = BattlePhase.Enter;
    }

    private void RefreshPanel()
    {
        if (Panel_Fighting.Instance != null)
            Panel_Fighting.Instance.Refresh();
    }

    /// <summary>
    /// Gives the NPCs' awards on a win, restores the party (or writes its health and uses back
    /// after NotAllResetHPAndPPWhenBattleEnd), releases the players and the screen (unless
    /// NotDeletePanelWhenBattleEnd), then calls back.
    /// </summary>
    private void EndBattle(bool leftWinner)
    {
        battling = false;
        phase = BattlePhase.End;
        waitingFor.Clear();
        pending.Clear();
        result.leftWinner = leftWinner;
        result.turns = turns;
        foreach (BattlePkm bp in BattlePkm.GetAll())
            bp.TriggerBuffs(BattlePhase.End);
        site.SiteEnd();

        if (leftWinner)
        {
            for (int i = 0, imax = players.Count; i < imax; i++)
            {
                BattlePlayer p = players[i];
                if (!p.teamLeft && p.awardIds != null && p.awardIds.Count > 0)
                    MonoSingleton<MissionManager>.Instance.ApplyAwards(p.awardIds, p.awardAmounts);
            }
        }

        foreach (BattlePkm bp in BattlePkm.GetAll())
        {
            if (!bp.fromParty)
                continue;
            EquipmentBuff.AfterDamage(bp, false);
            if (resetHPAndPP)
            {
                bp.data.ResetHpAndPP();
            }
            else
            {
                bp.data.hp = Mathf.CeilToInt(bp.health);
                for (int i = 0, imax = bp.data.skillEquiped.Count; i < imax; i++)
                {
                    SkillData sd = bp.GetSkill(bp.data.skillEquiped[i].hashId);
                    if (sd != null)
                        bp.data.skillEquiped[i].times = sd.times;
                }
            }
        }
        EquipmentBuff.isCanClickFightBtn = true;
        resetHPAndPP = true;

        for (int i = 0, imax = players.Count; i < imax; i++)
            players[i].Release();
        players.Clear();
        BattlePkm.ReleaseAll();
        if (deletePanel && Panel_Fighting.Instance != null)
            Panel_Fighting.Instance.DeletePanel();
        deletePanel = true;

        BattleResult res = result;
        Action<BattleResult> cb = callback;
        callback = null;
        if (cb != null)
            endCallback = () => cb(res);
        RunEndCallback();
    }
}
